/*
 * Immutable column description that pairs a header text with a whole-number width.
 */
namespace Fenvovia.Reporting.PageModel
{
    public class TableColumn
    {
        public string Header { get; private set; }
        public int Width { get; private set; }
        public TableColumn(string header, int width)
        {
            Header = header;
            Width = width;
        }
    }
}
