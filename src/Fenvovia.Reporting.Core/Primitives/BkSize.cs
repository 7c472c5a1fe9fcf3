/*
 * Immutable width and height pair implementing ISize; BkFormattedText returns it for cached
 * measurements.
 */
using Fenvovia.Reporting.Contracts;

namespace Fenvovia.Reporting.Primitives
{
    public struct BkSize : ISize
    {
        public BkSize(double width, double height)
        {
            Width = width;
            Height = height;
        }

        public double Width { get; }
        public double Height { get; }
    }
}
