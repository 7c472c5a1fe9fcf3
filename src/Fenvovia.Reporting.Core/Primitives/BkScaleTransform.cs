/*
 * Immutable scale transform with separate X and Y factors and a center point.
 */
namespace Fenvovia.Reporting.Primitives
{
    public class BkScaleTransform : BkTransform
    {
        public BkScaleTransform(double scaleX, double scaleY, double centerX, double centerY)
        {
            ScaleX = scaleX;
            ScaleY = scaleY;
            CenterX = centerX;
            CenterY = centerY;
        }
        /// <summary>
        /// Leaving out the center sets it to (0, 0).
        /// </summary>
        public BkScaleTransform(double scaleX, double scaleY) : this(scaleX, scaleY, 0, 0)
        {
        }

        public double CenterX { get; }
        public double CenterY { get; }
        public double ScaleX { get; }
        public double ScaleY { get; }
    }
}
