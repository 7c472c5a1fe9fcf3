/*
 * Builds the printed pages for section 6.2, on term financial obligations. InitNewPage lays out a
 * centered title, a six-column table with a numbering row, and six footnotes tied to the title and
 * column headers. CreateDataRow fills one table row per FinancialObligation. CreatePage starts a
 * page at StartPage, hands the obligation list to the base AddContentToTable, then closes the
 * section's XML and reports the page through OnPageCreated. GetXmlNode finds an obligation's XML
 * element by its position in PageData.FinancialObligation, so that list must be in the same order
 * as the XML elements.
 */
using System;
using System.Linq;
using Fenvovia.Reporting.Contracts;
using Fenvovia.Reporting.PageModel;
using Fenvovia.Reporting.Primitives;
using Fenvovia.Reporting.ReportModel;
using Fenvovia.Reporting.DTO;

namespace Fenvovia.Reporting.Factory
{
    /// <summary>
    /// Фабрика раздела «СрочныеОбязательства»
    /// </summary>
    [Serializable]
    public class FinancialObligationPartFactory : PageFactoryGeneric<FinancialObligationDto>
    {
        /// <summary>
        /// Номер раздела
        /// </summary>
        public override int PartNumber => 9;

        /// <summary>
        /// Номер раздела
        /// </summary>
        public override string ActualPartNumber => "6.2";

        /// <summary>
        /// описание
        /// </summary>
        public override string Description => "СрочныеОбязательства";
        protected override bool NeedPrintEmptyRow => true;
        /// <summary>
        /// создание фабрики
        /// </summary>
        /// <param name="pageSize">размер страницы</param>
        /// <param name="padding">отступ контентной части страницы от края бумаги</param>
        public FinancialObligationPartFactory(BkSize pageSize, BkThickness padding, int startPage, 
            BarcodeService bs, IDeclarationControl declarationControl)
            : base(pageSize, padding, startPage, bs, declarationControl)
        {
        }

        /// <summary>
        /// создать страницу
        /// </summary>
        /// <param name="isNextPage">признак следующей страницы</param>
        /// <param name="pageNumber">номер страницы</param>
        /// <returns>страница</returns>
        protected override IPage InitNewPage(bool isNextPage, int pageNumber)
        {
            // The base page is built first, so the title, table and notes below are added to
            // whatever elements the base already placed on it.
            IPage page = base.InitNewPage(isNextPage, pageNumber);

            /// добавление заголовка
            var header = new TextElement(
                string.Empty,
                string.Format("6.2. Срочные обязательства финансового характера{0}", isNextPage ? " (продолжение)" : string.Empty),
                string.Empty,
                _drawingContext)
            {
                FontSize = 12,
                FontWeight = BkFontWeight.Bold
            };
            // Centers the title horizontally at a fixed top offset; for example, a page 800 wide
            // and a title 400 wide give x = 800/2 - 400/2 = 200.
            header.Location = new BkPoint(PageSize.Width / 2 - header.TextWidth / 2, 78);
            // The element's width is set to the measured text width, so the centering above
            // matches the drawn text.
            header.Width = header.TextWidth;
            page.Elements.Add(header);

            // The table spans the content area between the paddings, while the six column widths
            // below add up to 660 whatever that width is.
            var table = new TableElement(PageSize.Width - Padding.Left - Padding.Right, _drawingContext);
            table.Location = new BkPoint(87, 106);
            
            table.AddColumn(new TableColumn("№\nп/п", 35));
            table.AddColumn(new TableColumn("Содержание\nобязательства", 128));
            table.AddColumn(new TableColumn("Кредитор\n(должник)", 125));
            table.AddColumn(new TableColumn("Основание\nвозникновения", 109));
            table.AddColumn(new TableColumn("Сумма обязательства/\nразмер обязательства\nпо состоянию на\nотчетную дату (руб.)", 158));
            table.AddColumn(new TableColumn("Условия\nобязательства", 105));

            // Row 1 holds the column numbers 1 to 6 beneath the headers, using the same normal
            // weight and centering for every cell.
            table.AddCell(1, 0, "1", BkTextAlignment.Center, BkFontWeight.Normal);
            table.AddCell(1, 1, "2", BkTextAlignment.Center, BkFontWeight.Normal);
            table.AddCell(1, 2, "3", BkTextAlignment.Center, BkFontWeight.Normal);
            table.AddCell(1, 3, "4", BkTextAlignment.Center, BkFontWeight.Normal);
            table.AddCell(1, 4, "5", BkTextAlignment.Center, BkFontWeight.Normal);
            table.AddCell(1, 5, "6", BkTextAlignment.Center, BkFontWeight.Normal);

            // The row limit is what remains of 720 after the table's top, its current height and
            // three fixed gaps (38 + 78 + 50 = 166); with Y = 106 and a height h, the result is
            // 720 - (106 + h + 166) = 448 - h.
            table.MaxRowHeight = 720 - (table.Location.Y + table.Height
                + 38 + 78 + 50);

            page.Elements.Add(table);

            // Footnote 1 is anchored to the title element itself, unlike the others, which are
            // anchored to header text.
            var note1 = new NoteElement(header, page, _drawingContext)
            {
                Index = 1,
                Note =
                "Указываются имеющиеся на отчетную дату срочные обязательства финансового характера на сумму, равную или превышающую " +
                "500 000 руб., кредитором или должником по которым является лицо, сведения об обязательствах которого представляются"
            };
            page.Notes.Add(note1);

            // Footnotes 2 to 6 are tied to the header text found in row 0 of columns 1 to 5 in
            // turn, so their Index values follow the column order.
            var note2 = new NoteElement(table.Cells.FirstOrDefault(x => x.Row == 0 && x.Column == 1).Text, page, _drawingContext)
            {
                Index = 2,
                Note =
                "Указывается существо обязательства (заем, кредит и другие)"
            };
            page.Notes.Add(note2);

            var note3 = new NoteElement(table.Cells.FirstOrDefault(x => x.Row == 0 && x.Column == 2).Text, page, _drawingContext)
            {
                Index = 3,
                Note =
                "Указывается вторая сторона обязательства: кредитор или должник, его " +
                "фамилия, имя и отчество (наименование юридического лица), адрес"
            };

            page.Notes.Add(note3);

            var note4 = new NoteElement(table.Cells.FirstOrDefault(x => x.Row == 0 && x.Column == 3).Text, page, _drawingContext)
            {
                Index = 4,
                Note =
                "Указываются основание возникновения обязательства, а также реквизиты (дата, номер) соответствующего договора или акта"
            };
            page.Notes.Add(note4);

            var note5 = new NoteElement(table.Cells.FirstOrDefault(x => x.Row == 0 && x.Column == 4).Text, page, _drawingContext)
            {
                Index = 5,
                Note =
                "Указываются сумма основного обязательства (без суммы процентов) и размер обязательства по состоянию на отчетную дату. Для обязательств, выраженных в иностранной "+
                "валюте, сумма указывается в рублях по курсу Банка России на отчетную дату"
            };
            page.Notes.Add(note5);

            var note6 = new NoteElement(table.Cells.FirstOrDefault(x => x.Row == 0 && x.Column == 5).Text, page, _drawingContext)
            {
                Index = 6,
                Note =
                "Указываются годовая процентная ставка обязательства, заложенное в "+
                "обеспечение обязательства имущество, выданные в обеспечение обязательства гарантии и поручительства"
            };
            page.Notes.Add(note6);

            return page;
        }

        /// <summary>
        /// получить данные из xml
        /// </summary>
        /// <param name="value">срочное обязательство</param>
        /// <returns>данные</returns>
        protected override string GetXmlNode(object value)
        {
            // The value is cast to FinancialObligation, so passing any other type throws an
            // InvalidCastException.
            var obligation = (FinancialObligation)value;
            // XPath position() counts from 1 while IndexOf counts from 0, so the third list item
            // (IndexOf 2) selects position()=3.
            var index = PageData.FinancialObligation.IndexOf(obligation) + 1;
            // The expression selects an element that is the index-th СрочноеОбязательство child of
            // its parent; the element's full markup, including its tags, is returned.
            return Xml.SelectSingleNode(string.Format("//СрочноеОбязательство[position()={0}]", index)).OuterXml;
        }

        /// <summary>
        /// создание строки данных
        /// </summary>
        /// <param name="asset">объект с данными</param>
        /// <param name="row">строка</param>
        /// <param name="index">индекс</param>
        /// <param name="table">таблица</param>
        /// <param name="fontSize">размер шрифта</param>
        protected override void CreateDataRow(object asset, int row, int index, TableElement table, double fontSize)
        {
            var obligation = (FinancialObligation)asset;

            // The caller supplies the running number shown in column 0, and every data cell in the
            // row is bold.
            table.AddCell(row, 0, index.ToString(), BkTextAlignment.Center, BkFontWeight.Bold);
            table.AddCell(row, 1, obligation.Content, BkTextAlignment.Left, BkFontWeight.Bold);
            table.AddCell(row, 2, obligation.CreditorOrDebtor, BkTextAlignment.Left, BkFontWeight.Bold);
            table.AddCell(row, 3, obligation.Grounds, BkTextAlignment.Left, BkFontWeight.Bold);
            // Sum and Size share one right-aligned cell on two lines; the ##0.00 tail makes zero
            // still print as 0 with two decimal zeros.
            table.AddCell(row, 4, string.Format("{0} /\n{1}",
                obligation.Sum.ToString("### ### ### ##0.00"), 
                obligation.Size.ToString("### ### ### ##0.00")),  BkTextAlignment.Right, BkFontWeight.Bold);
            table.AddCell(row, 5, obligation.Conditions, BkTextAlignment.Left, BkFontWeight.Bold);
        }

        /// <summary>
        /// создать страницу
        /// </summary>
        protected override void CreatePage()
        {
            // A page is built only when both PageData and its obligation list are present; an
            // empty list still passes this check.
            if (PageData != null && PageData.FinancialObligation is not null)
            {
                IPage page = InitNewPage(false, StartPage);

                // The page is passed by ref, so this call may replace it, and OnPageCreated
                // receives whichever page the variable holds afterwards.
                AddContentToTable(PageData.FinancialObligation, ref page, 0);

                // The closing tag takes its name from Description, giving </СрочныеОбязательства>,
                // and is appended to the XML text before the page is reported.
                _xml += string.Format("</{0}>", Description);
                OnPageCreated(page, _xml);
            }
        }
    }
}
