/*
 * Builds the pages of section 3.3, a single table that mixes FinanceDigitalAssets and
 * OtherDigitalRights items; CreateDataRow reads both through their FinanceDigitalRights base.
 * CreatePage opens the first page and passes the whole FinanceDigitalRights list to the inherited
 * AddContentToTable. InitNewPage draws the two-line title, a five-column table and two footnotes
 * tied to header cells. GetXmlNode numbers each kind separately to find its own XML element. The
 * closing tag is appended and the page reported when _pageBreak is not set.
 */
using System;
using System.Linq;
using System.Xml;
using Fenvovia.Reporting.Contracts;
using Fenvovia.Reporting.DTO;
using Fenvovia.Reporting.PageModel;
using Fenvovia.Reporting.Primitives;
using Fenvovia.Reporting.ReportModel;

namespace Fenvovia.Reporting.Factory
{
    /// <summary>
    /// Раздел 3.3. Сведения о цифровых финансовых активах, цифровых правах,
    /// включающих одновременно цифровые финансовые активы и иные цифровые
    /// права
    /// </summary>
    [Serializable]
    public class FinanceDigitalRightsPartFactory : PageFactoryGeneric<FinanceDigitalRightsDto>
    {
        #region Конструктор
        public FinanceDigitalRightsPartFactory(BkSize pageSize, BkThickness padding, int startPage, BarcodeService bs, IDeclarationControl declarationControl)
            : base(pageSize, padding, startPage, bs, declarationControl)
        {
        }
        #endregion Конструктор

        #region Свойства


        /// <summary>
        /// Section 3.3 written without the dot; ActualPartNumber keeps the printed form.
        /// </summary>
        public override int PartNumber => 33;

        public override string ActualPartNumber => "3.3";

        public override string Description => "Цифровые_финансовые_активы_цифровые_права";

        protected override bool NeedPrintEmptyRow => true;
        #endregion Свойства
        #region Методы
        protected override IPage InitNewPage(bool isNextPage, int pageNumber)
        {
            IPage page = base.InitNewPage(isNextPage, pageNumber);

            TextElement textElement = new(string.Empty, $"3.3. Цифровые финансовые активы, цифровые права, включающие\nодновременно цифровые финансовые активы и иные цифровые права {(isNextPage ? "(продолжение)" : string.Empty)}", string.Empty, this._drawingContext);
            textElement.FontSize = 12.0;
            textElement.FontWeight = BkFontWeight.Bold;
            textElement.Location = new BkPoint(PageSize.Width / 2 - textElement.TextWidth / 2, 78);
            textElement.Width = textElement.TextWidth;
            page.Elements.Add(textElement);

            TableElement tableElement = new TableElement(PageSize.Width - Padding.Left - Padding.Right, this._drawingContext);
            // The table starts at y = 126, 20 lower than in sections 2 and 3.5, whose titles take
            // one line.
            tableElement.Location = new(87, 126);

            // Widths sum to 660 (35 + 225 + 100 + 100 + 200); row 1 holds the column numbers 1 to
            // 5.
            tableElement.AddColumn(new("№\nп/п", 35));
            tableElement.AddColumn(new("Наименование\nцифрового финансового актива\nили цифрового права", 225));
            tableElement.AddColumn(new("Дата\nприобретения", 100));
            tableElement.AddColumn(new("Общее\nколичество", 100));
            tableElement.AddColumn(new("Сведения об операторе\nинформационной системы,\nв которой осуществляется\nвыпуск цифровых\nфинансовых активов", 200));

            tableElement.AddCell(1, 0, "1");
            tableElement.AddCell(1, 1, "2");
            tableElement.AddCell(1, 2, "3");
            tableElement.AddCell(1, 3, "4");
            tableElement.AddCell(1, 4, "5");

            // Rows may reach down to y = 720: with the table at y = 126 and a header height H, the
            // limit is 594 - H.
            tableElement.MaxRowHeight = 720 - (tableElement.Location.Y + tableElement.Height);
            page.Elements.Add(tableElement);

            #region Notes
            // Footnote 1 is anchored to the text of the first cell, in Cells order, whose Column
            // is 1; if no cell matches, reading Text throws.
            NoteElement noteElement = new(tableElement.Cells.FirstOrDefault(x => (x.Column == 1)).Text, page, this._drawingContext);
            noteElement.Index = 1;
            noteElement.Note = "Указываются наименования цифрового финансового актива (если его нельзя определить, указываются вид и объем прав, удостоверяемых выпускаемым цифровым финансовым активом) и (или) цифрового права, включающего одновременно цифровые  финансовые активы и иные цифровые права (если его нельзя определить, указываются вид и объем прав, удостоверяемых цифровыми финансовыми активами и иными цифровыми правами с указанием  видов иных цифровых прав)";
            page.Notes.Add(noteElement);

            // Footnote 2 is found the same way in column 4, the operator column.
            NoteElement noteElement2 = new(tableElement.Cells.FirstOrDefault(x => (x.Column == 4)).Text, page, this._drawingContext);
            noteElement2.Index = 2;
            noteElement2.Note = "Указываются наименование оператора информационной системы, в которой осуществляется выпуск цифровых финансовых активов, страна его регистрации и его регистрационный номер в соответствии с применимым правом (в отношении российского юридического лица указываются идентификационный номер налогоплательщика и основной государственный регистрационный номер)";
            page.Notes.Add(noteElement2);
            #endregion
            return page;
        }

        protected override string GetXmlNode(object value)
        {
            if (value is FinanceDigitalAssets asset)
            {
                // Positions count within one kind only: in a list [asset A, right R, asset B], B
                // gets index 2 and maps to //Цифровые_финансовые_активы[position()=2].
                int index = PageData.FinanceDigitalRights.Where(s => s is FinanceDigitalAssets).ToList().IndexOf(asset) + 1;
                return Xml.SelectSingleNode($"//Цифровые_финансовые_активы[position()={index}]").OuterXml;
            }

            if (value is OtherDigitalRights dr)
            {
                // Other rights are counted the same way, but the +1 is applied inside the XPath: R
                // above gets 0 + 1 = 1. Items of neither kind return null.
                int index = PageData.FinanceDigitalRights.Where(s => s is OtherDigitalRights).ToList().IndexOf(dr);
                return Xml.SelectSingleNode($"//Цифровые_иные_права[position()={index + 1}]").OuterXml;
            }

            return null;
        }

        protected override void CreateDataRow(object asset, int row, int index, TableElement table)
        {
            FinanceDigitalRights rights = (FinanceDigitalRights)asset;
            table.AddCell(row, 0, index.ToString(), BkTextAlignment.Center, BkFontWeight.Bold);
            table.AddCell(row, 1, rights.RightsName, BkTextAlignment.Left, BkFontWeight.Bold);
            // A null date or DateTime.MinValue prints a placeholder split over four lines, with
            // the last word hyphenated.
            table.AddCell(row, 2, (rights.PurchaseDate != null && rights.PurchaseDate != DateTime.MinValue) ? ((DateTime)rights.PurchaseDate).ToString("dd.MM.yyyy") : "(Не указана\nдата\nприобре-\nтения)", BkTextAlignment.Center, BkFontWeight.Bold);
            // A null amount leaves the cell empty; otherwise FormatRU formats the decimal, aligned
            // right.
            table.AddCell(row, 3, rights.TotallyAmount.HasValue ? ((decimal)rights.TotallyAmount).FormatRU() : "", BkTextAlignment.Right, BkFontWeight.Bold);
            table.AddCell(row, 4, rights.OperatorDescription, BkTextAlignment.Left, BkFontWeight.Bold);
        }

        protected override void CreatePage()
        {
            // Nothing is built when the data or the list is null; an empty list still gets a first
            // page with the title and header.
            if (PageData == null || PageData.FinanceDigitalRights is null)
                return;

            IPage page = InitNewPage(false, StartPage);
            AddContentToTable(PageData.FinanceDigitalRights, ref page);

            if (!_pageBreak)
            {
                this._xml += $"</{Description}>";
                OnPageCreated(page, this._xml);
            }
        }
        #endregion Методы
    }
}
