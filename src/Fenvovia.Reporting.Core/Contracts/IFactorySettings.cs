/*
 * Declares one factory call that builds formatted text from a string, font size and brush, bound
 * to a given drawing context.
 */
namespace Fenvovia.Reporting.Contracts
{
    using Fenvovia.Reporting.Primitives;

    public interface IFactorySettings
    {
        IFormattedText CreateFormattedText(string text, double fontSize, BkBrush brush, IDrawingContext drawingContext);
    }
}
