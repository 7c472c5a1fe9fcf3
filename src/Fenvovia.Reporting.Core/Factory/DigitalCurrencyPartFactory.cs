/*
 * Builds the pages of section 3.5, a table of digital currencies. CreatePage opens the first page
 * with InitNewPage, which draws the centred title and a four-column table. It then passes the
 * whole DigitalCurrency list to the inherited AddContentToTable, which takes the page by ref, and
 * CreateDataRow fills each row. GetXmlNode finds an item's XML element by its position in the
 * list. If _pageBreak is not set at the end, the section's closing tag is appended to _xml and the
 * page goes to OnPageCreated.
 */
using System;
using System.Xml;
using Fenvovia.Reporting.Contracts;
using Fenvovia.Reporting.DTO;
using Fenvovia.Reporting.PageModel;
using Fenvovia.Reporting.Primitives;
using Fenvovia.Reporting.ReportModel;

namespace Fenvovia.Reporting.Factory
{
    /// <summary>
    /// Раздел 3.5. Сведения о цифровой валюте
    /// </summary>
    [Serializable]
    public class DigitalCurrencyPartFactory : PageFactoryGeneric<DigitalCurrencyDto>
    {
        /// <summary>
        /// The section number without the dot (3.5 becomes 35); ActualPartNumber keeps the printed
        /// form.
        /// </summary>
        public override int PartNumber => 35;

        public override string ActualPartNumber => "3.5";

        public override string Description => "Цифровая_валюта";

        protected override bool NeedPrintEmptyRow => true;

        public DigitalCurrencyPartFactory(BkSize pageSize, BkThickness padding, int startPage, BarcodeService bs, IDeclarationControl declarationControl)
            : base(pageSize, padding, startPage, bs, declarationControl)
        {
        }

        protected override IPage InitNewPage(bool isNextPage, int pageNumber)
        {
            IPage page = base.InitNewPage(isNextPage, pageNumber);

            TextElement textElement = new(string.Empty, $"3.5. Цифровая валюта {(isNextPage ? "(продолжение)" : string.Empty)}", string.Empty, this._drawingContext);
            textElement.FontSize = 12.0;
            textElement.FontWeight = BkFontWeight.Bold;
            // Centres the title: with a page width of 600 and a text width of 200 the title starts
            // at x = 200; y is fixed at 78.
            textElement.Location = new BkPoint(PageSize.Width / 2 - textElement.TextWidth / 2, 78);
            textElement.Width = textElement.TextWidth;
            page.Elements.Add(textElement);

            TableElement tableElement = new TableElement(PageSize.Width - Padding.Left - Padding.Right, this._drawingContext);
            tableElement.Location = new(87, 106);

            // Column widths sum to 660 (35 + 325 + 150 + 150); row 1 under the header holds the
            // column numbers 1 to 4.
            tableElement.AddColumn(new("№\nп/п", 35));
            tableElement.AddColumn(new("Наименование\nцифровой валюты", 325));
            tableElement.AddColumn(new("Дата приобретения", 150));
            tableElement.AddColumn(new("Общее количество", 150));

            tableElement.AddCell(1, 0, "1");
            tableElement.AddCell(1, 1, "2");
            tableElement.AddCell(1, 2, "3");
            tableElement.AddCell(1, 3, "4");

            // Rows may reach down to y = 720: with the table at y = 106 and a header height H, the
            // limit is 614 - H.
            tableElement.MaxRowHeight = 720 - (tableElement.Location.Y + tableElement.Height);
            page.Elements.Add(tableElement);

            return page;
        }

        protected override string GetXmlNode(object value)
        {
            DigitalCurrency currency = (DigitalCurrency)value;
            // IndexOf is 0-based and XPath position() is 1-based, hence the +1; an item not in the
            // list gives position()=0, which selects no node.
            int index = PageData.DigitalCurrency.IndexOf(currency) + 1;
            return Xml.SelectSingleNode($"//Цифровая_валюта[position()={index}]").OuterXml;
        }

        protected override void CreateDataRow(object asset, int row, int index, TableElement table)
        {
            DigitalCurrency currency = (DigitalCurrency)asset;
            table.AddCell(row, 0, index.ToString(), BkTextAlignment.Center, BkFontWeight.Bold);
            table.AddCell(row, 1, currency.CurrencyName, BkTextAlignment.Left, BkFontWeight.Bold);
            // Dates not later than DateTime.MinValue, and null if the property is nullable, fail
            // the comparison and print the placeholder text.
            table.AddCell(row, 2, (currency.PurchaseDate > DateTime.MinValue) ? ((DateTime)currency.PurchaseDate).ToString("dd.MM.yyyy") : "(Не указана дата приобретения)", BkTextAlignment.Center, BkFontWeight.Bold);
            table.AddCell(row, 3, currency.TotallyAmount.HasValue ? ((decimal)currency.TotallyAmount).ToString() : "", BkTextAlignment.Left, BkFontWeight.Bold);
        }

        protected override void CreatePage()
        {
            if (PageData == null)
                return;
            if (PageData.DigitalCurrency == null)
                return;

            IPage page = InitNewPage(false, StartPage);
            AddContentToTable(PageData.DigitalCurrency, ref page);

            if (!_pageBreak)
            {
                _xml += $"</{Description}>";
                OnPageCreated(page, _xml);
            }
        }
    }
}
