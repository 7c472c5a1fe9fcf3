/*
 * Mutable point with settable X and Y, the origin type IDrawingContext.DrawText takes.
 */
namespace Fenvovia.Reporting.Contracts
{
    public interface IPoint
    {
        double X { get; set; }
        double Y { get; set; }
    }
}
