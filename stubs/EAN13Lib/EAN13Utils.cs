// Stand-in for the outside library EAN13Lib (not served by any registry): the four EAN-13 codes of a declaration
// page, drawn through Fenvovia.EncoderSettings.Current. Each has 12 data digits and the EAN check digit:
//   1 declarant: FNV-1a hash of "LAST|FIRST|PATRONYMIC|DOCUMENT NUMBER" (upper case, UTF-8) mod 10^6, birthday ddMMyy;
//   2 document:  destination, type, scope (enum values), copy flag (0/1), form code mod 100 (2), printing date yyMMdd;
//   3 version:   the document's time stamp yyMMddHHmmss;
//   4 page:      part number mod 100 (2), page at part mod 1000 (3), last page of part (0/1), printing time HHmmss.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using EAN13Lib.Data;
using Fenvovia;
using ZXing;
using ZXing.Common;
using ZXing.OneD;

namespace EAN13Lib
{
    public class EAN13Utils
    {
        /// <summary>The four codes of the page; borderWidth and height are the image size in pixels (the bars are
        /// centred in it), withText draws the digits under the bars.</summary>
        public IEnumerable<BarCodeData> Get4Codes(Spravka4Ean13 spravka, int borderWidth, int height, bool withText)
        {
            var type = spravka.Type;
            string person = string.Join("|", spravka.LastName, spravka.FirstName, spravka.Patronymic, spravka.DocumentNumber).ToUpperInvariant();
            var ic = CultureInfo.InvariantCulture;
            var data = new[]
            {
                string.Create(ic, $"{Fnv(person) % 1000000:D6}{spravka.BirthDay:ddMMyy}"),
                string.Create(ic, $"{(int)type.Destination}{(int)type.Type}{(int)type.Scope}{(spravka.IsCopy ? 1 : 0)}{spravka.FormCode % 100:D2}{spravka.PrintingTime:yyMMdd}"),
                string.Create(ic, $"{spravka.TimeStamp:yyMMddHHmmss}"),
                string.Create(ic, $"{spravka.PartNumber % 100:D2}{spravka.PageNumberAtPart % 1000:D3}{(spravka.IsLastPageAtPart ? 1 : 0)}{spravka.PrintingTime:HHmmss}")
            };
            var options = new EncodingOptions { Width = borderWidth, Height = height, PureBarcode = !withText };
            return data.Select(d => OneDimensionalCodeWriter.CalculateChecksumDigitModulo10(d))
                .Select(digits => new BarCodeData(EncoderSettings.Draw(BarcodeFormat.EAN_13, options, digits), digits)).ToList();
        }

        private static uint Fnv(string text)
        {
            uint hash = 2166136261;
            foreach (byte b in Encoding.UTF8.GetBytes(text))
            {
                hash = (hash ^ b) * 16777619;
            }
            return hash;
        }
    }
}
