/*
 * Immutable rectangle built from an origin and a size; Right and Bottom add Width and Height, so X
 * 10 with Width 30 gives Right 40.
 */
namespace Fenvovia.Reporting.Primitives
{
    public struct BkRect
    {
        public BkRect(double x, double y, double width, double height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public double X { get; }
        public double Y { get; }
        public double Width { get; }
        public double Height { get; }

        public double Left => X;
        public double Top => Y;
        public double Right => X + Width;
        public double Bottom => Y + Height;
    }
}
