/*
 * A mutable two-coordinate point implementing IPoint; Offset adds the given deltas to X and Y of
 * this value in place.
 */
using Fenvovia.Reporting.Contracts;

namespace Fenvovia.Reporting.Primitives
{
    public struct BkPoint : IPoint
    {
        public BkPoint(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }

        public void Offset(double offsetX, double offsetY)
        {
            X += offsetX;
            Y += offsetY;
        }
    }
}
