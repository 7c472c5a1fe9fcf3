// Stand-in for the outside library QRLib (not served by any registry): the QR codes that carry a printed page's
// data, encoded with ZXing.Net and drawn through Fenvovia.EncoderSettings.Current.
//
// Content of one QR code (UTF-8 text, fields separated by '|'):
//   FBQ1|<zip>|<part>|<page>|<pages>|<total>|<passport>|<other document>|<updating>|<time mark>|<guid>|<index>/<count>|<chunk>
//   zip: G = gzip, N = none; part, page at part, pages at part, total pages (these four and the next four are empty
//   in codes made by QrUtils.GetZipCompressedQrCodes); passport and other document: the numbers given, '|' written
//   as '/'; updating: 1 for a refining declaration, else 0; time mark: printing time as yyyyMMddHHmmss; guid: 32 hex
//   digits shared by the codes of one set (for a page: the MD5 of its packed payload); index: 1-based position in the
//   set; chunk: the index-th of count equal slices of the base64 text of the packed payload.
// Reading a set back: take the codes with one guid in index order, concatenate their chunks, base64-decode, gunzip
// (zip G) and read as UTF-8. That payload is the page XML; on the title page (FirstPageQrCodes) it is first one line
// with the reserve data (QRLib.Data.ReserveData as compact JSON: enums by name, properties at their default value
// left out), then '\n', then the page XML.
// Capacity: each code must fit QR version 40 at error correction level M (2331 bytes), so a page's two codes hold
// about 4.5 KB of base64, some 20-25 KB of page XML (35-40 varied table rows). Images are 493x493 px, 158 page
// units at 300 dpi: the room the title page gives its first code, from (578, 38) down to the addressee at y 196 and
// left of the EAN-13 code at x 740 (less than the 170 units that BarcodeService asks of GetZipCompressedQrCodes).
// ZXing draws whole-pixel modules, centred: 3 px up to version 35 with its 2-module quiet zone, 2 px above.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using Contracts;
using Fenvovia;
using QRLib.Data;
using ZXing;
using ZXing.QrCode;
using ZXing.QrCode.Internal;

namespace QRLib
{
    public enum ErrorCorrectionLevelExternal { L, M, Q, H }

    public enum DocSpecificEnumType { Основная, Уточняющая }

    public enum CostEnumType { Декларант, Супруг, Ребенок }

    /// <summary>The page data that goes into a page's QR codes.</summary>
    public class QrCodeInfo
    {
        public QrCodeInfo(string xml, byte partNumber, ushort pageNumberAtPart, ushort pagesCountAtPart, ushort totalPagesCount,
            string passportNumber, string otherDocumentNumber, bool isUpdating, DateTime timeMark)
        {
            this.Xml = xml;
            this.PartNumber = partNumber;
            this.PageNumberAtPart = pageNumberAtPart;
            this.PagesCountAtPart = pagesCountAtPart;
            this.TotalPagesCount = totalPagesCount;
            this.PassportNumber = passportNumber;
            this.OtherDocumentNumber = otherDocumentNumber;
            this.IsUpdating = isUpdating;
            this.TimeMark = timeMark;
        }

        public string Xml { get; }
        public byte PartNumber { get; }
        public ushort PageNumberAtPart { get; }
        public ushort PagesCountAtPart { get; }
        public ushort TotalPagesCount { get; }
        public string PassportNumber { get; }
        public string OtherDocumentNumber { get; }
        public bool IsUpdating { get; }
        public DateTime TimeMark { get; }
    }

    /// <summary>The content format, the capacity check and the drawing shared by QrUtils and the page codes.</summary>
    internal static class QrText
    {
        internal const int MaxVersion = 40;
        internal const int ImagePixels = 493;
        internal const ErrorCorrectionLevelExternal Level = ErrorCorrectionLevelExternal.M;

        internal static List<string> ForPage(QrCodeInfo info, string payload, int count) =>
            Build(string.Create(CultureInfo.InvariantCulture, $"{info.PartNumber}|{info.PageNumberAtPart}|{info.PagesCountAtPart}|{info.TotalPagesCount}|{Clean(info.PassportNumber)}|{Clean(info.OtherDocumentNumber)}|{(info.IsUpdating ? 1 : 0)}|{info.TimeMark:yyyyMMddHHmmss}"),
                payload, ZipType.Gzip, count, null);

        internal static List<string> Build(string header, string payload, ZipType zip, int count, Guid? guid)
        {
            byte[] data = Encoding.UTF8.GetBytes(payload ?? string.Empty);
            if (zip == ZipType.Gzip)
            {
                using var packed = new MemoryStream();
                using (var gzip = new GZipStream(packed, CompressionLevel.SmallestSize))
                {
                    gzip.Write(data, 0, data.Length);
                }
                data = packed.ToArray();
            }
            string text = Convert.ToBase64String(data);
            int step = (text.Length + count - 1) / count;
            string head = $"FBQ1|{(zip == ZipType.Gzip ? "G" : "N")}|{header}|{guid ?? new Guid(MD5.HashData(data)):N}|";
            return Enumerable.Range(0, count).Select(i =>
                $"{head}{i + 1}/{count}|{text.Substring(Math.Min(i * step, text.Length), Math.Max(0, Math.Min(step, text.Length - i * step)))}").ToList();
        }

        /// <summary>Whether every text fits a QR code of at most MaxVersion, as ZXing's encoder lays it out;
        /// size = characters in the longest text.</summary>
        internal static bool Fits(List<string> texts, ErrorCorrectionLevelExternal level, out int size)
        {
            size = texts.Max(t => t.Length);
            var hints = Options(level, ImagePixels).Hints;
            hints[EncodeHintType.QR_MASK_PATTERN] = 0; // the version does not depend on the mask; skips the mask search
            try
            {
                return texts.All(t => ZXing.QrCode.Internal.Encoder.encode(t, ToZxing(level), hints).Version.VersionNumber <= MaxVersion);
            }
            catch (WriterException)
            {
                return false;
            }
        }

        internal static List<byte[]> Draw(List<string> texts, ErrorCorrectionLevelExternal level, int pixels) =>
            texts.Select(t => EncoderSettings.Draw(BarcodeFormat.QR_CODE, Options(level, pixels), t)).ToList();

        internal static InvalidOperationException TooBig(int count, int size) =>
            new InvalidOperationException($"Данные страницы не помещаются в QR-коды ({count} шт., версия не выше {MaxVersion}, уровень коррекции {Level}): самый длинный код - {size} символов.");

        private static QrCodeEncodingOptions Options(ErrorCorrectionLevelExternal level, int pixels) =>
            new QrCodeEncodingOptions { Width = pixels, Height = pixels, Margin = 2, ErrorCorrection = ToZxing(level), CharacterSet = "UTF-8" };

        private static ErrorCorrectionLevel ToZxing(ErrorCorrectionLevelExternal level) =>
            new[] { ErrorCorrectionLevel.L, ErrorCorrectionLevel.M, ErrorCorrectionLevel.Q, ErrorCorrectionLevel.H }[(int)level];

        private static string Clean(string value) => (value ?? string.Empty).Replace('|', '/');
    }

    public class QrUtils
    {
        /// <summary>Whether the page data of info fits the two QR codes at the bottom of a page.
        /// Reports the level and packing used and in size the characters of the longest code.</summary>
        public bool IsInsizeLowerQrCodes(QrCodeInfo info, ref ErrorCorrectionLevelExternal level, ref int size, ref ZipType zipType)
        {
            level = QrText.Level;
            zipType = ZipType.Gzip;
            return QrText.Fits(QrText.ForPage(info, info.Xml, 2), level, out size);
        }

        /// <summary>The xml packed as zip asks, split over count codes of the set guid, each drawn size page units
        /// (1/96 inch) wide at 300 dpi. Reports the level used and the characters of the first and second codes.</summary>
        public IEnumerable<byte[]> GetZipCompressedQrCodes(string xml, Guid guid, int count, ref ErrorCorrectionLevelExternal level,
            ref int first, ref int second, int size, ZipType zip)
        {
            level = QrText.Level;
            var texts = QrText.Build("|||||||", xml, zip, count, guid);
            first = texts[0].Length;
            second = count > 1 ? texts[1].Length : 0;
            if (!QrText.Fits(texts, level, out int longest))
            {
                throw QrText.TooBig(count, longest);
            }
            return QrText.Draw(texts, level, size * 300 / 96);
        }
    }

    /// <summary>The QR codes of one page: the texts and their images.</summary>
    public abstract class BaseQrPage
    {
        private readonly int _count;

        protected BaseQrPage(ReserveData reserveData, int count)
        {
            this.ReserveData = reserveData;
            this._count = count;
        }

        public ReserveData ReserveData { get; }

        /// <summary>The text content of each code, set by CheckIsInSize and GetQrCodes.</summary>
        public List<string> QrCodeStrings { get; private set; } = new List<string>();

        protected virtual string Payload(QrCodeInfo info) => info.Xml;

        public void CheckIsInSize(QrCodeInfo info)
        {
            this.QrCodeStrings = QrText.ForPage(info, this.Payload(info), this._count);
            if (!QrText.Fits(this.QrCodeStrings, QrText.Level, out int size))
            {
                throw QrText.TooBig(this._count, size);
            }
        }

        public IEnumerable<byte[]> GetQrCodes(QrCodeInfo info)
        {
            this.CheckIsInSize(info);
            return QrText.Draw(this.QrCodeStrings, QrText.Level, QrText.ImagePixels);
        }
    }

    /// <summary>The two codes at the bottom of a page other than the title page: the page XML.</summary>
    public class OtherPageQrCodes : BaseQrPage
    {
        public OtherPageQrCodes(ReserveData reserveData) : base(reserveData, 2)
        {
        }
    }

    /// <summary>The three codes of the title page: the reserve data and the page XML.</summary>
    public class FirstPageQrCodes : BaseQrPage
    {
        private static readonly JsonSerializerOptions Json = new JsonSerializerOptions
        {
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingDefault,
            Converters = { new JsonStringEnumConverter() }
        };

        public FirstPageQrCodes(ReserveData reserveData) : base(reserveData, 3)
        {
        }

        protected override string Payload(QrCodeInfo info) => JsonSerializer.Serialize(this.ReserveData, Json) + "\n" + info.Xml;
    }
}
