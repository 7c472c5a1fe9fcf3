/*
 * Builds barcode data for printed declaration pages from the Declaration assigned to the instance
 * and from page XML. First-page and other-page QR sets go through CreateQrInfo, which reads the
 * declarant and relation document numbers and copies the resulting time mark and numbers into
 * public properties. A separate pair of overloads pre-generates gzip-compressed QR codes into a
 * list that QueryNextQRCode hands out in a cycle, so one of those overloads must run first.
 * GetEAN13BarCode maps ownership, the updating flag and the submission reason onto EAN-13 document
 * codes. Declaration must be assigned before any method that reads it, or the dereference throws
 * NullReferenceException.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Linq;
using EAN13Lib;
using EAN13Lib.Data;
using QRLib;
using QRLib.Data;
using Spravka4Ean13 = EAN13Lib.Data.Spravka4Ean13;

namespace Fenvovia.Reporting
{
    public class BarcodeService
    {
        readonly QrUtils _qr;
        readonly EAN13Utils _ean13;
        /// <summary>
        /// Backing field of Declaration, dereferenced without a null check by CreateQrInfo and
        /// GetEAN13BarCode.
        /// </summary>
        private Fenvovia.Reporting.ReportModel.Report _declaration;
        /// <summary>
        /// This and the next two properties are overwritten by every CreateQrInfo call, so they
        /// describe the most recently built QR info, not a particular page.
        /// </summary>
        public DateTime TimeMark { get; private set; }
        public string PassportNumber { get; private set; }
        public string OtherDocumentNumber { get; private set; }

        public Fenvovia.Reporting.ReportModel.Report Declaration
        {
            get => this._declaration;
            set => this._declaration = value;
        }

        public BarcodeService()
        {
            this._qr = new QrUtils();
            this._ean13 = new EAN13Utils();
        }
        
        /// <summary>
        /// Packs the page position and the declaration's identity data into a QrCodeInfo, and
        /// records its time mark and document numbers on this instance as a side effect.
        /// </summary>
        private QrCodeInfo CreateQrInfo(string xml, byte partNumber, ushort pageNumberAtPart, ushort pagesCountAtPart,
            ushort totalPagesCount, DateTime printingTime)
        {
            // An empty declarant number becomes ten zeros; the other document number is the
            // relation's number only when ownership is not Self, and an empty string otherwise.
            var info = new QrCodeInfo(xml, partNumber, pageNumberAtPart, pagesCountAtPart, totalPagesCount,
                string.IsNullOrEmpty(this._declaration.Declarant.Identity.FullNumber)
                    ? "0000000000"
                    : this._declaration.Declarant.Identity.FullNumber,
                this._declaration.Ownership != Fenvovia.Reporting.ReportModel.Ownership.Self
                    ? this._declaration.Relation.Identity.FullNumber
                    : string.Empty, this._declaration.IsUpdating, printingTime);
            
            this.TimeMark = info.TimeMark;
            this.PassportNumber = info.PassportNumber;
            this.OtherDocumentNumber = info.OtherDocumentNumber;

            return info;
        }

        /// <summary>
        /// Asks the QR library whether the XML fits the lower QR codes for the given part; the
        /// level, size and zip type it reports through ref are discarded.
        /// </summary>
        public bool IsInSizeBottomQRCodes(string xml, int partNumber, DateTime printingTime)
        {
            ErrorCorrectionLevelExternal level = default;
            int size = default;
            global::Contracts.ZipType zipType = default;
            // All three page counters are passed as ushort.MaxValue, and the part number is cast
            // to byte, which wraps above 255 in the default unchecked context.
            var info = this.CreateQrInfo(xml, (byte)partNumber, ushort.MaxValue, ushort.MaxValue, ushort.MaxValue, printingTime);
            return this._qr.IsInsizeLowerQrCodes(info, ref level, ref size, ref zipType);
        }

        /// <summary>
        /// Builds the QR codes for a page after the first, returning the raw code bytes and giving
        /// back the matching strings through qrCodeStrings.
        /// </summary>
        public List<byte[]> GenerateBottomQRCodes(string xml, int partNumber, int pageNumberAtPart,
            int pagesCountAtPart, int totalPagesCount, DateTime printingTime, ReserveData reserveData, out List<string> qrCodeStrings)
        {
            // Int arguments are narrowed to byte and ushort with unchecked casts, so out-of-range
            // values wrap instead of throwing.
            var info = this.CreateQrInfo(xml, (byte)partNumber, (ushort)pageNumberAtPart, (ushort)pagesCountAtPart,
                (ushort)totalPagesCount, printingTime);

            // Converts the caller's ReserveData to the QR library's type before building the
            // generator.
            var otherPage = new OtherPageQrCodes((QRLib.Data.ReserveData)reserveData);
            var qrData = otherPage.GetQrCodes(info).ToList();
            // QrCodeStrings is read only after ToList has fully enumerated GetQrCodes.
            qrCodeStrings = otherPage.QrCodeStrings;

            return qrData;
        }

        /// <summary>
        /// Pre-generated codes and the cursor that QueryNextQRCode advances; both are reset by each
        /// GenerateBottomQRCodes(…, qrCount) call.
        /// </summary>
        private List<byte[]> _qrCodes;
        private int _next = 0;

        /// <summary>
        /// Splits the given XML into qrCount gzip-compressed QR codes under a fresh Guid, so two
        /// calls with the same XML produce different code sets.
        /// </summary>
        public void GenerateBottomQRCodes(string xml, int qrCount)
        {
            this._next = 0;
            ErrorCorrectionLevelExternal level = default;
            int first = default, second = default;
            // The error level and the two int outputs returned by ref are discarded.
            this._qrCodes = this._qr.GetZipCompressedQrCodes(xml, Guid.NewGuid(), qrCount,
                    ref level, ref first, ref second, 170, global::Contracts.ZipType.Gzip).ToList();
            // An empty result is turned into an exception so QueryNextQRCode never starts on an
            // empty list.
            if (this._qrCodes == null || this._qrCodes.Count == 0)
            {
                throw new Exception("Список QR-кодов пуст!");
            }
        }

        /// <summary>
        /// Same as the overload above but takes the XML from Declaration.Xml.InnerXml.
        /// </summary>
        public void GenerateBottomQRCodes(int qrCount)
        {
            // A null Xml is rejected explicitly; a null Declaration throws on the same line when
            // Xml is read.
            if (this.Declaration.Xml == null)
            {
                throw new NullReferenceException();
            }
            this._next = 0;
            ErrorCorrectionLevelExternal level = default;
            int first = default, second = default;
            this._qrCodes = this._qr.GetZipCompressedQrCodes(this.Declaration.Xml.InnerXml, Guid.NewGuid(), qrCount,
                ref level, ref first, ref second, 170, global::Contracts.ZipType.Gzip).ToList();
            if (this._qrCodes == null || this._qrCodes.Count == 0)
            {
                throw new Exception("Список QR-кодов пуст!");
            }
        }

        /// <summary>
        /// Returns the codes in order and starts over after the last, e.g. with three codes
        /// successive calls return indexes 0, 1, 2, 0, 1.
        /// </summary>
        public byte[] QueryNextQRCode()
        {
            try
            {
                // Wrap-around check comes before the increment, so the cursor stays within
                // 1..Count after each call.
                if (this._next >= this._qrCodes.Count)
                {
                    this._next = 0;
                }
                this._next++;
                return this._qrCodes[this._next - 1];
            }
            catch (Exception e)
            {
                // Any failure, including a call before any list was generated, is rethrown with
                // the list count and cursor appended to the message.
                throw new Exception($"{e.Message}. QRCodes.Count = {this._qrCodes?.Count}. _next = {this._next}");
            }
        }

        private static BarcodeService _instance = null;

        /// <summary>
        /// Builds the first-page QR set, checking first that the data fits, and returns the code
        /// bytes with their strings through qrCodeStrings.
        /// </summary>
        public List<byte[]> GetFirstPageQRCodes(string xml, byte totalPagesCount, DateTime printingTime, ReserveData reserveData, out List<string> qrCodeStrings)
        {
            XmlDocument doc1 = new XmlDocument();
            // LoadXml throws XmlException on malformed XML before any QR data is built.
            doc1.LoadXml(xml);

            // The first page is fixed as part 0, page 1 of 1 within its part.
            var info = this.CreateQrInfo(xml, 0, 1, 1, totalPagesCount, printingTime);
            var firstPage = new FirstPageQrCodes((QRLib.Data.ReserveData)reserveData);
            // Size check runs before generation so oversized data fails here rather than in
            // GetQrCodes.
            firstPage.CheckIsInSize(info);

            var qrCodes = firstPage.GetQrCodes(info).ToList();
            qrCodeStrings = firstPage.QrCodeStrings;

            return qrCodes;
        }


        /// <summary>
        /// Derives the EAN-13 document type from the declaration and returns the codes for one
        /// page; callers read four entries from the result.
        /// </summary>
        public List<BarCodeData> GetEAN13BarCode(int partNumber, int pageNumberAtPart, bool isLastPageAtPart, DateTime printingTime)
        {
            // Destination stays NaN for any ownership other than Husband, Wife or Child, e.g.
            // Self.
            var destination = DocDestination.NaN;
            if (this._declaration.Ownership == Fenvovia.Reporting.ReportModel.Ownership.Husband ||
                this._declaration.Ownership == Fenvovia.Reporting.ReportModel.Ownership.Wife)
            {
                destination = DocDestination.Duo;
            }
            if (this._declaration.Ownership == Fenvovia.Reporting.ReportModel.Ownership.Child)
            {
                destination = DocDestination.Child;
            }
            
            var type = this._declaration.IsUpdating ? DocType.Additional : DocType.Primary;

            // Scope defaults to public servants; Candidate and Other each replace it, and since
            // Reason holds one value at most one of them applies.
            var scope = DocScope.ForPublicServants;
            if (_declaration.Reason == Fenvovia.Reporting.ReportModel.SubmitDeclarationReasons.Candidate)
            {
                scope = DocScope.ForCandidate;
            }

            if (_declaration.Reason == Fenvovia.Reporting.ReportModel.SubmitDeclarationReasons.Other)
            {
                scope = DocScope.ForOthers;
            }

            // An empty patronymic is sent as "-" and an unset birthday (DateTime.MinValue) as
            // today's date with no time part.
            var spravka4Ean = new Spravka4Ean13(this._declaration.Declarant.Name.LastName, this._declaration.Declarant.Name.FirstName,
                this._declaration.Declarant.Name.PatronymicIsEmpty ? "-" : this._declaration.Declarant.Name.Patronymic,
                this._declaration.Declarant.BirthDay == DateTime.MinValue
                    ? new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day)
                    : this._declaration.Declarant.BirthDay,
                99,
                new SpravkaTypeComplex(destination, type, scope), false, this._declaration.TimeStamp,
                string.IsNullOrEmpty(this._declaration.Declarant.Identity.FullNumber)
                    ? "0000000000"
                    : this._declaration.Declarant.Identity.FullNumber,
                (byte)partNumber, pageNumberAtPart,
                printingTime, isLastPageAtPart);


            return this._ean13.Get4Codes(spravka4Ean, borderWidth: 180, 25, false).ToList();
        }
    }
}
