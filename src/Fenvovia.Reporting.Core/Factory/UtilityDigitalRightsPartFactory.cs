/*
 * Builds the printed pages for utility digital rights from a UtilityDigitalRightsDto, following
 * the same steps as ShareInBusinessPartFactory. CreatePage opens the first page via InitNewPage
 * and passes the list to the inherited AddContentToTable, with the page passed by reference. It
 * then closes the XML fragment only if _pageBreak is false. Here every page, first or
 * continuation, has one heading and a table at the same height; only the title suffix differs.
 */
namespace Fenvovia.Reporting.Factory
{
    using Fenvovia.Reporting.DTO;
    using Fenvovia.Reporting.PageModel;
    using Fenvovia.Reporting.Primitives;
    using System;
    using System.Linq;

    [Serializable]
    public class UtilityDigitalRightsPartFactory : PageFactoryGeneric<UtilityDigitalRightsDto>
    {
        public override int PartNumber => 34;

        public override string ActualPartNumber => "3.4";

        /// <summary>
        /// Matches the element name queried in GetXmlNode and becomes the closing tag in
        /// CreatePage. The underscores keep it a valid XML name.
        /// </summary>
        public override string Description => "Утилитарные_цифровые_права";

        protected override bool NeedPrintEmptyRow => true;

        /// <summary>
        /// Passes every argument straight to the base constructor.
        /// </summary>
        public UtilityDigitalRightsPartFactory(BkSize pageSize, BkThickness padding, int startPage, BarcodeService bs, Contracts.IDeclarationControl declarationControl) : base(pageSize, padding, startPage, bs, declarationControl) { }

        protected override Contracts.IPage InitNewPage(bool isNextPage, int pageNumber)
        {
            var result = base.InitNewPage(isNextPage, pageNumber);

            // The space before the suffix stays on first pages too, so the title measured there
            // ends with a trailing space.
            var header = new TextElement(string.Empty, $"3.4. Утилитарные цифровые права {(isNextPage ? "(продолжение)" : string.Empty)}", string.Empty, _drawingContext);
            header.FontSize = 12;
            header.FontWeight = BkFontWeight.Bold;
            // Centred as page width / 2 minus text width / 2, always at y 78, because no part
            // title sits above it.
            header.Location = new BkPoint(PageSize.Width / 2 - header.TextWidth / 2, 78);
            header.Width = header.TextWidth;
            result.Elements.Add(header);

            var tableWidth = PageSize.Width - Padding.Left - Padding.Right;

            TableElement table = new TableElement(tableWidth, _drawingContext);
            // Fixed at (87, 106) on every page. The five column widths add up to
            // 35+225+100+100+200 = 660, the same total as the shares table.
            table.Location = new BkPoint(87, 106);
            table.AddColumn(new TableColumn("№\nп/п", 35));
            table.AddColumn(new TableColumn("Уникальное условное\nобозначение", 225));
            table.AddColumn(new TableColumn("Дата\nприобретения", 100));
            table.AddColumn(new TableColumn("Объем\nинвестиций\n(руб.)", 100));
            table.AddColumn(new TableColumn("Сведения об операторе\nинвестиционной платформы", 200));

            table.AddCell(1, 0, "1", BkTextAlignment.Center, BkFontWeight.Normal, false, false);
            table.AddCell(1, 1, "2", BkTextAlignment.Center, BkFontWeight.Normal, false, false);
            table.AddCell(1, 2, "3", BkTextAlignment.Center, BkFontWeight.Normal, false, false);
            table.AddCell(1, 3, "4", BkTextAlignment.Center, BkFontWeight.Normal, false, false);
            table.AddCell(1, 4, "5", BkTextAlignment.Center, BkFontWeight.Normal, false, false);
            // Row height is capped by y 720. For example, Y 106 with a header Height of 150 gives
            // 720 - 256 = 464.
            table.MaxRowHeight = (720 - (table.Location.Y + table.Height));
            result.Elements.Add(table);

            // Matches the first cell in column 1 in Cells order, whatever its row; .Text is read
            // straight from the result, so such a cell must exist.
            var noteItem = new NoteElement(table.Cells.FirstOrDefault(x => x.Column == 1).Text, result, _drawingContext);
            noteItem.Index = 1;
            noteItem.Note = "Указывается уникальное условное обозначение, идентифицирующее утилитарное цифровое право";
            result.Notes.Add(noteItem);

            // The second note anchors to the title cell of the operator column, row 0, column 4.
            noteItem = new NoteElement(table.Cells.FirstOrDefault(x => x.Row == 0 && x.Column == 4).Text, result, _drawingContext);
            noteItem.Index = 2;
            noteItem.Note = "Указываются наименование оператора инвестиционной платформы, его идентификационный номер налогоплательщика и основной государственный регистрационный номер";
            result.Notes.Add(noteItem);

            return result;
        }

        protected override string GetXmlNode(object value)
        {
            var item = (ReportModel.UtilityDigitalRights)value;
            var rowIndex = PageData.UtilityDigitalRights.IndexOf(item) + 1;
            // The list index plus one is the XPath position; the first entry selects position()=1.
            // An entry not in the list gives position()=0, no node, and then .OuterXml is read on
            // null.
            return Xml.SelectSingleNode($"//Утилитарные_цифровые_права[position()={rowIndex}]").OuterXml;
        }

        /// <summary>
        /// Writes one bold row: index, rights name, purchase date, investment and operator text.
        /// </summary>
        protected override void CreateDataRow(object asset, int row, int index, TableElement table)
        {
            var entry = (ReportModel.UtilityDigitalRights)asset;
            table.AddCell(row, 0, index.ToString(), BkTextAlignment.Center, BkFontWeight.Bold, false, false);
            table.AddCell(row, 1, entry.RightsName, BkTextAlignment.Left, BkFontWeight.Bold, false, false);
            // Dates are written as two-digit day, two-digit month and four-digit year, after two
            // leading spaces. A null date or DateTime.MinValue prints a three-line placeholder
            // instead, with each line indented to match.
            table.AddCell(row, 2, "  " + (entry.PurchaseDate != null && entry.PurchaseDate != DateTime.MinValue ? ((DateTime)entry.PurchaseDate).ToString("dd.MM.yyyy") : "(Не указана\n  дата при-\n  обретения)"), BkTextAlignment.Left, BkFontWeight.Bold, false, false);
            // A null investment gives an empty cell; otherwise the value has two decimals and
            // space-grouped digits, left-aligned here, whereas the shares capital is
            // right-aligned.
            table.AddCell(row, 3, entry.InvestmentBulk.HasValue ? entry.InvestmentBulk.Value.ToString("### ### ### ##0.00") : "", BkTextAlignment.Left, BkFontWeight.Bold, false, false);
            table.AddCell(row, 4, entry.OperatorDescription, BkTextAlignment.Left, BkFontWeight.Bold, false, false);
        }

        protected override void CreatePage()
        {
            // Null DTO or null list yields no page; an empty list still produces a first page.
            if (PageData == null || PageData.UtilityDigitalRights == null)
                return;

            var p = InitNewPage(false, StartPage);
            AddContentToTable(PageData.UtilityDigitalRights, ref p, 0);

            if (!_pageBreak)
            {
                // The fragment is closed and the current page reported only when _pageBreak is
                // false after filling.
                _xml += $"</{Description}>";
                OnPageCreated(p, _xml);
            }
        }
    }
}
