/*
 * Builds the pages of section 2, the expenses table, grouped by kind of purchased asset.
 * CreatePage opens the first page and then works through six asset kinds in a fixed order. For
 * each kind it sets the shared _type field and hands the matching Expenses items to the inherited
 * AddContentToTable. CreateSubHeaderRow and the filter lambdas both read _type, so each group's
 * number and caption follow whatever _type holds at that moment. InitNewPage resets _xml to the
 * opening tag and adds the title, a five-column table and two footnotes; CreatePage closes the tag
 * and reports the page when _pageBreak is not set.
 */
using System;
using System.Globalization;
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
    /// Раздел 2. Сведения о расходах
    /// </summary>
    [Serializable]
    public class ExpensesPartFactory : PageFactoryGeneric<ExpensesDto>
    {
        public override int PartNumber => 2;

        public override string Description => "Расходы";

        /// <summary>
        /// Asset kind of the group being laid out. CreatePage writes it before each group, and
        /// CreateSubHeaderRow and the filter lambdas read it.
        /// </summary>
        private PurchasingAssetTypes _type;

        public override string ActualPartNumber => "2";

        public ExpensesPartFactory(BkSize pageSize, BkThickness padding, int startPage, BarcodeService bs, IDeclarationControl declarationControl)
            : base(pageSize, padding, startPage, bs, declarationControl)
        {
        }

        #region Методы
        protected override string GetPrintableDescription<U>(U value)
        {
            base.GetPrintableDescription(value);
            // Works on the numeric value, so an enum maps by its underlying int; 5 and anything
            // outside 0 to 4, negatives included, fall to the last caption.
            int index = Convert.ToInt32(value, CultureInfo.CurrentCulture.NumberFormat);
            switch (index)
            {
                case 0:
                    return "Земельные участки";
                case 1:
                    return "Иное недвижимое имущество";
                case 2:
                    return "Транспортные средства";
                case 3:
                    return "Ценные бумаги";
                case 4:
                    return "Цифровые финансовые активы";
                case 5:
                default:
                    return "Цифровая валюта";
            }
        }

        protected override void CreateSubHeaderRow(object content, TableElement table)
        {
            // The sub-header goes one row below the highest row already in the table. Max throws
            // on an empty Cells collection, so the table must already hold cells, such as the
            // header rows.
            int maxRow = table.Cells.Max(x => x.Row);
            // The group number is the enum's int value plus one: a type with value 2 is numbered 3
            // and gets the caption "Транспортные средства:" in the next cell.
            table.AddCell(maxRow + 1, 0, ((int)this._type + 1).ToString(), BkTextAlignment.Center, BkFontWeight.Bold);
            table.AddCell(maxRow + 1, 1, $"{this.GetPrintableDescription(this._type)}:", BkTextAlignment.Left, BkFontWeight.Normal);
            table.AddCell(maxRow + 1, 2, string.Empty, BkTextAlignment.Center, BkFontWeight.Normal);
            table.AddCell(maxRow + 1, 3, string.Empty, BkTextAlignment.Center, BkFontWeight.Normal);
            table.AddCell(maxRow + 1, 4, string.Empty, BkTextAlignment.Center, BkFontWeight.Normal);
        }

        protected override void CreateDataRow(object asset, int row, int index, TableElement table, double fontSize)
        {
            Purchasing purchase = (Purchasing)asset;

            // The number column stays empty for data rows; the group number sits in the
            // sub-header, and the item index is put before the description.
            table.AddCell(row, 0, string.Empty, BkTextAlignment.Left, BkFontWeight.Bold, true);
            // Example: index 2 with PrintAddress false and a non-empty ShortDescription prints "2)
            // " followed by ShortDescription. If PrintAddress is true or ShortDescription is
            // empty, the full Description is used.
            table.AddCell(row, 1, $"{index}) {((!PageData.PrintAddress && purchase.ShortDescription != string.Empty) ? purchase.ShortDescription : purchase.Description)}", BkTextAlignment.Left, BkFontWeight.Bold);
            // The amount is formatted in space-separated groups of three digits with two decimals;
            // a null amount leaves the cell empty.
            table.AddCell(row, 2, purchase.AmountOfTransaction.HasValue ? $"{purchase.AmountOfTransaction:### ### ### ##0.00}" : string.Empty, BkTextAlignment.Right, BkFontWeight.Bold);
            // Only this cell takes the caller's fontSize; the other cells are added without it.
            table.AddCell(row, 3, purchase.SourceOfCashResources, BkTextAlignment.Left, BkFontWeight.Bold, fontSize);
            table.AddCell(row, 4, purchase.Grounds, BkTextAlignment.Left, BkFontWeight.Bold);
        }

        protected override IPage InitNewPage(bool isNextPage, int pageNumber)
        {
            IPage page = base.InitNewPage(isNextPage, pageNumber);

            // Runs on every new page, continuations included. With PrintAddress false, and
            // GetSectionIds returning null (which interpolates as nothing), the result is <Расходы
            // НеПечататьАдрес="1">.
            this._xml = $"<{Description}{(!PageData.PrintAddress ? " НеПечататьАдрес=\"1\"" : string.Empty)}{GetSectionIds()}>";

            TextElement textElement = new(string.Empty, $"Раздел 2. Сведения о расходах{(isNextPage ? " (продолжение)" : string.Empty)}", string.Empty, this._drawingContext);
            textElement.FontSize = 12.0;
            textElement.FontWeight = BkFontWeight.Bold;
            textElement.Location = new BkPoint(PageSize.Width / 2 - textElement.TextWidth / 2, 78);
            textElement.TextAlignment = BkTextAlignment.Left;
            textElement.Width = textElement.TextWidth;
            page.Elements.Add(textElement);

            #region Таблица
            TableElement tableElement = new(PageSize.Width - Padding.Left - Padding.Right, this._drawingContext);
            tableElement.Location = new(87, 106);

            // Widths sum to 660 (35 + 140 + 110 + 180 + 195); row 1 holds the column numbers 1 to
            // 5.
            tableElement.AddColumn(new("№\nп/п", 35));
            tableElement.AddColumn(new("Вид\nприобретенного\nимущества", 140));
            tableElement.AddColumn(new("Сумма сделки\n(руб.)", 110));
            tableElement.AddColumn(new("Источник получения\nсредств, за счет которых\nприобретено имущество", 180));
            tableElement.AddColumn(new("Основание приобретения", 195));

            tableElement.AddCell(1, 0, "1");
            tableElement.AddCell(1, 1, "2");
            tableElement.AddCell(1, 2, "3");
            tableElement.AddCell(1, 3, "4");
            tableElement.AddCell(1, 4, "5");

            // The limit stops 31 units above y = 720: with the table at y = 106 and a header
            // height H, rows may be at most 583 - H tall.
            tableElement.MaxRowHeight = 720 - (tableElement.Location.Y + tableElement.Height + 31);
            tableElement.FirstDataRowNumber = 4;

            page.Elements.Add(tableElement);

            #endregion

            #region Notes
            // Anchors footnote 1 to the page's first element; the cast throws if that element is
            // not a TextElement.
            NoteElement noteElement = new((TextElement)page.Elements[0], page, this._drawingContext);
            noteElement.Index = 1;
            noteElement.Note = "Сведения о расходах представляются в случаях, установленных статьей 3 Федерального закона от 3 декабря 2012 г.\n№ 230-ФЗ \"О контроле за соответствием расходов лиц, замещающих государственные должности, и иных лиц их доходам\". Если правовые основания для представления указанных сведений отсутствуют, данный раздел не заполняется";
            page.Notes.Add(noteElement);

            // Footnote 2 is anchored to the text of the header cell at row 0, column 4.
            // FirstOrDefault yields null if no such cell exists, and reading Text would then
            // throw.
            noteElement = new(tableElement.Cells.FirstOrDefault(x => x.Row == 0 && x.Column == 4).Text, page, this._drawingContext);
            noteElement.Index = 2;
            noteElement.Note = "Указываются наименование и реквизиты документа, являющегося законным основанием для возникновения права собственности. Копия документа прилагается к настоящей справке.\nВ отношении цифровых финансовых активов в качестве основания приобретения указываются реквизиты записи\nо цифровых финансовых активах в информационной системе, в которой осуществляется выпуск цифровых финансовых активов, и прикладывается выписка из данной информационной системы.\nВ отношении цифровой валюты в качестве основания приобретения указываются идентификационный номер и дата транзакции и прикладывается выписка о транзакции при ее наличии по применимому праву.\nВ отношении сделок по приобретению цифровых финансовых активов и цифровой валюты к справке прилагаются документы (при их наличии), подтверждающие сумму сделки и (или) содержащие информацию о второй стороне сделки";
            page.Notes.Add(noteElement);
            #endregion
            return page;
        }

        protected override string GetSectionIds()
        {
            return null;
        }

        protected override string GetXmlNode(object value)
        {
            Purchasing purchase = (Purchasing)value;
            // The position counts over the whole Expenses list, not the filtered group: the third
            // item overall maps to //Расход[position()=3], whatever its asset kind.
            int index = PageData.Expenses.IndexOf(purchase) + 1;
            // position() ranks each Расход among its siblings, and SelectSingleNode returns the
            // first match in document order.
            XmlNode node = this.Xml.SelectSingleNode(string.Format("//Расход[position()={0}]", index));
            return node.OuterXml;
        }

        protected override void CreatePage()
        {
            if (PageData == null)
                return;
            if (PageData.Expenses == null)
                return;

            IPage page = InitNewPage(false, StartPage);

            // -- Земельные участки
            this._type = PurchasingAssetTypes.GroundArea;
            // ToList runs the filter at once, so each call sees the _type set just above it. The
            // groups follow this order on the same page variable, which AddContentToTable may
            // replace through ref.
            AddContentToTable(PageData.Expenses.Where(x => x.Type == this._type).ToList(), ref page);

            // -- Иное недвижимое имущество
            this._type = PurchasingAssetTypes.OtherRealAsset;
            AddContentToTable(PageData.Expenses.Where(x => x.Type == this._type).ToList(), ref page);

            // -- Транспортные средства
            this._type = PurchasingAssetTypes.Vehical;
            AddContentToTable(PageData.Expenses.Where(x => x.Type == this._type).ToList(), ref page);

            // -- Ценные бумаги
            this._type = PurchasingAssetTypes.CapitalIssues;
            AddContentToTable(PageData.Expenses.Where(x => x.Type == this._type).ToList(), ref page);

            // -- Цифровые финансовые активы
            this._type = PurchasingAssetTypes.FinanceDigitalAssets;
            AddContentToTable(PageData.Expenses.Where(x => x.Type == this._type).ToList(), ref page);

            // -- Цифровая валюта
            this._type = PurchasingAssetTypes.DigitalCurrency;
            AddContentToTable(PageData.Expenses.Where(x => x.Type == this._type).ToList(), ref page);

            if (!_pageBreak)
            {
                this._xml += $"</{Description}>";
                OnPageCreated(page, this._xml);
            }
        }
        #endregion
    }
}
