/*
 * Immutable set of four edge values; the constructor takes them in left, top, right, bottom order.
 */
using Fenvovia.Reporting.Contracts;

namespace Fenvovia.Reporting.Primitives
{
    public struct BkThickness
    {
        public BkThickness(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Bottom { get; }
        public double Left { get; }
        public double Right { get; }
        public double Top { get; }
    }
}
