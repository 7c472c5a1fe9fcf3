/*
 * Describes text ready to draw: its string, font size, maximum width, alignment, weight, brush and
 * styled runs keyed by span. Width, height and long-word padding all take a drawing context, so
 * they are worked out against that context.
 */
namespace Fenvovia.Reporting.Contracts
{
    using Fenvovia.Reporting.Primitives;
    using System.Collections.Generic;

    public interface IFormattedText
    {
        string Text { get; }
        double FontSize { get; }
        double MaxTextWidth { get; }
        BkTextAlignment TextAlignment { get; }
        BkFontWeight FontWeight { get; }
        BkBrush Brush { get; }

        Dictionary<BkSpan, BkTextRun> TextRuns { get; }

        double Width(IDrawingContext drawingContext);
        double Height(IDrawingContext drawingContext);

        double Dpi();

        void StuffLongWordsWithSpaces(IDrawingContext drawingContext);
    }
}
