/*
 * Image rotation choices passed to IDrawingContext.DrawImage, in quarter turns.
 */
namespace Fenvovia.Reporting.Primitives
{
    public enum BkRotation
    {
        Rotate0,
        Rotate90,
        Rotate180,
        Rotate270
    }
}
