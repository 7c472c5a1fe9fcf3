/*
 * Draws a footnote marker after a text element and, when Note is set, the note itself near the
 * bottom of the page. A positive Index draws the number, 4 points smaller than the text, just
 * after the end of the text's last line. Note draws that number again with the note text, stacked
 * above the notes that have higher indices.
 */
using Norrivio.Xsb.Model;
using Fenvovia.Reporting.Contracts;
using Fenvovia.Reporting.Primitives;
using System.Linq;

namespace Fenvovia.Reporting.PageModel
{
    public class NoteElement
    {
        protected IDrawingContext _drawingContext;
        public int Index { get; set; }
        public string Note { get; set; }
        public TextElement Text { get; private set; }
        public IPage Page { get; private set; }
        public double NoteHeight { get; private set; }
        public NoteElement(TextElement text, IPage page, IDrawingContext drawingContext)
        {
            _drawingContext = drawingContext;
            Text = text;
            Page = page;
        }
        public void Draw()
        {
            if (Index > 0)
            {
                var indexText = new TextElement(string.Empty, Index.ToString(), string.Empty, _drawingContext)
                { FontWeight = Text.FontWeight, FontSize = Text.FontSize - 4 };
                var lineHeight = Text.getLineHeight();
                // The line count is truncated, so a height of 30 with a line height of 12 gives 2.
                var lineCount = (int)(Text.Height / lineHeight);
                var lastLineWidth = Text.TextWidth;
                if (lineCount > 1)
                {
                    var lineWidths = Text.GetLinesWidths();
                    // Centred text ends at half the box width plus half the last line's width;
                    // other text ends at that line's width.
                    lastLineWidth = (Text.TextAlignment == BkTextAlignment.Center ? ((Text.TextWidth / 2) - (lineWidths[lineWidths.Length - 1] / 2)) + lineWidths[lineWidths.Length - 1] : lineWidths[lineWidths.Length - 1]);
                }
                // With one line the marker stays on the top line; otherwise it drops by the text
                // height minus one line.
                indexText.Location = new BkPoint(Text.Location.X + lastLineWidth + 2, Text.Location.Y + (Text.Height - lineHeight) * (lineCount == 1 ? 0 : 1));
                indexText.Draw();
            }
            if (Note != null)
            {
                var noteRow = new TextElement(string.Empty, Index.ToString(), string.Empty, _drawingContext) { FontSize = 5, Width = 5 };
                var noteText = new TextElement(string.Empty, $"{Note}.", string.Empty, _drawingContext);
                noteText.FontSize = 7;
                noteText.Width = 535;
                NoteHeight = noteText.Height;
                // NoteHeight is only set by Draw, so notes with a higher Index must draw first for
                // this offset to include them.
                var notesBelowHeight = Page.Notes.Where(x => x.Index > Index).Sum(x => x.NoteHeight);
                noteText.Location = new BkPoint(Page.Padding.Left + 5 - 20, Page.PageSize.Height - 38 - notesBelowHeight - noteText.Height);
                noteRow.Location = new BkPoint(Page.Padding.Left - 20, Page.PageSize.Height - 38 - notesBelowHeight - noteText.Height);
                noteRow.Draw();
                noteText.Draw();
            }
        }
    }
}
