namespace Fenvovia.Reporting.Contracts
{
    using Fenvovia.Reporting.Primitives;

    public interface IFactorySettings
    {
        IFormattedText CreateFormatedText(string text, double fontSize, BkBrush brush, IDrawingContext drawingContext);
    }
}
