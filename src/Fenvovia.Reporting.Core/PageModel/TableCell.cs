/*
 * A table cell that draws its own grid lines around its text with the table's drawing context.
 * Each cell draws its top edge (unless RowSpan is set) and its left edge. Cells in the last column
 * add the right edge, and cells in the highest row add the bottom edge. Height is the value fixed
 * by SetCellHeight or, when none is set, the tallest text in the row plus 16.
 */
using Fenvovia.Reporting.Contracts;
using Fenvovia.Reporting.Primitives;
using System.Linq;

namespace Fenvovia.Reporting.PageModel
{
    public class TableCell : PageElement
    {
        private int _cellHeight;
        public int Row { get; set; }
        public int Column { get; set; }
        public TextElement Text { get; set; }
        public TableElement Table { get; set; }
        public bool RowSpan { get; set; }

        public double FontSize
        {
            get
            {
                // A cell taller than the table's MaxRowHeight gets the smaller size of 6; every
                // other cell gets 9.5.
                if (Height > Table.MaxRowHeight) return MinFontSize;
                return MaxFontSize;
            }
        }
        public double MaxFontSize
        {
            get { return 9.5; }
        }
        public double MinFontSize
        {
            get { return 6; }
        }
        
        public override void Draw()
        {
            if (!RowSpan) Table.DrawingContext.DrawLine(new BkPen(BkBrush.Black, 0.5), Location, new BkPoint(Location.X + Width, Location.Y));
            Table.DrawingContext.DrawLine(new BkPen(BkBrush.Black, 0.5), Location, new BkPoint(Location.X, Location.Y + Height));
            Text.Draw();
            if (Column == Table.Columns.Count - 1)
            {
                Table.DrawingContext.DrawLine(new BkPen(BkBrush.Black, 0.5), new BkPoint(Location.X + Width, Location.Y), new BkPoint(Location.X + Width, Location.Y + Height));
            }
            // The bottom edge sits at the summed height of the cells that share this cell's row
            // and column.
            if (Row == Table.Cells.Max(x => x.Row))
            {
                //povuci do kolone, bez rowspan
                Table.DrawingContext.DrawLine(
                    new BkPen(BkBrush.Black, 0.5),
                    new BkPoint(Location.X, Location.Y + Table.Cells.Where(x => x.Column == Column && x.Row == Row).Sum(x => x.Height)),
                    new BkPoint(Location.X + Width, Location.Y + Table.Cells.Where(x => x.Column == Column && x.Row == Row).Sum(x => x.Height))
                );
            }
            
        }
        protected override double MeasureHeight()
        {
            // A value of zero means no height was fixed; for example, row texts 12 and 20 high
            // give a height of 36.
            if (_cellHeight != 0) return _cellHeight;
            //suopstavljam da ne mogu da se uhvate columns promjenljive i da je visina redova ista po svim kolonam
            return Table.Cells.Where(x => x.Row == Row).Max(x => x.Text.TextHeight) + 16;
        }
        public void SetCellHeight(int height)
        {
            _cellHeight = height;
        }
    }
}
