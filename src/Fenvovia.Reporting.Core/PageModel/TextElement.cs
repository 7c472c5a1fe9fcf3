/*
 * Draws one piece of text with an optional prefix to its left and an optional underline with a
 * small caption beneath, and measures it the same way it draws it. Measuring and drawing both go
 * through GetFormattedText. That method takes shared objects from FTextCache, except when the
 * element's own text is handled with FormattedTextSettings; then it builds a fresh object with the
 * per-range styles. The main text starts after the prefix width plus a gap of 10 and wraps within
 * what is left of Width. TableElement and the factories read TextWidth and TextHeight to position
 * elements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fenvovia.Reporting.Contracts;
using Fenvovia.Reporting.Primitives;

namespace Fenvovia.Reporting.PageModel
{
    public class TextElement : PageElement
    {
        private readonly string _prefix;

        private string _text;

        private readonly string _underlineText;

        public float RotationDegrees { get; set; }

        public string Prefix
        {
            get { return _prefix; }
        }

        public string UnderlineText
        {
            get { return _underlineText; }
        }

        /// <summary>
        /// Measures the prefix at normal weight, then the text wrapped to Width minus the prefix
        /// and the gap; Width 200 with a prefix 30 wide gives a wrap width of 160. An empty text is
        /// measured as a two-letter sample, so the result never collapses to zero.
        /// </summary>
        public double TextWidth
        {
            get
            {
                BkSize bkSize = MeasureText(Prefix, FontSize, BkFontWeight.Normal, 0.0);
                int prefixGap = ((bkSize.Width > 0.0) ? 10 : 0);
                double textMaxWidth = Width - bkSize.Width - prefixGap;
                return MeasureText(string.IsNullOrEmpty(Text) ? "Рр" : Text, FontSize, FontWeight, textMaxWidth).Width;
            }
        }

        /// <summary>
        /// Uses the same layout as TextWidth but returns the height, which grows with the number of
        /// wrapped lines. Here the prefix is measured with the element's FontWeight.
        /// </summary>
        public double TextHeight
        {
            get
            {
                BkSize bkSize = MeasureText(Prefix, FontSize, FontWeight, 0.0);
                int prefixGap = ((bkSize.Width > 0.0) ? 10 : 0);
                double textMaxWidth = Width - bkSize.Width - prefixGap;
                return MeasureText(string.IsNullOrEmpty(Text) ? "Рр" : Text, FontSize, FontWeight, textMaxWidth).Height;
            }
        }

        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        public bool UnderlinePrefix { get; set; }

        public FormattedTextSettings[] FormattedTextSettings { get; set; }

        public bool NeedSeparator { get; set; }

        public BkTextAlignment TextAlignment { get; set; }

        public BkFontWeight FontWeight { get; set; }

        public double FontSize { get; set; }

        public BkBrush Brush { get; set; }

        /// <summary>
        /// Null arguments become empty strings. NeedSeparator starts true only when an underline
        /// caption is given. The defaults are left-aligned, normal weight, size 10 and black.
        /// </summary>
        public TextElement(string prefix, string text, string underlineText, IDrawingContext drawingContext)
        {
            _prefix = ((prefix != null) ? prefix : string.Empty);
            _text = ((text != null) ? text : string.Empty);
            _underlineText = ((underlineText != null) ? underlineText : string.Empty);
            FormattedTextSettings = null;
            NeedSeparator = !string.IsNullOrEmpty(underlineText);
            UnderlinePrefix = true;
            TextAlignment = BkTextAlignment.Left;
            FontWeight = BkFontWeight.Normal;
            FontSize = 10.0;
            Brush = BkBrush.Black;
            _drawingContext = drawingContext;
        }

        private BkFormattedText GetFormattedText(string text, double fontSize, BkFontWeight fontWeight, double maxTextWidth, BkBrush brush, BkTextAlignment alignment, FormattedTextSettings[] settings)
        {
            // Per-range styles apply only when the string is the element's own text. The prefix
            // and caption always take the cached path; a line from GetLinesWidths skips the cache
            // only when Text has no line breaks.
            if (text == Text && settings != null)
            {
                BkFormattedText bkFormattedText = new BkFormattedText(text, fontSize * 96.0 / 72.0, brush);
                if (maxTextWidth > 0.0)
                {
                    bkFormattedText.MaxTextWidth = maxTextWidth;
                }
                bkFormattedText.SetFontWeight(fontWeight);
                bkFormattedText.Trimming = BkTextTrimming.None;
                bkFormattedText.TextAlignment = alignment;
                // Each setting overrides size, weight and style for Count characters starting at
                // StartIndex; underline is applied only when it is requested.
                foreach (FormattedTextSettings formattedTextSettings in settings)
                {
                    bkFormattedText.SetFontSize(formattedTextSettings.FontSize * 96.0 / 72.0, formattedTextSettings.StartIndex, formattedTextSettings.Count);
                    bkFormattedText.SetFontWeight(formattedTextSettings.FontWeight, formattedTextSettings.StartIndex, formattedTextSettings.Count);
                    bkFormattedText.SetFontStyle(formattedTextSettings.FontStyle, formattedTextSettings.StartIndex, formattedTextSettings.Count);
                    if (formattedTextSettings.TextDecoration == BkTextDecoration.Underline)
                    {
                        bkFormattedText.SetTextDecorations(formattedTextSettings.TextDecoration, formattedTextSettings.StartIndex, formattedTextSettings.Count);
                    }
                }
                return bkFormattedText;
            }
            return FTextCache.Instance.GetFormattedText(text, fontSize, fontWeight, maxTextWidth, brush, alignment);
        }

        /// <summary>
        /// Width and height are both computed against this element's drawing context.
        /// </summary>
        private BkSize MeasureText(string text, double fontSize, BkFontWeight fontWeight, double maxTextWidth)
        {
            BkFormattedText formattedText = GetFormattedText(text, fontSize, fontWeight, maxTextWidth, Brush, TextAlignment, FormattedTextSettings);
            return new BkSize(formattedText.Width(_drawingContext), formattedText.Height(_drawingContext));
        }

        /// <summary>
        /// The height is the wrapped text plus, when an underline is shown, the size-6 caption and
        /// a 2-unit gap. Any failure is rethrown inside an exception carrying this method's name.
        /// </summary>
        protected override double MeasureHeight()
        {
            try
            {
                BkSize bkSize = MeasureText(Prefix, FontSize, FontWeight, 0.0);
                int prefixGap = ((bkSize.Width > 0.0) ? 10 : 0);
                double textMaxWidth = Width - bkSize.Width - prefixGap;
                BkSize textSize = MeasureText(string.IsNullOrEmpty(Text) ? "Рр" : Text, FontSize, FontWeight, textMaxWidth);
                // The caption is measured even when NeedSeparator is false, but its height is
                // added only when it is true.
                BkSize underlineTextSize = MeasureText(string.IsNullOrEmpty(UnderlineText) ? "Рр" : UnderlineText, 6.0, BkFontWeight.Normal, Width);
                return textSize.Height + (NeedSeparator ? (underlineTextSize.Height + 2.0) : 0.0);
            }
            catch (Exception inner)
            {
                throw new Exception("MeasureHeight", inner);
            }
        }

        /// <summary>
        /// A maxTextWidth of 0 means no wrapping.
        /// </summary>
        private void DrawText(string text, double fontSize, BkFontWeight fontWeight, BkTextAlignment alignment, BkPoint point, double maxTextWidth)
        {
            DrawText(null, text, fontSize, fontWeight, alignment, Brush, point, maxTextWidth);
        }

        private void DrawText(string text, double fontSize, BkFontWeight fontWeight, BkTextAlignment alignment, BkPoint point)
        {
            DrawText(text, fontSize, fontWeight, alignment, point, 0.0);
        }

        private void DrawText(FormattedTextSettings[] settings, string text, double fontSize, BkFontWeight fontWeight, BkTextAlignment alignment, BkBrush brush, BkPoint point, double maxTextWidth)
        {
            BkFormattedText formattedText = GetFormattedText(text, fontSize, fontWeight, maxTextWidth, brush, alignment, settings);
            _drawingContext.DrawText(formattedText, point, RotationDegrees);
        }

        public double[] GetLinesWidths()
        {
            // Each line is measured on its own, wrapped to TextWidth and left-aligned, so the
            // array has one entry per line separated by '\n'.
            string[] lines = _text.Split('\n');
            List<double> list = new List<double>();
            foreach (string text in lines)
            {
                BkFormattedText formattedText = GetFormattedText(text, FontSize, FontWeight, TextWidth, Brush, BkTextAlignment.Left, FormattedTextSettings);
                list.Add(formattedText.Width(_drawingContext));
            }
            return list.ToArray();
        }

        public override void Draw()
        {
            // The prefix is measured at normal weight, the same weight it is drawn in.
            BkSize bkSize = MeasureText(Prefix, FontSize, BkFontWeight.Normal, 0.0);
            int prefixGap = ((bkSize.Width > 0.0) ? 10 : 0);
            if (!string.IsNullOrEmpty(Prefix))
            {
                // Estimates the line count as the number of prefix heights that fit in the text
                // height; the point below sets the prefix's vertical offset. Text 40 high with a
                // prefix 15 high gives 2 lines of 20 and an offset of 7.5, while lines exactly as
                // tall as the prefix give an offset of 0.
                int lineCount = (int)(TextHeight / bkSize.Height);
                BkPoint point = new BkPoint(Location.X, Location.Y + ((TextHeight - (TextHeight / lineCount - bkSize.Height)) / lineCount - bkSize.Height + TextHeight / lineCount - bkSize.Height));
                DrawText(Prefix, FontSize, BkFontWeight.Normal, TextAlignment, point);
            }
            // Without per-range settings the main text goes through the cache. Both branches draw
            // it after the prefix and gap and wrap it to the remaining width.
            if (FormattedTextSettings == null)
            {
                DrawText(Text, FontSize, FontWeight, TextAlignment, new BkPoint(Location.X + bkSize.Width + prefixGap, Location.Y), Width - prefixGap - bkSize.Width);
            }
            else
            {
                DrawText(FormattedTextSettings, Text, FontSize, FontWeight, TextAlignment, Brush, new BkPoint(Location.X + bkSize.Width + prefixGap, Location.Y), Width - prefixGap - bkSize.Width);
            }
            if (NeedSeparator)
            {
                // The rule sits 2 below the text, and the size-6 caption sits 4 below it. With
                // UnderlinePrefix false, both start after the prefix and a gap of 10 instead of at
                // the left edge.
                _drawingContext.DrawLine(new BkPen(BkBrush.Black, 0.5, false), new BkPoint(Location.X + (UnderlinePrefix ? 0.0 : (bkSize.Width + 10.0)), Location.Y + TextHeight + 2.0), new BkPoint(Location.X + Width, Location.Y + TextHeight + 2.0));
                DrawText(UnderlineText, 6.0, BkFontWeight.Normal, BkTextAlignment.Center, new BkPoint(Location.X + (UnderlinePrefix ? 0.0 : (bkSize.Width + 10.0)), Location.Y + TextHeight + 4.0), Width - prefixGap - (UnderlinePrefix ? 0.0 : (bkSize.Width - 10.0)));
            }
        }

        public double getLineHeight()
        {
            // Returns the height of one line holding a capital letter at the current size and
            // normal weight, without wrapping.
            return MeasureText("M", FontSize, BkFontWeight.Normal, 0.0).Height;
        }

        /// <summary>
        /// Makes a shallow copy, so the clone shares the FormattedTextSettings array and the
        /// drawing context with the original.
        /// </summary>
        public new object Clone()
        {
            return MemberwiseClone();
        }
    }
}
