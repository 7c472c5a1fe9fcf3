/*
 * Builds the pages of the report section that lists real estate held in use rather than owned, as
 * a six-column table, and returns the XML fragment for each listed item. CreatePage opens the
 * first page through InitNewPage and hands the whole RealAssetObligation list to the inherited
 * AddContentToTable, which calls back into CreateDataRow for rows and GetXmlNode for XML. The
 * isNextPage flag given to InitNewPage decides the headings and where the table sits. The closing
 * tag is appended to the shared _xml text only when _pageBreak is false after the rows are added.
 */
using Fenvovia.Reporting.Contracts;
using Fenvovia.Reporting.DTO;
using Fenvovia.Reporting.PageModel;
using Fenvovia.Reporting.Primitives;
using Fenvovia.Reporting.ReportModel;
using System;
using System.Linq;

namespace Fenvovia.Reporting.Factory
{
    [Serializable]
    public class RealAssetObligationPartFactory : PageFactoryGeneric<RealAssetObligationDto>
    {
        #region ' Override fields '
        public override int PartNumber
        {
            get
            {
                return 8;
            }
        }

        public override string Description
        {
            get
            {
                return "НедвижимоеИмуществоВПользовании";
            }
        }

        /// <summary>
        /// Printed section number; it matches the "6.1." prefix of the table heading built in
        /// InitNewPage, while PartNumber is a separate integer (8).
        /// </summary>
        public override string ActualPartNumber
        {
            get
            {
                return "6.1";
            }
        }

        protected override bool NeedPrintEmptyRow => true;

        #endregion

        #region ' Constructors '

        /// <summary>
        /// Фабрика создания таблиц на основе данных с выбранного сотрудника
        /// </summary>
        /// <param name="pageSize">Размер страниц отчетной формы СПВ-1</param>
        /// <param name="padding">Отступы с полей страницы</param>
        /// <param name="bs">Сервис для создания штрих-кода</param>
        /// <param name="declarationControl">Массив ПО для создания и печати справки</param>
        public RealAssetObligationPartFactory(BkSize pageSize, BkThickness padding, int startPage, BarcodeService bs, IDeclarationControl declarationControl) : base(pageSize, padding, startPage, bs, declarationControl)
        {
        }

        #endregion

        #region ' Protected methods '

        protected override IPage InitNewPage(bool isNextPage, int pageNumber)
        {
            // The base page is built first, and everything below is added to its elements and
            // notes.
            var basePage = base.InitNewPage(isNextPage, pageNumber);

            TextElement partHeader = null;
            // Only the first page of the section carries the "Раздел 6" heading; continuation
            // pages start straight with the 6.1 heading.
            if (!isNextPage)
            {
                partHeader = new TextElement(string.Empty, "Раздел 6. Сведения об обязательствах имущественного характера", string.Empty, _drawingContext);
                partHeader.FontSize = 12;
                partHeader.FontWeight = BkFontWeight.Bold;
                partHeader.Location = new BkPoint(PageSize.Width / 2 - partHeader.TextWidth / 2, 78);
                partHeader.Width = partHeader.TextWidth;
                basePage.Elements.Add(partHeader);
            }            

            var header = new TextElement(string.Empty, $"6.1. Объекты недвижимого имущества, находящиеся в пользовании{(isNextPage ? " (продолжение)" : string.Empty)}", string.Empty, _drawingContext);
            header.FontSize = 12;
            header.FontWeight = BkFontWeight.Bold;
            // On a first page the heading sits under the section heading, at 78 plus that
            // heading's text height. On a continuation page partHeader stays null, and the
            // conditional reads it only when isNextPage is false. Both headings are centred: x is
            // half the page width minus half the text width.
            header.Location = new BkPoint(PageSize.Width / 2 - header.TextWidth / 2, isNextPage ? 78 : partHeader.TextHeight + 78);
            header.Width = header.TextWidth;
            basePage.Elements.Add(header);

            // The table spans the width between left and right padding; the six column widths
            // below sum to 660.
            var currentTable = new TableElement(PageSize.Width - Padding.Left - Padding.Right, _drawingContext);
            currentTable.Location = new BkPoint(87, isNextPage ? 106 : 124);
            currentTable.AddColumn(new TableColumn("№\nп/п", 35));
            currentTable.AddColumn(new TableColumn("Вид\nимущества", 110));
            currentTable.AddColumn(new TableColumn("Вид и сроки\nпользования", 120));
            currentTable.AddColumn(new TableColumn("Основание\nпользования", 134));
            currentTable.AddColumn(new TableColumn("Местонахождение (адрес)", 181));
            currentTable.AddColumn(new TableColumn("Площадь\n(кв.м)", 80));

            // Row 1 holds the column numbers 1 to 6 under the header row 0, so data rows come
            // after it.
            currentTable.AddCell(1, 0, "1", BkTextAlignment.Center, BkFontWeight.Normal);
            currentTable.AddCell(1, 1, "2", BkTextAlignment.Center, BkFontWeight.Normal);
            currentTable.AddCell(1, 2, "3", BkTextAlignment.Center, BkFontWeight.Normal);
            currentTable.AddCell(1, 3, "4", BkTextAlignment.Center, BkFontWeight.Normal);
            currentTable.AddCell(1, 4, "5", BkTextAlignment.Center, BkFontWeight.Normal);
            currentTable.AddCell(1, 5, "6", BkTextAlignment.Center, BkFontWeight.Normal);

            // Caps a row's height to the space left above y = 720 below the table's current
            // bottom; with the table at y 124 and 60 high, a row may be at most 536 tall.
            currentTable.MaxRowHeight = 720 - (currentTable.Location.Y + currentTable.Height);
            basePage.Elements.Add(currentTable);

            // Note 1 is attached to the heading text; notes 2 to 4 are attached to the header
            // texts of columns 1 to 3.
            var noteElement1 = new NoteElement(header, basePage, _drawingContext);
            noteElement1.Index = 1;
            noteElement1.Note = "Указываются по состоянию на отчетную дату";
            basePage.Notes.Add(noteElement1);

            // Relies on row 0 holding a header cell for the column; FirstOrDefault yields null
            // otherwise, and reading Text would then throw.
            noteElement1 = new NoteElement(currentTable.Cells.FirstOrDefault(x => x.Row == 0 && x.Column == 1).Text, basePage, _drawingContext);
            noteElement1.Index = 2;
            noteElement1.Note = "Указывается вид недвижимого имущества (земельный участок, жилой дом, дача и другие)";
            basePage.Notes.Add(noteElement1);

            noteElement1 = new NoteElement(currentTable.Cells.FirstOrDefault(x => x.Row == 0 && x.Column == 2).Text, basePage, _drawingContext);
            noteElement1.Index = 3;
            noteElement1.Note = "Указываются вид пользования (аренда, безвозмездное пользование и другие) и сроки пользования";
            basePage.Notes.Add(noteElement1);

            noteElement1 = new NoteElement(currentTable.Cells.FirstOrDefault(x => x.Row == 0 && x.Column == 3).Text, basePage, _drawingContext);
            noteElement1.Index = 4;
            noteElement1.Note = "Указываются основание пользования (договор, фактическое предоставление и другие), а также реквизиты (дата, номер) соответствующего договора или акта";
            basePage.Notes.Add(noteElement1);

            return basePage;
        }

        /// <summary>
        /// Finds an item's XML by its 1-based place in the whole list: the third item gives index 3
        /// and selects the node at position()=3. position() counts among siblings, so this lines up
        /// only when all Пользование nodes share one parent and follow the list order. An item
        /// missing from the list gives index 0, which matches no node and leaves node null.
        /// </summary>
        protected override string GetXmlNode(object value)
        {
            var item = (RealAssetObligation)value;

            int index = PageData.RealAssetObligation.IndexOf(item) + 1;

            var node = Xml.SelectSingleNode($"//Пользование[position()={index}]");

            return node.OuterXml;
        }

        protected override void CreateDataRow(object asset, int row, int index, TableElement table)
        {
            // Column 0 gets the running number passed in as index, and every data cell is bold.
            var realObligation = (RealAssetObligation)asset;

            table.AddCell(row, 0, index.ToString(), BkTextAlignment.Center, BkFontWeight.Bold);
            table.AddCell(row, 1, realObligation.RealAsset.Description, BkTextAlignment.Left, BkFontWeight.Bold);
            table.AddCell(row, 2, realObligation.TypeAndPeriod, BkTextAlignment.Left, BkFontWeight.Bold);
            table.AddCell(row, 3, realObligation.GroundsPrint, BkTextAlignment.Left, BkFontWeight.Bold);
            table.AddCell(row, 4, realObligation.RealAsset.Address, BkTextAlignment.Left, BkFontWeight.Bold);
            // A missing area becomes 0, which is written centred; any other value is left-aligned.
            var area = realObligation.RealAsset.Area.ToDouble() ?? 0D;
            table.AddCell(row, 5, area.FormatRU(), area == 0 ? BkTextAlignment.Center : BkTextAlignment.Left, BkFontWeight.Bold);        
        }

        protected override void CreatePage()
        {
            // Nothing is created when there is no data or the list itself is null; an empty list
            // still goes to AddContentToTable.
            if (PageData != null && PageData.RealAssetObligation != null)
            {
                var page = InitNewPage(false, StartPage);
                AddContentToTable(PageData.RealAssetObligation, ref page);
                if (!_pageBreak)
                {
                    // Closes the section element named by Description in _xml before the page and
                    // text are handed to OnPageCreated.
                    _xml += $"</{Description}>";
                    OnPageCreated(page, _xml);
                }
            }
        }
        #endregion
    }
}
