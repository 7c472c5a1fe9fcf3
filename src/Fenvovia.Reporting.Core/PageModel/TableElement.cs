/*
 * Lays out a grid of text cells whose positions are fixed when each cell is created. A cell's left
 * edge is the sum of the widths of cells already in its row to the left, and its top is the sum of
 * the heights of cells already above it in its column. Columns must therefore be added first, each
 * adding its header cell in row 0, and data cells must be added row by row from left to right.
 * Later changes do not move cells already placed, and Draw draws every cell in insertion order.
 */
using System.Collections.Generic;
using System.Linq;
using Fenvovia.Reporting.Contracts;
using Fenvovia.Reporting.Primitives;

namespace Fenvovia.Reporting.PageModel
{
    public class TableElement : PageElement
    {
        public List<TableColumn> Columns { get; private set; }

        public List<TableCell> Cells { get; private set; }

        public int RowCount
        {
            // Returns the largest row index, not the number of rows: rows 0 to 3 give 3. With no
            // cells, Max throws InvalidOperationException.
            get { return Cells.Max(x => x.Row); }
        }

        public int ColumnCount
        {
            get { return Columns.Count; }
        }

        public double MaxRowHeight { get; set; }

        public int FirstDataRowNumber { get; set; }

        public TableElement(double width, IDrawingContext drawingContext)
        {
            _drawingContext = drawingContext;
            Width = width;
            Columns = new List<TableColumn>();
            Cells = new List<TableCell>();
            FirstDataRowNumber = 3;
        }

        /// <summary>
        /// Height comes from the first column only, so a row is counted only if it has a cell in
        /// column 0.
        /// </summary>
        protected override double MeasureHeight()
        {
            return Cells.Where(x => x.Column == 0).Sum(x => x.Height);
        }

        /// <summary>
        /// Both shorter overloads use font size 10.
        /// </summary>
        public void AddCell(int row, int column, string value, BkTextAlignment textAlignment, BkFontWeight fontWeight, bool rowSpan, bool topAlignment = false)
        {
            AddCell(row, column, value, textAlignment, fontWeight, 10.0, rowSpan, topAlignment);
        }

        public void AddCell(int row, int column, string value, BkTextAlignment textAlignment = BkTextAlignment.Center, BkFontWeight fontWeight = BkFontWeight.Normal) => AddCell(row, column, value, textAlignment, fontWeight, false);

        public void AddCell(int row, int column, string value, BkTextAlignment textAlignment, BkFontWeight fontWeight, double fontSize, bool rowSpan = false, bool topAlignment = false)
        {
            TableCell cell = CreateCell(row, column, value);
            cell.Text.FontSize = fontSize;
            // Columns[column] throws if that column has not been added yet. The text is 10
            // narrower than the cell, matching the 5-unit left inset set in CreateCell.
            cell.Width = Columns[column].Width;
            cell.Text.Width = Columns[column].Width - 10;
            cell.Text.TextAlignment = textAlignment;
            cell.Text.FontWeight = fontWeight;
            cell.RowSpan = rowSpan;
            Cells.Add(cell);
            cell.Text.FontSize = cell.FontSize;
            // Centres the text vertically unless topAlignment is set: a cell 30 high with text 14
            // high puts the text 8 below the cell top.
            cell.Text.Location = new BkPoint(cell.Location.X + 5.0, cell.Location.Y + (topAlignment ? 8.0 : cell.Height / 2.0 - cell.Text.TextHeight / 2.0));
        }

        public double GetRowHeight(int rowIndex)
        {
            // Throws InvalidOperationException when the row has no cells.
            return Cells.Where(x => x.Row == rowIndex).Max(x => x.Height);
        }

        public void RemoveRow(int rowIndex)
        {
            // The remaining cells keep their positions; nothing is shifted up.
            Cells.RemoveAll(x => x.Row == rowIndex);
        }

        public List<TableCell> GetRow(int rowIndex)
        {
            return Cells.Where(x => x.Row == rowIndex).ToList();
        }

        public void AddColumn(TableColumn column)
        {
            Columns.Add(column);
            TableCell cell = CreateCell(0, Columns.Count - 1, column.Header);
            cell.Width = column.Width;
            // Header text gets 4 more than its measured width and is centred horizontally, 3 below
            // the cell top.
            cell.Text.Width = cell.Text.TextWidth + 4.0;
            cell.Text.Location = new BkPoint(cell.Location.X + cell.Width / 2.0 - cell.Text.TextWidth / 2.0, cell.Location.Y + 3.0);
            cell.Text.TextAlignment = BkTextAlignment.Center;
            Cells.Add(cell);
            // Rows may use the space down to 720, less the table's current bottom edge.
            MaxRowHeight = 720.0 - (Location.Y + Height);
        }

        private TableCell CreateCell(int row, int column, string text)
        {
            var tableCell = new TableCell();
            tableCell.Row = row;
            tableCell.Column = column;
            tableCell.Text = new TextElement(string.Empty, text, string.Empty, _drawingContext);
            tableCell.Table = (TableElement)this.MemberwiseClone();
            // The sums use only the cells present now, so a cell added out of order is placed
            // against whatever exists at that moment.
            double left = Cells.Where(x => x.Column < column && x.Row == row).Sum(x => x.Width);
            double top = Cells.Where(x => x.Row < row && x.Column == column).Sum(x => x.Height);
            tableCell.Location = new BkPoint(Location.X + left, Location.Y + top);
            tableCell.Text.Location = new BkPoint(tableCell.Location.X + 5.0, tableCell.Location.Y + 3.0);
            return tableCell;
        }

        public override void Draw()
        {
            foreach (TableCell cell in Cells)
            {
                cell.Draw();
            }
        }

        public IDrawingContext DrawingContext
        {
            get { return _drawingContext; }
        }
    }
}
