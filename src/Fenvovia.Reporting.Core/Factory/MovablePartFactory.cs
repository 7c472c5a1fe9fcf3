/*
 * Lays out subsection 3.2 of the declaration, the vehicles table: each page gets a centred
 * sub-heading, a four-column table with a row of column numbers, and a footnote on the ownership
 * column. CreatePage groups the vehicles by type in a fixed order, stores the current group in
 * _type and hands each group to the inherited AddContentToTable, passing the page by reference.
 * The overrides below supply the data rows, type sub-heading rows, empty rows, type labels and
 * per-item XML fragments used for that output. CreateSubHeaderRow reads _type rather than its
 * argument, so _type must be set before each group is added.
 */
using Fenvovia.Reporting.Contracts;
using Fenvovia.Reporting.DTO;
using Fenvovia.Reporting.PageModel;
using Fenvovia.Reporting.Primitives;
using Fenvovia.Reporting.ReportModel;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;

namespace Fenvovia.Reporting.Factory
{
    [Serializable]
    public class MovablePartFactory : PageFactoryGeneric<MovableDto>
    {
        /// <summary>
        /// Current vehicle group; CreateSubHeaderRow reads it for the row number and label, so
        /// CreatePage assigns it before every AddContentToTable call.
        /// </summary>
        private MovableTypes _type;

        public override int PartNumber
        {
            get
            {
                return 4;
            }
        }

        public override string ActualPartNumber
        {
            get
            {
                return "3.2";
            }
        }

        public override string Description
        {
            get
            {
                return "ТранспортныеСредства";
            }
        }
        /// <summary>
        /// Overrides the base default of false; the row itself is built by CreateEmptyRow.
        /// </summary>
        protected override bool NeedPrintEmptyRow
        {
            get
            {
                return true;
            }
        }

        public MovablePartFactory(BkSize pageSize, BkThickness padding, int startPage, BarcodeService bs, IDeclarationControl declarationControl) :
            base(pageSize, padding, startPage, bs, declarationControl)
        { }

        protected override IPage InitNewPage(bool isNextPage, int pageNumber)
        {
            var page = base.InitNewPage(isNextPage, pageNumber);

            // Continuation pages get the " (продолжение)" suffix; the first page gets none.
            var subHeader = new TextElement(string.Empty, string.Format("3.2. Транспортные средства{0}", isNextPage ? " (продолжение)" : string.Empty), string.Empty, _drawingContext);
            subHeader.FontSize = 12;
            subHeader.FontWeight = BkFontWeight.Bold;
            // Centred horizontally at a fixed top of 78: with a page width of 800 and a text width
            // of 200, X = 400 - 100 = 300.
            subHeader.Location = new BkPoint(PageSize.Width / 2 - subHeader.TextWidth / 2, 78);
            subHeader.Width = subHeader.TextWidth;
            page.Elements.Add(subHeader);

            // Table width is the page width minus both paddings; the four columns add up to 35 +
            // 205 + 175 + 245 = 660.
            var table = new TableElement(PageSize.Width - Padding.Left - Padding.Right, _drawingContext);
            table.Location = new BkPoint(87, 106);
            table.AddColumn(new TableColumn("№\nп/п", 35));
            table.AddColumn(new TableColumn("Вид, марка, модель\nтранспортного средства,\nгод изготовления", 205));
            table.AddColumn(new TableColumn("Вид собственности", 175));
            table.AddColumn(new TableColumn("Место регистрации", 245));
            // Row 1 holds the column numbers 1–4 under the header texts, which the note lookup
            // below reads from row 0.
            table.AddCell(1, 0, "1", BkTextAlignment.Center, BkFontWeight.Normal, false, false);
            table.AddCell(1, 1, "2", BkTextAlignment.Center, BkFontWeight.Normal, false, false);
            table.AddCell(1, 2, "3", BkTextAlignment.Center, BkFontWeight.Normal, false, false);
            table.AddCell(1, 3, "4", BkTextAlignment.Center, BkFontWeight.Normal, false, false);
            // Space left for data rows below the header, with a 31 margin above the 720 limit: Y
            // 106 and header height 60 give 720 - (106 + 60 + 31) = 523.
            table.MaxRowHeight = 720 - (table.Location.Y + table.Height + 31);
            // Data rows start at row 4.
            table.FirstDataRowNumber = 4;
            page.Elements.Add(table);

            // Footnote 1 is anchored to the header text of column 2, the ownership column.
            var note = new NoteElement(table.Cells.FirstOrDefault(x => x.Row == 0 && x.Column == 2).Text, page, _drawingContext);
            note.Index = 1;
            note.Note = "Указывается вид собственности (индивидуальная, общая); для совместной собственности указываются иные лица (Ф.И.О. или наименование), в собственности которых находится имущество; для долевой собственности указывается доля лица, сведения об имуществе которого представляются";
            page.Notes.Add(note);

            return page;
        }

        protected override string GetXmlNode(object value)
        {
            var movable = (Movable)value;

            // XPath position() counts from 1, so the zero-based list index is shifted up by one.
            int index = PageData.Movable.IndexOf(movable) + 1;

            var result = Xml.SelectSingleNode(string.Format("//Собственность[position()={0}]", index));

            return result.OuterXml;
        }

        protected override string GetSectionIds()
        {
            // Adds seven id attributes from PageData after the base section ids, in this order.
            return base.GetSectionIds() +
                MakeAttribute("ЛАId", PageData.ЛАId) +
                MakeAttribute("ГАId", PageData.ГАId) +
                MakeAttribute("МСId", PageData.МСId) +
                MakeAttribute("СТId", PageData.СТId) +
                MakeAttribute("ВодТId", PageData.ВодТId) +
                MakeAttribute("ВозТId", PageData.ВозТId) +
                MakeAttribute("ИТСId", PageData.ИТСId);
        }

        protected override void CreateDataRow(object asset, int row, int index, TableElement table)
        {
            var movable = (Movable)asset;

            // Column 0 stays blank in data rows; the running index is printed in column 1 as
            // "index) description", for example "2) …".
            table.AddCell(row, 0, string.Empty, BkTextAlignment.Left, BkFontWeight.Bold, true);
            table.AddCell(row, 1, string.Format("{0}) {1}", index, movable.Description), BkTextAlignment.Left, BkFontWeight.Bold);
            table.AddCell(row, 2, movable.FormOfOwnership, BkTextAlignment.Left, BkFontWeight.Bold);
            table.AddCell(row, 3, movable.PlaceOfRegistration, BkTextAlignment.Left, BkFontWeight.Bold);
        }

        protected override void CreateSubHeaderRow(object type, TableElement table)
        {
            // The sub-heading goes one row below the highest row already in the table; its number
            // is the enum value plus one, so a type with value 1 is shown as 2.
            var row = table.Cells.Max(x => x.Row);
            table.AddCell(row + 1, 0, ((int)_type + 1).ToString(), BkTextAlignment.Center, BkFontWeight.Bold);
            table.AddCell(row + 1, 1, string.Format("{0}:", GetPrintableDescription(_type)), BkTextAlignment.Left);
            table.AddCell(row + 1, 2, string.Empty, BkTextAlignment.Center);
            table.AddCell(row + 1, 3, string.Empty, BkTextAlignment.Center);
        }

        protected override void CreateEmptyRow(TableElement table)
        {
            // The empty row goes after the last existing row; only column 1 gets the EmptyRow
            // text.
            var rowIndex = table.Cells.Max(x => x.Row) + 1;

            for (var i = 0; i < table.Columns.Count; ++i)
                table.AddCell(rowIndex, i, i == 1 ? EmptyRow : string.Empty, BkTextAlignment.Left, BkFontWeight.Normal, i == 0);
        }

        protected override string GetPrintableDescription<U>(U value)
        {
            base.GetPrintableDescription(value);

            // The value is converted to int with the current culture; 0–5 map to the six named
            // groups, and any other value falls through to the last label.
            int val = value.ToInt32(CultureInfo.CurrentCulture.NumberFormat);

            switch (val)
            {
                case 0:
                    return "Автомобили легковые";
                case 1:
                    return "Автомобили грузовые";
                case 2:
                    return "Мототранспортные средства";
                case 3:
                    return "Сельскохозяйственная техника";
                case 4:
                    return "Водный транспорт";
                case 5:
                    return "Воздушный транспорт";
            }
            return "Иные транспортные средства";
        }

        protected override void CreatePage()
        {
            // Nothing is produced when there is no data or no vehicle list.
            if (PageData != null && PageData.Movable != null)
            {
                // Passed by ref so AddContentToTable can replace the page when it starts a new
                // one.
                var page = InitNewPage(false, StartPage);

                // The order of these blocks sets the order of the groups in the printed table.
                _type = MovableTypes.Car;
                AddContentToTable(PageData.Movable.Where(x => x.Type == _type).ToList(), ref page);

                _type = MovableTypes.Truck;
                AddContentToTable(PageData.Movable.Where(x => x.Type == _type).ToList(), ref page);

                _type = MovableTypes.MotoVehicle;
                AddContentToTable(PageData.Movable.Where(x => x.Type == _type).ToList(), ref page);

                _type = MovableTypes.AgriculturalVehicle;
                AddContentToTable(PageData.Movable.Where(x => x.Type == _type).ToList(), ref page);

                _type = MovableTypes.WaterTransport;
                AddContentToTable(PageData.Movable.Where(x => x.Type == _type).ToList(), ref page);

                _type = MovableTypes.AirTransport;
                AddContentToTable(PageData.Movable.Where(x => x.Type == _type).ToList(), ref page);

                _type = MovableTypes.Other;
                AddContentToTable(PageData.Movable.Where(x => x.Type == _type).ToList(), ref page);

                // The closing tag is appended and the last page reported only when _pageBreak is
                // false after the final group.
                if (!_pageBreak)
                {
                    _xml += string.Format("</{0}>", Description);
                    this.OnPageCreated(page, _xml);
                }
            }
        }
    }
}
