/*
 * Lays out subsection 5.2, other securities: a six-column table with two footnotes, followed by a
 * label and value for the section 5 total cost. CreatePage fills the table, then checks whether
 * the total block fits below it. If it does not fit, the last row is removed, the page is
 * reported, and a continuation page is opened with its data area reduced by the total block's
 * height. The last security is then added again on that page, so the total always follows at least
 * one row. The label and value elements are built once in the constructor and only repositioned by
 * AddTotal.
 */
using Fenvovia.Reporting.Contracts;
using Fenvovia.Reporting.DTO;
using Fenvovia.Reporting.PageModel;
using Fenvovia.Reporting.Primitives;
using Fenvovia.Reporting.ReportModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Fenvovia.Reporting.Factory
{
    [Serializable]
    public class NegotiablePaperPartFactory : PageFactoryGeneric<NegotiablePaperDto>
    {
        #region fields
        /// <summary>
        /// Rebuilt by each InitNewPage call.
        /// </summary>
        private TextElement _subHeader;
        /// <summary>
        /// Created once; its Height feeds the space checks in CreatePage.
        /// </summary>
        private readonly TextElement _total;
        private readonly TextElement _totalValue;
        /// <summary>
        /// Set when the last security is re-added on a continuation page; from then on,
        /// CreateDataRow numbers rows with the list count instead of the running index.
        /// </summary>
        private bool _lastRow { get; set; }
        #endregion

        public override int PartNumber
        {
            get { return 7; }
        }
        public override string ActualPartNumber
        {
            get { return "5.2"; }
        }
        public override string Description
        {
            get { return "ИныеЦенныеБумаги"; }
        }

        protected override bool NeedPrintEmptyRow
        {
            get
            {
                return true;
            }
        }

        public NegotiablePaperPartFactory(BkSize pageSize, BkThickness padding, int startPage, BarcodeService bs, IDeclarationControl declarationControl) :
            base(pageSize, padding, startPage, bs, declarationControl)
        {
            // The label is 425 wide; the value starts as "0,00" and is replaced by AddTotal.
            _total = new TextElement(string.Empty, "Итого по разделу 5 \"Сведения о ценных бумагах\" суммарная декларированная стоимость ценных бумаг, включая доли участия в коммерческих организациях (руб.),", string.Empty, _drawingContext);
            _total.Width = 425;

            _totalValue = new TextElement(string.Empty, "0,00", string.Empty, _drawingContext);
            _totalValue.NeedSeparator = true;
            _totalValue.Width = 280;
        }

        protected override IPage InitNewPage(bool isNextPage, int pageNumber)
        {
            var page = base.InitNewPage(isNextPage, pageNumber);

            _subHeader = new TextElement(string.Empty, string.Format("5.2. Иные ценные бумаги{0}", isNextPage ? " (продолжение)" : string.Empty), string.Empty, _drawingContext);
            _subHeader.FontSize = 12;
            _subHeader.FontWeight = BkFontWeight.Bold;
            _subHeader.Location = new BkPoint(PageSize.Width / 2 - _subHeader.TextWidth / 2, 78);
            _subHeader.Width = _subHeader.TextWidth;
            page.Elements.Add(_subHeader);

            // The six column widths add up to 35 + 138 + 140 + 134 + 73 + 140 = 660.
            var table = new TableElement(PageSize.Width - Padding.Left - Padding.Right, _drawingContext);
            table.Location = new BkPoint(87, 106);
            table.AddColumn(new TableColumn("№\nп/п", 35));
            table.AddColumn(new TableColumn("Вид ценной\nбумаги", 138));
            table.AddColumn(new TableColumn("Лицо, выпустившее\nценную бумагу", 140));
            table.AddColumn(new TableColumn("Номинальная\nвеличина\nобязательства (руб.)", 134));
            table.AddColumn(new TableColumn("Общее\nколичество", 73));
            table.AddColumn(new TableColumn("Общая стоимость\n(руб.)", 140));
            table.AddCell(1, 0, "1", BkTextAlignment.Center, BkFontWeight.Normal, false, false);
            table.AddCell(1, 1, "2", BkTextAlignment.Center, BkFontWeight.Normal, false, false);
            table.AddCell(1, 2, "3", BkTextAlignment.Center, BkFontWeight.Normal, false, false);
            table.AddCell(1, 3, "4", BkTextAlignment.Center, BkFontWeight.Normal, false, false);
            table.AddCell(1, 4, "5", BkTextAlignment.Center, BkFontWeight.Normal, false, false);
            table.AddCell(1, 5, "6", BkTextAlignment.Center, BkFontWeight.Normal, false, false);
            // No extra margin here: Y 106 and header height 60 give 720 - 166 = 554.
            table.MaxRowHeight = 720 - (table.Location.Y + table.Height);
            page.Elements.Add(table);

            // Footnotes 1 and 2 are anchored to the header texts of column 1 (type) and column 5
            // (total cost).
            var note = new NoteElement(table.Cells.FirstOrDefault(x => x.Row == 0 && x.Column == 1).Text, page, _drawingContext);
            note.Index = 1;
            note.Note = "Указываются все ценные бумаги по видам (облигации, векселя и другие), за исключением акций, указанных в подразделе 5.1 \"Акции и иное участие в коммерческих организациях и фондах\"";
            page.Notes.Add(note);
            note = new NoteElement(table.Cells.FirstOrDefault(x => x.Row == 0 && x.Column == 5).Text, page, _drawingContext);
            note.Index = 2;
            note.Note = "Указывается общая стоимость ценных бумаг данного вида исходя из стоимости их приобретения (если ее нельзя определить - исходя из рыночной стоимости или номинальной стоимости). Для обязательств, выраженных в иностранной валюте, стоимость указывается в рублях по курсу Банка России на отчетную дату";
            page.Notes.Add(note);

            return page;
        }

        protected override string GetXmlNode(object value)
        {
            var paper = (NegotiablePaper)value;

            // One-based position for XPath position().
            int idx = PageData.NegotiablePaper.IndexOf(paper) + 1;

            var result = Xml.SelectSingleNode(string.Format("//ЦеннаяБумага[position()={0}]", idx));

            return result.OuterXml;
        }

        protected override void CreatePage()
        {
            if (PageData != null && PageData.NegotiablePaper != null)
            {
                var page = InitNewPage(false, StartPage);

                AddContentToTable(PageData.NegotiablePaper, ref page);

                // The first TableElement on the page is the table created in InitNewPage.
                var table = page.Elements.OfType<TableElement>().ToList()[0];

                // Needs the table bottom plus both total heights plus 15 (10 above the label, 5
                // between label and value). With Y 106, table height 500, label 40 and value 20,
                // the sum is 681, so a bottom bound of 680 forces the break.
                if (table.Location.Y + table.Height + _total.Height + _totalValue.Height + 15 >= page.BottomBoundOfData)
                {
                    table = page.Elements.OfType<TableElement>().ToList()[0];
                    // Drops the last row so it can be reprinted with the total on the next page,
                    // then reports this page.
                    table.RemoveRow(table.RowCount);
                    PreparePageData();
                    _pageBreak = true;
                    this.OnPageCreated(page, _xml);
                }

                // True here either from the check above or as left by AddContentToTable.
                if (_pageBreak)
                {
                    _pageBreak = false;
                    _lastRow = true;
                    page = InitNewPage(true, ++_currentPageNumber);
                    // Both the page's data bound and the table's row height limit are reduced by
                    // the total block plus 15, so the re-added row leaves room for it.
                    page.BottomBoundOfData = page.BottomBoundOfData - _total.Height - _totalValue.Height - 15;
                    table = page.Elements.OfType<TableElement>().ToList()[0];
                    table.MaxRowHeight = table.MaxRowHeight - _total.Height - _totalValue.Height - 15;
                    var list = new List<NegotiablePaper>();
                    // Only the final security is carried over, as a one-item list.
                    list.Add(PageData.NegotiablePaper[PageData.NegotiablePaper.Count - 1]);
                    AddContentToTable(list, ref page);
                }

                table = page.Elements.OfType<TableElement>().ToList()[0];

                // Runs after all rows exist, because the total's position depends on the final
                // table height.
                AddTotal(page, table);

                _xml += string.Format("</{0}>", Description);

                this.OnPageCreated(page, _xml);
            }
        }

        /// <summary>
        /// The label is placed 10 below the table and the value 5 below the label, both at the left
        /// padding; the value is bold only when TotalCost is above zero.
        /// </summary>
        private void AddTotal(IPage page, TableElement table)
        {
            _total.Location = new BkPoint(page.Padding.Left, table.Location.Y + table.Height + 10);
            page.Elements.Add(_total);
            _totalValue.Text = PageData.TotalCost.FormatRU();
            if (PageData.TotalCost > 0)
                _totalValue.FontWeight = BkFontWeight.Bold;
            _totalValue.Location = new BkPoint(page.Padding.Left, _total.Location.Y + _total.Height + 5);
            page.Elements.Add(_totalValue);
        }

        protected override void CreateDataRow(object asset, int row, int index, TableElement table)
        {
            var paper = (NegotiablePaper)asset;

            // On a carried-over row, the number is the list count, so it matches the last item's
            // position.
            table.AddCell(row, 0, !_lastRow ? index.ToString() : PageData.NegotiablePaper.Count.ToString(), BkTextAlignment.Center, BkFontWeight.Bold);
            table.AddCell(row, 1, paper.Type, BkTextAlignment.Left, BkFontWeight.Bold);
            table.AddCell(row, 2, paper.Issuer, BkTextAlignment.Left, BkFontWeight.Bold);
            // Missing nominal value, amount or cost prints as an empty cell.
            table.AddCell(row, 3, paper.NominalValue != null ? paper.NominalValue.Value.FormatRU() : string.Empty, BkTextAlignment.Right, BkFontWeight.Bold);
            table.AddCell(row, 4, paper.TotalAmount != null ? paper.TotalAmount.Value.FormatRU() : string.Empty, BkTextAlignment.Right, BkFontWeight.Bold);
            table.AddCell(row, 5, paper.TotalCost != null ? paper.TotalCost.Value.FormatRU() : string.Empty, BkTextAlignment.Right, BkFontWeight.Bold);
        }
    }
}
