/*
 * Lays out section 7 of the declaration: a table of property given away under gratuitous
 * transactions, grouped by asset type, and then a confirmation, date and signature block on the
 * last page. CreatePage drives the work. For each asset type, in a fixed order, it sets _type,
 * resets _subElementCount and calls the base AddContentToTable. The overrides CreateSubHeaderRow
 * and CreateDataRow read _type and update _subElementCount, so their output depends on which group
 * is being filled. InitNewPage builds each page's title, column layout and footnotes and restarts
 * the _xml fragment that goes with each finished page to OnPageCreated. A fixed height is reserved
 * for the signature block; if the table runs into it, the bottom row is dropped and the last
 * digital-currency entry, if any, is re-added on a continuation page.
 */
using Norrivio.Xsb.UtilsImport.Utils;
using Fenvovia.Reporting.Contracts;
using Fenvovia.Reporting.DTO;
using Fenvovia.Reporting.PageModel;
using Fenvovia.Reporting.Primitives;
using Fenvovia.Reporting.ReportModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Fenvovia.Reporting.Factory
{
    /// <summary>
    /// Page factory for the gifts part; PartNumber is 10 while the printed section number is 7.
    /// </summary>
    [Serializable]
    public class GiftPartFactory : PageFactoryGeneric<GiftDto>
    {
        /// <summary>
        /// Signature-block elements are built once here and positioned by AddSign; their heights
        /// also set how much room the pages reserve for the block.
        /// </summary>
        private readonly TextElement _confirmation;
        private readonly TextElement _date;
        private readonly TableElement _signatureBox;
        private readonly TextElement _signatureCaption;
        private readonly TextElement _receiverSignature;
        /// <summary>
        /// Number of data rows added for the current asset group; CreatePage resets it before each
        /// group and checks for 1 when an overflowing row is removed.
        /// </summary>
        private int _subElementCount;
        /// <summary>
        /// Asset group being filled; CreateSubHeaderRow reads it for the group number and caption.
        /// </summary>
        private GiftAssetTypes _type;
        private bool _lastRow;

        public override int PartNumber => 10;
        /// <summary>
        /// Also used as the element name of the XML fragment opened in InitNewPage and closed in
        /// CreatePage.
        /// </summary>
        public override string Description => "Подарки";
        public override string ActualPartNumber => "7";

        public GiftPartFactory(BkSize pageSize, BkThickness padding, int startPage, BarcodeService bs, IDeclarationControl declarationControl) : base(pageSize, padding, startPage, bs, declarationControl)
        {
            _confirmation = new TextElement(string.Empty, "Достоверность и полноту настоящих сведений подтверждаю.", string.Empty, _drawingContext);
            // Initial text only; AddSign replaces it with PageData.SignDate.
            _date = new TextElement(string.Empty, DateTime.Now.ToStringRULong(), string.Empty, _drawingContext)
            {
                FontWeight = BkFontWeight.Bold
            };
            _signatureCaption = new TextElement(string.Empty, "(подпись лица, представляющего сведения)", string.Empty, _drawingContext)
            {
                FontSize = 6
            };
            // A 508-wide box with a single column and a 60-unit-high cell, left blank for the
            // handwritten signature.
            _signatureBox = new TableElement(508, _drawingContext);
            _signatureBox.AddColumn(new TableColumn(string.Empty, (int)_signatureBox.Width));
            _signatureBox.Cells[0].SetCellHeight(60);
            // Width is the page width less the left padding less 40.
            _receiverSignature = new TextElement(string.Empty, string.Empty, "(Ф.И.О. и подпись лица, принявшего справку)", _drawingContext)
            {
                NeedSeparator = true,
                Width = PageSize.Width - Padding.Left - 40
            };
        }

        protected override string GetPrintableDescription<U>(U value)
        {
            base.GetPrintableDescription(value);

            // Maps the numeric value to a GiftAssetTypes caption; CapitalIssues has no case of its
            // own and, like any unlisted value, falls to the securities caption under default.
            switch (value.ToInt32(System.Globalization.CultureInfo.CurrentCulture.NumberFormat))
            {
                case (int)GiftAssetTypes.GroundArea:
                    return "Земельные участки";
                case (int)GiftAssetTypes.OtherRealAsset:
                    return "Иное недвижимое имущество";
                case (int)GiftAssetTypes.Vehical:
                    return "Транспортные средства";
                case (int)GiftAssetTypes.FinanceDigitalAssets:
                    return "Цифровые финансовые активы";
                case (int)GiftAssetTypes.OtherDigitalRights:
                    return "Цифровые права, включающие одновременно цифровые финансовые активы и иные цифровые права";
                case (int)GiftAssetTypes.UtilityDigitalRights:
                    return "Утилитарные цифровые права";
                case (int)GiftAssetTypes.DigitalCurrency:
                    return "Цифровая валюта";
                default:
                    return "Ценные бумаги";
            }
        }

        protected override void CreateSubHeaderRow(object content, TableElement table)
        {
            // Adds the group header directly below the lowest existing row, filling all four
            // columns.
            int maxRow = table.Cells.Max(x => x.Row);
            // The group number is the enum value plus one, so a value of 0 prints as 1.
            table.AddCell(maxRow + 1, 0, ((int)_type + 1).ToString(), BkTextAlignment.Center, BkFontWeight.Bold, false, false);
            table.AddCell(maxRow + 1, 1, string.Format("{0}:", GetPrintableDescription(_type)), BkTextAlignment.Left, BkFontWeight.Normal, false, false);
            table.AddCell(maxRow + 1, 2, string.Empty, BkTextAlignment.Center, BkFontWeight.Normal, false, false);
            table.AddCell(maxRow + 1, 3, string.Empty, BkTextAlignment.Center, BkFontWeight.Normal, false, false);
        }

        protected override void CreateDataRow(object asset, int row, int index, TableElement table, double fontSize)
        {
            // Throws InvalidCastException if the item is not a Gift.
            var gift = (Gift)asset;

            table.AddCell(row, 0, string.Empty, BkTextAlignment.Left, BkFontWeight.Bold, true, false);
            // With PrintAddress the full Description is shown; otherwise ShortDescription, falling
            // back to Description when it is an empty string. The index is put in front, for
            // example "2) ...".
            table.AddCell(row, 1, string.Format("{0}) {1}", index, PageData.PrintAddress ? gift.Description : gift.ShortDescription == string.Empty ? gift.Description : gift.ShortDescription), BkTextAlignment.Left, BkFontWeight.Bold, false, false);
            table.AddCell(row, 2, gift.Receiver, BkTextAlignment.Left, BkFontWeight.Bold, false, false);
            table.AddCell(row, 3, gift.Grounds, BkTextAlignment.Left, BkFontWeight.Bold, fontSize, false, false);

            // Counted so CreatePage can tell whether a removed overflow row was the group's only
            // entry.
            _subElementCount++;
        }

        protected override IPage InitNewPage(bool isNextPage, int pageNumber)
        {
            var page = base.InitNewPage(isNextPage, pageNumber);
            // Restarts the XML fragment for this page; GetSectionIds returns null, which
            // string.Format renders as empty, so the tag carries at most the НеПечататьАдрес
            // attribute.
            _xml = string.Format("<{0}{1}{2}>", Description, PageData.PrintAddress ? string.Empty : " НеПечататьАдрес=\"1\"", GetSectionIds());

            const string header = "Раздел 7. Сведения о недвижимом имуществе, транспортных средствах,\nценных бумагах, цифровых финансовых активах, цифровых правах, включающих\nодновременно цифровые финансовые активы и иные цифровые права, об\nутилитарных цифровых правах и цифровой валюте, отчужденных в течение\nотчетного периода в результате безвозмездной сделки";

            // Continuation pages get the same title with a suffix.
            var text = new TextElement(string.Empty, isNextPage ? header + " (продолжение)" : header, string.Empty, _drawingContext)
            {
                FontSize = 12,
                FontWeight = BkFontWeight.Bold,
                TextAlignment = BkTextAlignment.Center,
                Width = PageSize.Width
            };
            // Centred horizontally, then shifted 40 to the left, at a fixed top of 78.
            text.Location = new BkPoint((PageSize.Width - text.TextWidth) / 2 - 40, 78);
            page.Elements.Add(text);

            // The columns below total 35 + 210 + 210 + 205 = 660 units.
            var table = new TableElement(PageSize.Width - Padding.Left - Padding.Right, _drawingContext)
            {
                Location = new BkPoint(87, text.Location.Y + text.Height + 10)
            };

            table.AddColumn(new TableColumn("№\nп/п", 35));
            table.AddColumn(new TableColumn("Вид имущества", 210));
            table.AddColumn(new TableColumn("Приобретатель\nимущества (права)\nпо сделке", 210));
            table.AddColumn(new TableColumn("Основание\nотчуждения\nимущества (права)", 205));

            // Row 1 numbers the columns 1 to 4 under their captions.
            table.AddCell(1, 0, "1", BkTextAlignment.Center, BkFontWeight.Normal);
            table.AddCell(1, 1, "2", BkTextAlignment.Center, BkFontWeight.Normal);
            table.AddCell(1, 2, "3", BkTextAlignment.Center, BkFontWeight.Normal);
            table.AddCell(1, 3, "4", BkTextAlignment.Center, BkFontWeight.Normal);

            // Limits row height to the space between the table's current bottom and 720, after
            // reserving the signature block (20 + three element heights + 40); CreatePage uses the
            // same reserve, so the three must stay in step.
            table.MaxRowHeight = 720 - (table.Location.Y + table.Height) - (20 + _confirmation.Height + _signatureBox.Height + _receiverSignature.Height + 40);
            table.FirstDataRowNumber = 4;

            page.Elements.Add(table);

            // The footnote markers attach to the row-0 captions of columns 2 and 3.
            page.Notes.Add(new NoteElement(table.Cells.FirstOrDefault(x => x.Row == 0 && x.Column == 2).Text, page, _drawingContext)
            {
                Index = 1,
                Note = "Указываются фамилия, имя, отчество (при наличии), дата рождения, серия и номер паспорта или свидетельства о рождении (для несовершеннолетнего ребенка, не имеющего паспорта), дата выдачи и орган, выдавший документ, адрес регистрации физического лица или наименование, идентификационный номер налогоплательщика и основной государственный регистрационный номер юридического лица, которым передано имущество по безвозмездной сделке"
            });

            page.Notes.Add(new NoteElement(table.Cells.FirstOrDefault(x => x.Row == 0 && x.Column == 3).Text, page, _drawingContext)
            {
                Index = 2,
                Note = "Указываются основания прекращения права собственности или цифрового права (наименование и реквизиты (дата, номер) соответствующего договора или акта). Для цифровых финансовых активов, цифровых прав и цифровой валюты также указывается дата их отчуждения"
            });

            return page;
        }

        protected override string GetXmlNode(object value)
        {
            var asset = (Gift)value;
            // IndexOf is zero-based while XPath position() is one-based, hence the +1.
            var index = PageData.Gifts.IndexOf(asset) + 1;
            // With //, position() counts among siblings under one parent, so this matches the list
            // position when all Подарок elements share a parent.
            return Xml.SelectSingleNode(string.Format("//Подарок[position()={0}]", index)).OuterXml;
        }

        protected override string GetSectionIds()
        {
            // Null adds nothing to the opening tag built in InitNewPage.
            return null;
        }

        protected override void CreatePage()
        {
            // With no data or no gifts, no page is produced.
            if (PageData != null && PageData.Gifts != null)
            {
                var page = InitNewPage(false, StartPage);

                // Groups appear in the table in this order; _type must be set and the counter
                // reset before each AddContentToTable call because the row builders read them.
                _type = GiftAssetTypes.GroundArea;
                _subElementCount = 0;

                AddContentToTable(PageData.Gifts.Where(x => x.Type == _type).ToList(), ref page);

                _type = GiftAssetTypes.OtherRealAsset;
                _subElementCount = 0;

                AddContentToTable(PageData.Gifts.Where(x => x.Type == _type).ToList(), ref page);

                _type = GiftAssetTypes.Vehical;
                _subElementCount = 0;

                AddContentToTable(PageData.Gifts.Where(x => x.Type == _type).ToList(), ref page);

                _type = GiftAssetTypes.CapitalIssues;
                _subElementCount = 0;

                var capitalIssues = PageData.Gifts.Where(x => x.Type == _type).ToList();
                AddContentToTable(capitalIssues, ref page);

                _type = GiftAssetTypes.FinanceDigitalAssets;
                _subElementCount = 0;

                var financeDigitalAssets = PageData.Gifts.Where(x => x.Type == _type).ToList();
                AddContentToTable(financeDigitalAssets, ref page);

                _type = GiftAssetTypes.OtherDigitalRights;
                _subElementCount = 0;

                var otherDigitalRights = PageData.Gifts.Where(x => x.Type == _type).ToList();
                AddContentToTable(otherDigitalRights, ref page);

                _type = GiftAssetTypes.UtilityDigitalRights;
                _subElementCount = 0;

                var utilityDigitalRights = PageData.Gifts.Where(x => x.Type == _type).ToList();
                AddContentToTable(utilityDigitalRights, ref page);

                _type = GiftAssetTypes.DigitalCurrency;
                _subElementCount = 0;

                var digitalCurrencies = PageData.Gifts.Where(x => x.Type == _type).ToList();
                AddContentToTable(digitalCurrencies, ref page);

                // The first table on the current page, the one InitNewPage added.
                var table = page.Elements.OfType<TableElement>().ToList()[0];

                // Skipped when a page break is already pending; the signature then goes on the
                // current page.
                if (!_pageBreak)
                {
                    // At most the last digital-currency entry is carried over to the next page.
                    var digitalCurrenciesTail = !digitalCurrencies.Any() ? new List<Gift>() : new List<Gift>() { digitalCurrencies.Last() };

                    // True when the table's bottom reaches into the space the signature block
                    // needs above BottomBoundOfData.
                    if (table.Location.Y + table.Height > page.BottomBoundOfData - 20 - _confirmation.Height - _signatureBox.Height - _receiverSignature.Height - 40)
                    {
                        // Drops the bottom row; if the last group had just one data row, the row
                        // above it, that group's sub-header, is dropped too so it does not stand
                        // alone.
                        table.RemoveRow(table.RowCount);

                        if (_subElementCount == 1)
                        {
                            table.RemoveRow(table.RowCount);
                        }

                        // With an entry to carry over, the base PreparePageData runs; otherwise
                        // this page's XML fragment is closed here.
                        if (digitalCurrenciesTail.Any())
                        {
                            PreparePageData();
                        }
                        else
                        {
                            _xml += string.Format("</{0}>", Description);
                        }

                        // Emits the shortened page before the continuation page is started.
                        _pageBreak = true;
                        OnPageCreated(page, _xml);
                    }

                    if (_pageBreak)
                    {
                        _pageBreak = false;
                        _lastRow = true;

                        // The continuation page gets the next number, its data bottom is raised by
                        // the same signature reserve, and the tail is re-added with Count - 1, the
                        // entry's position within its group.
                        page = InitNewPage(true, ++_currentPageNumber);
                        page.BottomBoundOfData -= 20 + _confirmation.Height + _signatureBox.Height + _receiverSignature.Height + 40;
                        AddContentToTable(digitalCurrenciesTail, ref page, digitalCurrencies.Count - 1);
                    }
                }

                // Final page: flagged as last, signed, its XML closed and emitted.
                page.IsLastPage = true;
                AddSign(page);

                _xml += string.Format("</{0}>", Description);

                OnPageCreated(page, _xml);
            }
        }

        private void AddSign(IPage page)
        {
            var table = page.Elements.OfType<TableElement>().ToList()[0];

            _confirmation.Location = new BkPoint(Padding.Left + 10, table.Location.Y + table.Height + 30);
            page.Elements.Add(_confirmation);
            _date.Text = PageData.SignDate.ToStringRULong();
            // Centres the date vertically on the box's cell: a cell height of 60 and a date height
            // of 12 give 30 - 6 = 24 below the top of the box.
            _date.Location = new BkPoint(Padding.Left + 10, table.Location.Y + table.Height + 30 + 10 + _confirmation.Height + _signatureBox.Cells[0].Height - (_signatureBox.Cells[0].Height / 2) - (_date.Height / 2));
            page.Elements.Add(_date);

            _signatureBox.Location = new BkPoint(Padding.Left + 150, table.Location.Y + table.Height + 30 + 10 + _confirmation.Height);
            _signatureBox.Cells[0].Location = _signatureBox.Location;

            page.Elements.Add(_signatureBox);

            // Centred horizontally under the box.
            _signatureCaption.Location = new BkPoint(_signatureBox.Location.X + (_signatureBox.Width / 2) - (_signatureCaption.TextWidth / 2), _signatureBox.Location.Y + _signatureBox.Height + 2);
            page.Elements.Add(_signatureCaption);

            _receiverSignature.Location = new BkPoint(Padding.Left, _signatureCaption.Location.Y + _signatureCaption.Height + 15);
            page.Elements.Add(_receiverSignature);
        }
    }
}
