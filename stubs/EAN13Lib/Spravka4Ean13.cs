// Stand-in for the outside library EAN13Lib (not served by any registry): the data of a declaration page that
// goes into its four EAN-13 codes (see EAN13Utils.cs for the digits).
using System;

namespace EAN13Lib.Data
{
    /// <summary>On whom the declaration is filled: the declarant, the spouse or a child.</summary>
    public enum DocDestination { NaN, Duo, Child }

    public enum DocType { Primary, Additional }

    public enum DocScope { ForPublicServants, ForCandidate, ForOthers }

    public class SpravkaTypeComplex
    {
        public SpravkaTypeComplex(DocDestination destination, DocType type, DocScope scope)
        {
            this.Destination = destination;
            this.Type = type;
            this.Scope = scope;
        }

        public DocDestination Destination { get; }
        public DocType Type { get; }
        public DocScope Scope { get; }
    }

    public class Spravka4Ean13
    {
        public Spravka4Ean13(string lastName, string firstName, string patronymic, DateTime birthDay, int formCode,
            SpravkaTypeComplex type, bool isCopy, DateTime timeStamp, string documentNumber, byte partNumber,
            int pageNumberAtPart, DateTime printingTime, bool isLastPageAtPart)
        {
            this.LastName = lastName;
            this.FirstName = firstName;
            this.Patronymic = patronymic;
            this.BirthDay = birthDay;
            this.FormCode = formCode;
            this.Type = type;
            this.IsCopy = isCopy;
            this.TimeStamp = timeStamp;
            this.DocumentNumber = documentNumber;
            this.PartNumber = partNumber;
            this.PageNumberAtPart = pageNumberAtPart;
            this.PrintingTime = printingTime;
            this.IsLastPageAtPart = isLastPageAtPart;
        }

        public string LastName { get; }
        public string FirstName { get; }
        public string Patronymic { get; }
        public DateTime BirthDay { get; }
        /// <summary>Two-digit code of the form.</summary>
        public int FormCode { get; }
        public SpravkaTypeComplex Type { get; }
        /// <summary>Whether the page is a repeated print of a document already handed in.</summary>
        public bool IsCopy { get; }
        /// <summary>When the document's data was last changed.</summary>
        public DateTime TimeStamp { get; }
        public string DocumentNumber { get; }
        public byte PartNumber { get; }
        public int PageNumberAtPart { get; }
        public DateTime PrintingTime { get; }
        public bool IsLastPageAtPart { get; }
    }

    public class BarCodeData
    {
        public BarCodeData(byte[] barCode, string digits)
        {
            this.BarCode = barCode;
            this.Digits = digits;
        }

        /// <summary>The barcode image.</summary>
        public byte[] BarCode { get; }
        /// <summary>All 13 digits, the check digit last.</summary>
        public string Digits { get; }
    }
}
