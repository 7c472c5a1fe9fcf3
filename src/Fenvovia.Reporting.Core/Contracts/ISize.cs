/*
 * Read-only width and height, the result type of IDrawingContext.MeasureText.
 */
namespace Fenvovia.Reporting.Contracts
{
    public interface ISize
    {
        double Width { get; }
        double Height { get; }
    }
}
