/*
 * Builds the printed pages for shares and other holdings in commercial organisations from a
 * ShareInBusinessDto. CreatePage opens the first page through InitNewPage, which places the
 * headings, a six-column table with a numbering row, and four footnotes. It then hands the list
 * and the page, passed by reference, to the inherited AddContentToTable; the overrides
 * CreateDataRow and GetXmlNode supply each entry's cells and source XML. After filling, the
 * inherited fields _pageBreak and _xml decide whether this factory closes the XML fragment and
 * reports the last page itself.
 */
namespace Fenvovia.Reporting.Factory
{
    using Fenvovia.Reporting.Contracts;
    using Fenvovia.Reporting.DTO;
    using Fenvovia.Reporting.PageModel;
    using Fenvovia.Reporting.Primitives;
    using System;
    using System.Linq;

    [Serializable]
    public class ShareInBusinessPartFactory : PageFactoryGeneric<ShareInBusinessDto>
    {
        public override int PartNumber => 6;
        /// <summary>
        /// Also used as the name of the closing XML tag in CreatePage, so it must stay a valid XML
        /// element name.
        /// </summary>
        public override string Description => "ЦенныеБумаги";
        public override string ActualPartNumber => "5.1";

        protected override bool NeedPrintEmptyRow => true;

        public ShareInBusinessPartFactory(BkSize pageSize, BkThickness padding, int startPage, BarcodeService bs, IDeclarationControl declarationControl) : base(pageSize, padding, startPage, bs, declarationControl) { }

        /// <summary>
        /// When isNextPage is false this is the first page of the part: it gets the part title,
        /// both headings and a lower table. Continuation pages get only the subsection title, with
        /// a continuation suffix, and a higher table.
        /// </summary>
        protected override IPage InitNewPage(bool isNextPage, int pageNumber)
        {
            var result = base.InitNewPage(isNextPage, pageNumber);

            // Stays null on continuation pages. The ternary below reads it only in its first-page
            // branch, so the two isNextPage checks must change together.
            TextElement partHeader = null;
            if (!isNextPage)
            {
                partHeader = new TextElement(string.Empty, "Раздел 5. Сведения о ценных бумагах", string.Empty, _drawingContext);
                partHeader.FontSize = 12;
                partHeader.FontWeight = BkFontWeight.Bold;
                // Centres the title across the page. With a page 800 wide and text 300 wide, x =
                // 400 - 150 = 250; the top is always at y 78.
                partHeader.Location = new BkPoint(PageSize.Width / 2 - partHeader.TextWidth / 2, 78);
                partHeader.Width = partHeader.TextWidth;
                result.Elements.Add(partHeader);
            }
            var header = new TextElement(string.Empty, $"5.1. Акции и иное участие в коммерческих организациях и фондах{(isNextPage ? " (продолжение)" : string.Empty)}", string.Empty, _drawingContext);
            header.FontSize = 12;
            header.FontWeight = BkFontWeight.Bold;
            // On the first page the subsection title sits one part-title height below y 78; on
            // continuations it takes y 78 itself.
            header.Location = new BkPoint(PageSize.Width / 2 - header.TextWidth / 2, !isNextPage ? partHeader.TextHeight + 78 : 78);
            header.Width = header.TextWidth;
            result.Elements.Add(header);

            // The table spans the page minus the left and right padding. The six column widths
            // below add up to 35+128+150+140+72+135 = 660.
            var tableWidth = PageSize.Width - Padding.Left - Padding.Right;

            TableElement table = new TableElement(tableWidth, _drawingContext);
            // x is 87 on every page; y is 124 on the first page, below both headings, and 106 on
            // continuations.
            table.Location = new BkPoint(87, !isNextPage ? 124 : 106);
            table.AddColumn(new TableColumn("№\nп/п", 35));
            table.AddColumn(new TableColumn("Наименование и\nорганизационно-\nправовая форма\nорганизации", 128));
            table.AddColumn(new TableColumn("Местонахождение\nорганизации (адрес)", 150));
            table.AddColumn(new TableColumn("Уставный\nкапитал (руб.)", 140));
            table.AddColumn(new TableColumn("Доля\nучастия", 72));
            table.AddColumn(new TableColumn("Основание участия", 135));

            // Row 1 numbers the columns 1 to 6 in normal weight, while data cells are written in
            // bold.
            table.AddCell(1, 0, "1", BkTextAlignment.Center, BkFontWeight.Normal, false, false);
            table.AddCell(1, 1, "2", BkTextAlignment.Center, BkFontWeight.Normal, false, false);
            table.AddCell(1, 2, "3", BkTextAlignment.Center, BkFontWeight.Normal, false, false);
            table.AddCell(1, 3, "4", BkTextAlignment.Center, BkFontWeight.Normal, false, false);
            table.AddCell(1, 4, "5", BkTextAlignment.Center, BkFontWeight.Normal, false, false);
            table.AddCell(1, 5, "6", BkTextAlignment.Center, BkFontWeight.Normal, false, false);
            // Caps row height at the space left between the table's current bottom and y 720. For
            // example, Y 124 with a Height of 150 gives 720 - 274 = 446.
            table.MaxRowHeight = (720 - (table.Location.Y + table.Height));
            result.Elements.Add(table);

            // Each footnote is anchored to the text of a row-0 cell. The lookup relies on that
            // cell existing, since .Text is read straight from the FirstOrDefault result. Index
            // numbers the four notes 1 to 4 in column order.
            var noteItem = new NoteElement(table.Cells.FirstOrDefault(x => x.Row == 0 && x.Column == 1).Text, result, _drawingContext);
            noteItem.Index = 1;
            noteItem.Note = "Указываются полное или сокращенное официальное наименование организации и ее организационно-правовая форма (акционерное общество, общество с ограниченной ответственностью, товарищество, производственный кооператив, фонд и другие)";
            result.Notes.Add(noteItem);

            noteItem = new NoteElement(table.Cells.FirstOrDefault(x => x.Row == 0 && x.Column == 3).Text, result, _drawingContext);
            noteItem.Index = 2;
            noteItem.Note = "Уставный капитал указывается согласно учредительным документам организации по состоянию на отчетную дату. Для уставных капиталов, выраженных в иностранной валюте, уставный капитал указывается в рублях по курсу Банка России на отчетную дату";
            result.Notes.Add(noteItem);

            noteItem = new NoteElement(table.Cells.FirstOrDefault(x => x.Row == 0 && x.Column == 4).Text, result, _drawingContext);
            noteItem.Index = 3;
            noteItem.Note = "Доля участия выражается в процентах от уставного капитала. Для акционерных обществ указываются также номинальная стоимость и количество акций";
            result.Notes.Add(noteItem);
            noteItem = new NoteElement(table.Cells.FirstOrDefault(x => x.Row == 0 && x.Column == 5).Text, result, _drawingContext);
            noteItem.Index = 4;
            noteItem.Note = "Указываются основание приобретения доли участия (учредительный договор, приватизация, покупка, мена, дарение, наследование и другие), а также реквизиты (дата, номер) соответствующего договора или акта";
            result.Notes.Add(noteItem);

            return result;
        }

        /// <summary>
        /// Turns an entry into its 1-based place in the DTO list and picks the element at that
        /// place from Xml. The third entry has IndexOf 2, so the query uses position()=3. IndexOf
        /// returns the first equal entry, so entries that compare equal map to the same node.
        /// </summary>
        protected override string GetXmlNode(object value)
        {
            var item = (ReportModel.ShareInBusiness)value;
            var rowIndex = PageData.ShareInBusiness.IndexOf(item) + 1;
            // In //name[position()=n], position counts among siblings under one parent, so the
            // mapping holds when all these elements share a parent. An entry missing from the list
            // gives position()=0, which matches nothing, and .OuterXml is then read on a null
            // result.
            return Xml.SelectSingleNode($"//УчастиеВКоммерческихОрганизацияхИФондах[position()={rowIndex}]").OuterXml;
        }

        /// <summary>
        /// Writes one table row: the running index, then name, address, capital, share and grounds,
        /// all bold. Text fields are passed through as they are.
        /// </summary>
        protected override void CreateDataRow(object asset, int row, int index, TableElement table)
        {
            var entry = (ReportModel.ShareInBusiness)asset;
            table.AddCell(row, 0, index.ToString(), BkTextAlignment.Center, BkFontWeight.Bold, false, false);
            table.AddCell(row, 1, entry.OrganizationName, BkTextAlignment.Left, BkFontWeight.Bold, false, false);
            table.AddCell(row, 2, entry.OrganizationAddress, BkTextAlignment.Left, BkFontWeight.Bold, false, false);
            // A null capital leaves the cell empty. Otherwise the value is rounded to two decimals
            // with the integer digits grouped by spaces; for example, 1234567.5 gives groups 1 234
            // 567 with 50 after the current culture's decimal separator.
            table.AddCell(row, 3, entry.OrganizationCapital == null ? string.Empty : entry.OrganizationCapital.Value.ToString("### ### ### ##0.00"), BkTextAlignment.Right, BkFontWeight.Bold, false, false);
            table.AddCell(row, 4, entry.MarketShare, BkTextAlignment.Left, BkFontWeight.Bold, false, false);
            table.AddCell(row, 5, entry.Grounds, BkTextAlignment.Left, BkFontWeight.Bold, false, false);
        }

        protected override void CreatePage()
        {
            // No page is produced when the DTO or its list is null. An empty list still creates a
            // first page.
            if (PageData == null || PageData.ShareInBusiness == null)
                return;

            var p = InitNewPage(false, StartPage);
            // p is passed by ref, so after filling it may refer to a later page than the one
            // created here; rows start from index 0.
            AddContentToTable(PageData.ShareInBusiness, ref p, 0);

            if (!_pageBreak)
            {
                // Only when _pageBreak is false is the accumulated fragment closed with a tag
                // named after Description (here </ЦенныеБумаги>) and the current page reported.
                _xml += $"</{Description}>";
                OnPageCreated(p, _xml);
            }
        }
    }
}
