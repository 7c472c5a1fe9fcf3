/*
 * Immutable stroke description: a brush, a line thickness and whether the line is dotted, which
 * defaults to false.
 */
namespace Fenvovia.Reporting.Primitives
{
    public struct BkPen
    {
        public BkPen(BkBrush brush, double thickness, bool isDot = false)
        {
            Brush = brush;
            Thickness = thickness;
            IsDot = isDot;
        }

        public BkBrush Brush { get; }
        public double Thickness { get; }
        public bool IsDot { get; }
    }
}
