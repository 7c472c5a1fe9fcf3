/*
 * Builds the pages of the real estate ownership section, table 3.1, where items are grouped by
 * kind under labelled sub-header rows. CreatePage walks the kinds in a fixed order: ground plots,
 * houses, flats, garages, other. For each it sets the shared _type field and passes only the
 * matching items to the inherited AddContentToTable. While that runs, CreateSubHeaderRow reads
 * _type to write the group's number and label, and CreateDataRow and CreateEmptyRow add rows below
 * the last used row. GetXmlNode maps each item to its XML node by its place in the full,
 * unfiltered list, and a ground-plot note is added after the first group.
 */
using Fenvovia.Reporting.Contracts;
using Fenvovia.Reporting.DTO;
using Fenvovia.Reporting.PageModel;
using Fenvovia.Reporting.Primitives;
using Fenvovia.Reporting.ReportModel;
using System;
using System.Globalization;
using System.Linq;

namespace Fenvovia.Reporting.Factory
{
    [Serializable]
    public class RealAssetPartFactory : PageFactoryGeneric<RealAssetDto>
    {
        #region ' Private fields '

        /// <summary>
        /// Тип имущества
        /// </summary>
        private RealAssetTypes _type;

        #endregion

        #region ' Override fields '

        public override int PartNumber
        {
            get
            {
                return 3;
            }
        }

        public override string ActualPartNumber
        {
            get
            {
                // Printed section number; the "3.1." heading in InitNewPage shows the same value,
                // while PartNumber is a separate integer (3).
                return "3.1";
            }
        }

        public override string Description
        {
            get
            {
                return "НедвижимоеИмущество";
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
        public RealAssetPartFactory(BkSize pageSize, BkThickness padding, int startPage,
            BarcodeService bs, IDeclarationControl declarationControl) : base(pageSize, padding, startPage, bs, declarationControl)
        {
        }

        #endregion

        #region ' Protected methods '

        protected override IPage InitNewPage(bool isNextPage, int pageNumber)
        {
            var basePage = base.InitNewPage(isNextPage, pageNumber);

            TextElement partHeader = null;
            // Only the opening page carries the "Раздел 3" heading; later pages begin with the 3.1
            // heading marked as a continuation.
            if (!isNextPage)
            {
                partHeader = new TextElement(string.Empty, "Раздел 3. Сведения об имуществе", string.Empty, _drawingContext);
                partHeader.FontSize = 12;
                partHeader.FontWeight = BkFontWeight.Bold;
                partHeader.Location = new BkPoint(PageSize.Width / 2 - partHeader.TextWidth / 2, 78);
                partHeader.Width = partHeader.TextWidth;
                basePage.Elements.Add(partHeader);
            }            

            var subHeader = new TextElement(string.Empty, $"3.1. Недвижимое имущество{(isNextPage ? " (продолжение)" : string.Empty)}", string.Empty, _drawingContext);
            subHeader.FontSize = 12;
            subHeader.FontWeight = BkFontWeight.Bold;
            // partHeader is read only when isNextPage is false, the one case in which it was
            // created; the first page places the sub-heading at 78 plus the section heading's
            // height.
            subHeader.Location = new BkPoint(PageSize.Width / 2 - subHeader.TextWidth / 2, isNextPage ? 78 : partHeader.TextHeight + 78);
            subHeader.Width = subHeader.TextWidth;
            basePage.Elements.Add(subHeader);

            // Six columns summing to 660 wide; row 0 holds their header texts and row 1 the
            // numbers 1 to 6.
            var currentTable = new TableElement(PageSize.Width - Padding.Left - Padding.Right, _drawingContext);
            currentTable.Location = new BkPoint(87, isNextPage ? 106 : 124);
            currentTable.AddColumn(new TableColumn("№\nп/п", 35));
            currentTable.AddColumn(new TableColumn("Вид и\nнаименование\nимущества", 133));
            currentTable.AddColumn(new TableColumn("Вид\nсобственности", 130));
            currentTable.AddColumn(new TableColumn("Местонахождение\n(адрес)", 135));
            currentTable.AddColumn(new TableColumn("Площадь\n(кв.м)", 75));
            currentTable.AddColumn(new TableColumn("Основание\nприобретения и\nисточник средств", 152));

            currentTable.AddCell(1, 0, "1", BkTextAlignment.Center, BkFontWeight.Normal);
            currentTable.AddCell(1, 1, "2", BkTextAlignment.Center, BkFontWeight.Normal);
            currentTable.AddCell(1, 2, "3", BkTextAlignment.Center, BkFontWeight.Normal);
            currentTable.AddCell(1, 3, "4", BkTextAlignment.Center, BkFontWeight.Normal);
            currentTable.AddCell(1, 4, "5", BkTextAlignment.Center, BkFontWeight.Normal);
            currentTable.AddCell(1, 5, "6", BkTextAlignment.Center, BkFontWeight.Normal);

            // Keeps 50 more units free than the bare limit: with the table at y 124 and 60 high,
            // the limit is 720 − 234 = 486.
            currentTable.MaxRowHeight = 720 - (currentTable.Location.Y + currentTable.Height + 50);
            currentTable.FirstDataRowNumber = 4;

            basePage.Elements.Add(currentTable);

            // Note 1 goes on the ownership-type header (column 2) and note 2 on the
            // acquisition-basis header (column 5); both expect row 0 to hold those header cells.
            // Note 3 is added later by AddNoteForGroundArea.
            var noteElement1 = new NoteElement(currentTable.Cells.FirstOrDefault(x => x.Row == 0 && x.Column == 2).Text, basePage, _drawingContext);
            noteElement1.Index = 1;
            noteElement1.Note = "Указывается вид собственности (индивидуальная, долевая, общая); для совместной собственности указываются иные лица (Ф.И.О. или наименование), в собственности которых находится имущество; для долевой собственности указывается доля лица, сведения об имуществе которого представляются";
            basePage.Notes.Add(noteElement1);

            noteElement1 = new NoteElement(currentTable.Cells.FirstOrDefault(x => x.Row == 0 && x.Column == 5).Text, basePage, _drawingContext);
            noteElement1.Index = 2;
            noteElement1.Note = "Указываются наименование и реквизиты документа, являющегося законным основанием для возникновения права собственности, а также в случаях, предусмотренных частью 1 статьи 4 Федерального закона от 7 мая 2013 г. N 79-ФЗ \"О запрете отдельным категориям лиц открывать и иметь счета (вклады), хранить наличные денежные средства и ценности в иностранных банках, расположенных за пределами территории Российской Федерации, владеть и (или) пользоваться иностранными финансовыми инструментами\", источник получения средств, за счет которых приобретено имущество";
            basePage.Notes.Add(noteElement1);

            return basePage;
        }

        protected override void CreateSubHeaderRow(object content, TableElement table)
        {
            // Appends after the highest row used so far; relies on the table already holding
            // cells, since Max throws on an empty sequence.
            var row = table.Cells.Max(x => x.Row);

            // The group number is the kind's integer value plus one, and the label comes from
            // GetPrintableDescription: a kind whose value is 2 prints "3" and "Квартиры:". The
            // remaining four cells are filled empty so the row has a cell in every column.
            table.AddCell(row + 1, 0, ((int)_type + 1).ToString(), BkTextAlignment.Center, BkFontWeight.Bold);
            table.AddCell(row + 1, 1, $"{GetPrintableDescription(_type)}:", BkTextAlignment.Left, BkFontWeight.Normal);

            table.AddCell(row + 1, 2, string.Empty, BkTextAlignment.Center, BkFontWeight.Normal);
            table.AddCell(row + 1, 3, string.Empty, BkTextAlignment.Center, BkFontWeight.Normal);
            table.AddCell(row + 1, 4, string.Empty, BkTextAlignment.Center, BkFontWeight.Normal);
            table.AddCell(row + 1, 5, string.Empty, BkTextAlignment.Center, BkFontWeight.Normal);
        }

        protected override void CreateDataRow(object asset, int row, int index, TableElement table)
        {
            var realAsset = (RealAsset)asset;

            // Column 0 stays blank on data rows, as the group number is on the sub-header row; the
            // item's number is written before its description instead, e.g. "2) " for the second
            // item in the group.
            table.AddCell(row, 0, string.Empty, BkTextAlignment.Left, BkFontWeight.Bold, true);
            table.AddCell(row, 1, $"{index}) {realAsset.Description}", BkTextAlignment.Left, BkFontWeight.Bold);
            table.AddCell(row, 2, realAsset.FormOfOwnership, BkTextAlignment.Left, BkFontWeight.Bold);
            table.AddCell(row, 3, realAsset.Address, BkTextAlignment.Left, BkFontWeight.Bold);
            // A missing area prints as no text at font size 6. Zero is centred, while null
            // compares unequal to 0 and stays left-aligned like any real value, which prints at
            // size 10.
            var area = realAsset.Area.ToDouble();
            var fontSize = 10D;
            if (area == null)
                fontSize = 6;

            table.AddCell(row, 4, area == null ? null : area.Value.FormatRU(), area == 0 ? BkTextAlignment.Center : BkTextAlignment.Left, BkFontWeight.Bold, fontSize, false, true);
            table.AddCell(row, 5, realAsset.Ground, BkTextAlignment.Left, BkFontWeight.Bold);
        }

        protected override void CreateEmptyRow(TableElement table)
        {
            // The empty row goes right after the last used row, with the EmptyRow text in the
            // description column and blanks elsewhere; column 0 gets the same extra true flag that
            // data rows pass for it.
            var row = table.Cells.Max(x => x.Row) + 1;

            for (int i = 0; i < table.Columns.Count; i++)
            {
                table.AddCell(row, i, i == 1 ? EmptyRow : string.Empty, BkTextAlignment.Left, BkFontWeight.Normal, i == 0);
            }
        }

        /// <summary>
        /// The index comes from the full RealAsset list, not the filtered group list that
        /// CreatePage passes on, so the list's first item selects Собственность at position()=1
        /// whatever its kind. position() counts among siblings, so it lines up only when these
        /// nodes share one parent in list order; an item missing from the list gives position 0 and
        /// no node.
        /// </summary>
        protected override string GetXmlNode(object value)
        {
            var item = (RealAsset)value;

            int index = PageData.RealAsset.IndexOf(item) + 1;

            var node = Xml.SelectSingleNode($"//Собственность[position()={index}]");

            return node.OuterXml;
        }

        protected override string GetSectionIds()
        {
            return null;
        }

        protected override void CreatePage()
        {
            if (PageData != null && PageData.RealAsset != null)
            {
                // The group order below fixes the order of groups on the pages, and _type must be
                // set before each AddContentToTable call.
                var page = InitNewPage(false, StartPage);

                _type = RealAssetTypes.GroundArea;
                // Items whose Type is none of the five kinds used here never reach the table.
                AddContentToTable(PageData.RealAsset.Where(x => x.Type == _type).ToList(), ref page);
                // page is passed by ref, so after the ground group it may refer to a later page;
                // the note goes on the first table of whatever page it refers to then.
                AddNoteForGroundArea(page.Elements.OfType<TableElement>().ToList()[0], page);

                _type = RealAssetTypes.House;
                AddContentToTable(PageData.RealAsset.Where(x => x.Type == _type).ToList(), ref page);

                _type = RealAssetTypes.Flat;
                AddContentToTable(PageData.RealAsset.Where(x => x.Type == _type).ToList(), ref page);

                _type = RealAssetTypes.Garage;
                AddContentToTable(PageData.RealAsset.Where(x => x.Type == _type).ToList(), ref page);

                _type = RealAssetTypes.Other;
                AddContentToTable(PageData.RealAsset.Where(x => x.Type == _type).ToList(), ref page);
                // Only when _pageBreak is false is the section's closing tag appended to _xml and
                // the page passed to OnPageCreated.
                if (!_pageBreak)
                {
                    _xml += $"</{Description}>";
                    OnPageCreated(page, _xml);
                }
            }
        }

        protected override string GetPrintableDescription<U>(U value)
        {
            base.GetPrintableDescription(value);
            // The value is turned into its integer. Values 0 to 3 map to the four named kinds, and
            // any other number, such as 4 or -1, falls to the catch-all label. The ground-plot
            // label holds a line break, so it prints on two lines.
            int type = value.ToInt32(CultureInfo.CurrentCulture.NumberFormat);
            if (type == 0)
                return "Земельные\nучастки";
            if (type == 1)
                return "Жилые дома, дачи";
            if (type == 2)
                return "Квартиры";
            if (type == 3)
                return "Гаражи";

            return "Иное недвижимое имущество";
        }

        private void AddNoteForGroundArea(TableElement table, IPage page)
        {
            // Attaches note 3 to the text of row 2, column 1, the first row under the
            // column-number row, where the ground-plot sub-header label is expected; the cell must
            // exist or reading Text throws.
            var noteElement1 = new NoteElement(table.Cells.FirstOrDefault(x => x.Row == 2 && x.Column == 1).Text, page, _drawingContext);
            noteElement1.Index = 3;
            noteElement1.Note = "Указывается вид земельного участка (пая, доли): под индивидуальное жилищное строительство, дачный, садовый, приусадебный, огородный и другие";
            page.Notes.Add(noteElement1);
        }
        #endregion
    }
}
