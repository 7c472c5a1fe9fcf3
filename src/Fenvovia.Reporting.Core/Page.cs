/*
 * Holds the layout data for one report page: size, padding, font size, pen, brushes, numbering,
 * and the element, note and barcode lists. TimeMark, PassportNumber and OtherDocumentNumber are
 * read through Owner's Barcode. DrawingContext is read through the page factory. Owner, Elements
 * and Notes start null, so they must be assigned before those members, SignRect or Clone are used.
 * SignRect picks the signature area from the page's position in the document. Clone produces a
 * page with new lists that share the same element objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fenvovia.Reporting.Contracts;
using Fenvovia.Reporting.Factory;
using Fenvovia.Reporting.PageModel;
using Fenvovia.Reporting.Primitives;

namespace Fenvovia.Reporting
{
    /// <summary>
    /// Страница отчета
    /// </summary>
    internal class Page : ICloneable, IPage
    {
        /// <summary>
        /// Starts with empty barcode lists, a black pen 0.5 wide and a scale of 1; Elements, Notes
        /// and Owner are left unassigned.
        /// </summary>
        public Page(BkSize pageSize,
            BkThickness padding,
            double fontSize,
            DateTime printingTime,
            PageFactoryBase pageFactory)
        {
            PageFactory = pageFactory;
            PageSize = pageSize;
            Padding = padding;
            PrintingTime = printingTime;
            FontSize = fontSize;
            EAN13BarCodes = new List<EAN13BarcodeElement>();
            QRBarCodes = new List<QRBarcodeElement>();
            ReportPen = new BkPen(BkBrush.Black, 0.5d, false);
            Scale = 1;
        }

        public double BottomBoundOfData { get; set; } // нижняя граница данных после формирования страницы

        public BkPen ReportPen { get; }

        public int PageNumber { get; set; } // номер страницы в документе

        public int PartNumber { get; set; } // номер части документа

        public int PageNumberAtPart { get; set; } // номер страницы внутри части

        public bool IsLastPage { get; set; }

        public BkThickness Padding { get; }

        public BkSize PageSize { get; }

        public DateTime PrintingTime { get; }

        public double FontSize { get; private set; }

        public List<PageElement> Elements { get; set; }

        public List<NoteElement> Notes { get; set; }

        public List<EAN13BarcodeElement> EAN13BarCodes { get; set; }

        /// <summary>
        /// Supplies the barcode data behind TimeMark, PassportNumber and OtherDocumentNumber;
        /// reading any of them while Owner is null throws NullReferenceException.
        /// </summary>
        public DeclarationInitializer Owner { get; set; }

        public List<QRBarcodeElement> QRBarCodes { get; internal set; }

        public DateTime TimeMark
        {
            get { return Owner.Barcode.TimeMark; }
        }

        public string PassportNumber
        {
            get { return Owner.Barcode.PassportNumber; }
        }

        public string OtherDocumentNumber
        {
            get { return Owner.Barcode.OtherDocumentNumber; }
        }

        public double Scale { get; set; }

        public BkBrush SignBrush
        {
            get; set;
        }

        public BkBrush PageNumberBrush
        {
            get; set;
        }

        public BkBrush NameBrush
        {
            get; set;
        }

        public BkBrush DateAndVerBrush
        {
            get; set;
        }

        public BkBrush EAN13DigitsBrush
        {
            get; set;
        }

        public BkBrush BoxBrush
        {
            get; set;
        }

        public int? TotalDeclarationsInPackage { get; set; }

        public bool DrawWatermark { get; set; } = false;

        public PageFactoryBase PageFactory { get; }

        public IDrawingContext DrawingContext
        {
            get { return PageFactory.DrawingContext; }
        }

        public virtual BkRect SignRect
        {
            get
            {
                // IsLastPage is checked first, so a single page that is both first and last uses
                // the table bounds. Fewer than two TableElement items on that page throws
                // ArgumentOutOfRangeException.
                if (IsLastPage)
                {
                    var vtu = Elements.OfType<TableElement>().ToList()[1]; // второй элемент с типом TableElement на последней странице - ВТУ блок
                    return new BkRect(vtu.Location.X, vtu.Location.Y, vtu.Width, vtu.Height);
                }

                // Fixed rectangles: the first page uses origin (490, 863) with size 240 by 160;
                // every other page that is not last uses (610, 943) with size 160 by 100.
                if (PageNumber == 1) //Если эта первая страница
                    return new BkRect(490, 863, 240, 160);

                return new BkRect(610, 943, 160, 100);
            }
        }

        public string ProgramVersion { get; set; }

        /// <summary>
        /// Size, padding, font size, printing time and factory go through the constructor, so the
        /// copy gets its own ReportPen. Barcode, note and element lists are new lists, so adding to
        /// or removing from the copy leaves the original's lists unchanged, but the elements
        /// themselves are shared. Owner is copied through its own Clone. Brushes are copied by
        /// reference.
        /// </summary>
        public object Clone()
        {
            return new Page(PageSize, Padding, FontSize, PrintingTime, PageFactory)
            {
                Scale = Scale,
                PageNumber = PageNumber,
                PartNumber = PartNumber,
                IsLastPage = IsLastPage,
                EAN13BarCodes = new List<EAN13BarcodeElement>(EAN13BarCodes),
                QRBarCodes = new List<QRBarcodeElement>(QRBarCodes),
                Owner = (DeclarationInitializer)Owner.Clone(),
                PageNumberAtPart = PageNumberAtPart,
                BoxBrush = BoxBrush,
                SignBrush = SignBrush,
                PageNumberBrush = PageNumberBrush,
                NameBrush = NameBrush,
                DateAndVerBrush = DateAndVerBrush,
                EAN13DigitsBrush = EAN13DigitsBrush,
                TotalDeclarationsInPackage = TotalDeclarationsInPackage,
                DrawWatermark = DrawWatermark,
                ProgramVersion = ProgramVersion,
                BottomBoundOfData = BottomBoundOfData,
                Notes = Notes.ToList(),
                Elements = Elements.ToList()
            };
        }
    }
}
