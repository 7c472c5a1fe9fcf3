/*
 * Immutable rotation transform that holds an angle together with the X and Y of its center.
 */
namespace Fenvovia.Reporting.Primitives
{
    public class BkRotateTransform : BkTransform
    {
        public BkRotateTransform(double angle, double centerX, double centerY)
        {
            Angle = angle;
            CenterX = centerX;
            CenterY = centerY;
        }

        public double Angle { get; }
        public double CenterX { get; }
        public double CenterY { get; }
    }
}
