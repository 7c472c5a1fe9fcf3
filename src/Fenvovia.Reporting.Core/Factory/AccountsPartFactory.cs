/*
 * Builds the report pages for the bank-accounts section. Each new page gets a centred title, a
 * six-column table with a header row and a column-number row, and three footnotes tied to header
 * cells; the base factory then fills the data rows from the account list. CreatePage starts a page
 * at StartPage and hands the accounts to AddContentToTable. Unless a page break is pending, it
 * then closes the accumulated XML with an element named after Description and raises
 * OnPageCreated. CreateDataRow and GetXmlNode are overrides that the base class calls for each
 * account, and both cast their argument to Account.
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
    [Serializable]
    public class AccountsPartFactory : PageFactoryGeneric<AccountsDto>
    {
        public override int PartNumber
        {
            get
            {
                return 5;
            }
        }

        /// <summary>
        /// This text is also used as the name of the closing XML element written in CreatePage, so
        /// changing it changes that element's name.
        /// </summary>
        public override string Description
        {
            get
            {
                return "Счета";
            }
        }

        /// <summary>
        /// The page title built in InitNewPage hard-codes section 4, the same value this property
        /// returns.
        /// </summary>
        public override string ActualPartNumber => "4";

        protected override bool NeedPrintEmptyRow => true;

        public AccountsPartFactory(BkSize pageSize, BkThickness padding, int startPage, BarcodeService bs, IDeclarationControl declarationControl)
            : base(pageSize, padding, startPage, bs, declarationControl)
        {
        }

        protected override IPage InitNewPage(bool isNextPage, int pageNumber)
        {
            // The base page is built first; the title, table and footnotes below are added on top
            // of it.
            IPage page = base.InitNewPage(isNextPage, pageNumber);
            TextElement textElement = new TextElement(string.Empty, string.Format("Раздел 4. Сведения о счетах в банках и иных кредитных организациях{0}", isNextPage ? " (продолжение)" : string.Empty), string.Empty, _drawingContext);
            textElement.FontSize = 12.0;
            textElement.FontWeight = BkFontWeight.Bold;
            // Centres the title horizontally: on a page 800 wide with a title 300 wide, X is 400 -
            // 150 = 250, and Y is fixed at 78. Width is then set to the measured text width, so
            // the element box matches the text.
            textElement.Location = new BkPoint(PageSize.Width / 2.0 - textElement.TextWidth / 2.0, 78.0);
            textElement.Width = textElement.TextWidth;
            page.Elements.Add(textElement);
            // The table spans the page width minus the left and right padding, while its six
            // columns add up to 660. Each AddColumn call also creates that column's header cell in
            // row 0.
            TableElement tableElement = new TableElement(PageSize.Width - Padding.Left - Padding.Right, _drawingContext);
            tableElement.Location = new BkPoint(87.0, 106.0);
            tableElement.AddColumn(new TableColumn("№\nп/п", 35));
            tableElement.AddColumn(new TableColumn("Наименование и адрес\nбанка или иной кредитной\nорганизации", 186));
            tableElement.AddColumn(new TableColumn("Вид и валюта\nсчета", 100));
            tableElement.AddColumn(new TableColumn("Дата открытия\nсчета", 110));
            tableElement.AddColumn(new TableColumn("Остаток на\nсчете (руб.)", 110));
            tableElement.AddColumn(new TableColumn("Сумма\nпоступивших на\nсчет денежных\nсредств (руб.)", 119));
            // Row 1 numbers the columns 1 to 6 directly under the header row.
            tableElement.AddCell(1, 0, "1", BkTextAlignment.Center, BkFontWeight.Normal, rowSpan: false);
            tableElement.AddCell(1, 1, "2", BkTextAlignment.Center, BkFontWeight.Normal, rowSpan: false);
            tableElement.AddCell(1, 2, "3", BkTextAlignment.Center, BkFontWeight.Normal, rowSpan: false);
            tableElement.AddCell(1, 3, "4", BkTextAlignment.Center, BkFontWeight.Normal, rowSpan: false);
            tableElement.AddCell(1, 4, "5", BkTextAlignment.Center, BkFontWeight.Normal, rowSpan: false);
            tableElement.AddCell(1, 5, "6", BkTextAlignment.Center, BkFontWeight.Normal, rowSpan: false);
            // Recomputed after the numbering row exists, because AddColumn last set this value
            // before row 1 was added. Rows may use the space down to 720, less the table's current
            // bottom edge.
            tableElement.MaxRowHeight = 720.0 - (tableElement.Location.Y + tableElement.Height);
            page.Elements.Add(tableElement);
            // Footnotes are anchored to the header cells of columns 2, 4 and 5, which AddColumn
            // created in row 0, so each lookup finds a cell. Index sets the footnote number 1, 2
            // or 3.
            NoteElement item = new NoteElement(tableElement.Cells.FirstOrDefault(x => x.Row == 0 && x.Column == 2).Text, page, _drawingContext)
            {
                Index = 1,
                Note = "Указываются вид счета (депозитный, текущий, расчетный и другие) и валюта счета"
            };
            page.Notes.Add(item);
            item = new NoteElement(tableElement.Cells.FirstOrDefault(x => x.Row == 0 && x.Column == 4).Text, page, _drawingContext)
            {
                Index = 2,
                Note = "Остаток на счете указывается по состоянию на отчетную дату. Для счетов в иностранной валюте остаток указывается в рублях по курсу Банка России на отчетную дату"
            };
            page.Notes.Add(item);
            item = new NoteElement(tableElement.Cells.FirstOrDefault(x => x.Row == 0 && x.Column == 5).Text, page, _drawingContext)
            {
                Index = 3,
                Note = "Указываются суммы денежных средств, поступивших на счета за отчетный период, в случае если общая сумма таких денежных средств превышает общий доход лица, его супруги (супруга) и несовершеннолетних детей за отчетный период и предшествующие два года."
            };
            item.Note += " Для счетов в иностранной валюте суммы указываются в рублях по курсу Банка России на отчетную дату";
            page.Notes.Add(item);
            return page;
        }

        protected override string GetXmlNode(object value)
        {
            Account account = (Account)value;
            // IndexOf is zero-based and XPath positions are one-based, so the third account gives
            // position 3. An account that is not in the list gives position 0; no node matches,
            // and reading OuterXml throws NullReferenceException. Equal accounts all map to the
            // first match.
            int index = PageData.Accounts.IndexOf(account) + 1;
            // position() counts among siblings, so the nth account maps to the nth Счет node only
            // when all such nodes share one parent.
            return Xml.SelectSingleNode(string.Format("//Счет[position()={0}]", index)).OuterXml;
        }

        protected override void CreateDataRow(object asset, int row, int index, TableElement table)
        {
            Account account = (Account)asset;
            // Every data cell is bold. index is the running number shown in the first column.
            table.AddCell(row, 0, index.ToString(), BkTextAlignment.Center, BkFontWeight.Bold, rowSpan: false);
            table.AddCell(row, 1, account.LendingAgencyNameAndAddress, BkTextAlignment.Left, BkFontWeight.Bold, rowSpan: false);
            table.AddCell(row, 2, account.TypeAndCurrency, BkTextAlignment.Left, BkFontWeight.Bold, rowSpan: false);
            // A missing opening date prints a placeholder message instead of leaving the cell
            // empty.
            table.AddCell(row, 3, account.OpeningDate.HasValue ? account.OpeningDate.Value.ToString("dd.MM.yyyy 'г.'") : "(Не указана дата открытия счета)", BkTextAlignment.Center, BkFontWeight.Bold, rowSpan: false);
            table.AddCell(row, 4, account.Balance.ToString("### ### ### ##0.00"), BkTextAlignment.Right, BkFontWeight.Bold, rowSpan: false);
            // A null incoming-funds value leaves the cell empty.
            table.AddCell(row, 5, account.CashDeposit ?? string.Empty, BkTextAlignment.Left, BkFontWeight.Bold, rowSpan: false);
        }

        protected override void CreatePage()
        {
            // With no data or no account list, nothing is produced and OnPageCreated is not
            // raised.
            if (PageData != null && PageData.Accounts != null)
            {
                IPage page = InitNewPage(false, StartPage);
                // page is passed by ref, so the object handed to OnPageCreated is whatever
                // AddContentToTable leaves in it.
                AddContentToTable(PageData.Accounts, ref page);
                // _pageBreak is set outside this method; when it is set, the closing tag and the
                // event are skipped here.
                if (!_pageBreak)
                {
                    _xml += string.Format("</{0}>", Description);
                    OnPageCreated(page, _xml);
                }
            }
        }
    }
}
