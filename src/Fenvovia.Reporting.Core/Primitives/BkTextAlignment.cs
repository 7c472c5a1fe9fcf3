/*
 * Horizontal text alignment choices used for table cells and formatted text.
 */
namespace Fenvovia.Reporting.Primitives
{
    public enum BkTextAlignment
    {
        Left,
        Right,
        Center,
        Justify,
    }
}
