using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Numerics;
using Fenvovia.Reporting.Contracts;
using Fenvovia.Reporting.Primitives;
using SixLabors.Fonts;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Drawing.Processing;
using SixLabors.ImageSharp.Formats.Png;
using SixLabors.ImageSharp.Formats.Tiff;
using SixLabors.ImageSharp.Formats.Tiff.Constants;
using SixLabors.ImageSharp.Metadata;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;

namespace Fenvovia.Reporting {
    /// <summary>
    /// Draws pages on an ImageSharp canvas at <see cref="ImageSharpUtils.Dpi"/>; callers work in page units (1/96 inch).
    /// A page starts with <see cref="PushGuidelineSet"/> (PageVisualExt.Render opens every page with it and never pops):
    /// the transform stack is cleared there, and the first drawing call after it makes a fresh white canvas of the
    /// control's page size at the scale then pushed.
    /// </summary>
    public class ImageSharpDrawingContext : IDrawingContext {
        /// <summary>
        /// Page units are 1/96 inch, so this scale is 300 / 96 = 3.125, the same factor as
        /// ImageSharpUtils.Scale; ScaleIn and ScaleOut convert at this scale and must change with
        /// it.
        /// </summary>
        private static readonly Matrix3x2 PageToPixels = Matrix3x2.CreateScale(ImageSharpUtils.Dpi / 96);

        private readonly ImageSharpDeclarationControl _control;
        private readonly FontFamily _fontFamily;
        private readonly float _lineSpacing;
        /// <summary>
        /// Fonts are cached by canvas pixel size and style, so text runs of the same size and style
        /// share one Font.
        /// </summary>
        private readonly Dictionary<(float, FontStyle), Font> _fonts = new Dictionary<(float, FontStyle), Font>();
        /// <summary>
        /// Each entry is the whole page-to-canvas matrix, already multiplied out, so Pop only has
        /// to drop the top entry.
        /// </summary>
        private readonly Stack<Matrix3x2> _transforms = new Stack<Matrix3x2>();
        private Image<Rgb24> _canvas;

        public ImageSharpDrawingContext(ImageSharpDeclarationControl control) {
            _control = control;
            _fontFamily = control.FontFamily;
            // WPF spaces lines by the font's line height (ascent + descent + gap); Fonts uses the em size times this.
            var metrics = GetFont(1, FontStyle.Regular).FontMetrics;
            // Example: a line height of 2304 font units in a 2048-unit em gives a spacing of
            // 1.125.
            _lineSpacing = (float)metrics.HorizontalMetrics.LineHeight / metrics.UnitsPerEm;
        }

        public byte UserColor1 { get; set; }

        public byte UserColor2 { get; set; }

        public byte UserColor3 { get; set; }

        public OutputFormat OutputFileFormat { get; set; }

        /// <summary>
        /// With nothing pushed, drawing still maps page units at 300 DPI.
        /// </summary>
        private Matrix3x2 Transform => _transforms.Count > 0 ? _transforms.Peek() : PageToPixels;

        /// <summary>Canvas pixels per page unit under the current transform.</summary>
        private float PixelsPerUnit => (float)Math.Sqrt(Math.Abs(Transform.GetDeterminant()));

        /// <summary>
        /// The canvas is made lazily and sized once, at the scale in force at the first drawing
        /// call; a scale pushed later does not resize it. Saving a page with nothing drawn gives a
        /// blank white page.
        /// </summary>
        private Image<Rgb24> Canvas {
            get {
                if (_canvas == null) {
                    var scale = PixelsPerUnit;
                    // Example: a page 816 units wide (8.5 inch) at scale 3.125 gives 2550 pixels.
                    _canvas = new Image<Rgb24>((int)Math.Round(_control.PageWidth * scale), (int)Math.Round(_control.PageHeight * scale),
                        Color.White.ToPixel<Rgb24>());
                    // The image files carry 300 DPI, so they print at the page's physical size.
                    _canvas.Metadata.ResolutionUnits = PixelResolutionUnit.PixelsPerInch;
                    _canvas.Metadata.HorizontalResolution = ImageSharpUtils.Dpi;
                    _canvas.Metadata.VerticalResolution = ImageSharpUtils.Dpi;
                }
                return _canvas;
            }
        }

        public void PushGuidelineSet(double[] guidelinesX, double[] guidelinesY) {
            // Start of a page. Guidelines only snap WPF's antialiased lines to pixels; this canvas is not antialiased.
            _transforms.Clear();
            // The previous page's canvas is dropped here, so it must be saved before the next page
            // starts.
            _canvas?.Dispose();
            _canvas = null;
            // This entry takes the place of the PageToPixels fallback. Anything left on the stack
            // by the last page is discarded by the Clear above.
            _transforms.Push(PageToPixels);
        }

        /// <summary>
        /// The new matrix applies the local scale or rotation first and then the current transform.
        /// Only scale and rotation are accepted; any other transform, or null, throws.
        /// </summary>
        public void PushTransform(BkTransform transform) {
            switch (transform) {
                case BkScaleTransform scale:
                    _transforms.Push(Matrix3x2.CreateScale((float)scale.ScaleX, (float)scale.ScaleY,
                        new Vector2((float)scale.CenterX, (float)scale.CenterY)) * Transform);
                    break;
                case BkRotateTransform rotate:
                    _transforms.Push(Matrix3x2.CreateRotation((float)(rotate.Angle * Math.PI / 180),
                        new Vector2((float)rotate.CenterX, (float)rotate.CenterY)) * Transform);
                    break;
                default:
                    throw new ArgumentException($"Unsupported transform {transform?.GetType().Name}.", nameof(transform));
            }
        }

        /// <summary>
        /// Popping the page's own entry falls back to PageToPixels rather than failing.
        /// </summary>
        public void Pop() {
            if (_transforms.Count == 0)
                throw new InvalidOperationException("Pop without a matching Push.");
            _transforms.Pop();
        }

        /// <summary>
        /// The returned size is that of the rotated image in page units at scale 1. Example: 625
        /// pixels wide gives 200 units.
        /// </summary>
        public BkSize DrawImage(byte[] imageBytes, BkPoint location, BkRotation rotate) {
            using (var image = Image.Load<Rgb24>(imageBytes)) {
                image.Mutate(x => x.Rotate(rotate.ToImageSharpRotation()));
                // The bitmaps are made at the canvas resolution: one image pixel is one canvas pixel at scale 1.
                var size = new BkSize(image.Width, image.Height).ScaleOut();
                // Under PageToPixels alone this is 1, so the image is not resampled. The 0.001
                // tolerance absorbs float error. Nearest-neighbour keeps the bar edges hard, and
                // the Math.Max calls keep the size at least one pixel.
                var scale = PixelsPerUnit / PageToPixels.M11;
                if (Math.Abs(scale - 1) > 0.001)
                    image.Mutate(x => x.Resize(Math.Max(1, (int)Math.Round(image.Width * scale)),
                        Math.Max(1, (int)Math.Round(image.Height * scale)), KnownResamplers.NearestNeighbor));
                // Only the corner goes through the transform; a pushed rotation moves the image
                // but does not turn it, and turning comes from the rotate argument.
                var corner = ToCanvas(location);
                var target = new Point((int)Math.Round(corner.X), (int)Math.Round(corner.Y));
                // An image wholly off the canvas is not drawn, but its size is still returned.
                if (Canvas.Bounds().IntersectsWith(new Rectangle(target, image.Size())))
                    Canvas.Mutate(x => x.DrawImage(image, target, 1f));
                return size;
            }
        }

        public void DrawLine(BkPen pen, BkPoint point0, BkPoint point1) {
            Canvas.DrawLine(ToPen(pen), ToCanvas(point0), ToCanvas(point1));
        }

        public void DrawRectangle(BkBrush? brush, BkPen? pen, BkRect rectangle) {
            // Each corner is transformed on its own, so a rotated rectangle stays an exact
            // quadrilateral.
            var corners = new[] {
                ToCanvas(new BkPoint(rectangle.Left, rectangle.Top)), ToCanvas(new BkPoint(rectangle.Right, rectangle.Top)),
                ToCanvas(new BkPoint(rectangle.Right, rectangle.Bottom)), ToCanvas(new BkPoint(rectangle.Left, rectangle.Bottom))
            };
            if (brush.HasValue)
                Canvas.Fill(brush.ToImageSharpBrush(this), new[] { corners });
            if (pen.HasValue) {
                var imageSharpPen = ToPen(pen.Value);
                // The modulo closes the outline from the last corner back to the first.
                for (var i = 0; i < corners.Length; i++)
                    Canvas.DrawLine(imageSharpPen, corners[i], corners[(i + 1) % corners.Length]);
            }
        }

        public void DrawText(IFormattedText formattedText, IPoint origin, float RotationDegrees = 0) {
            // This runs before the layout is built, so the layout sees its changes to the text.
            formattedText.StuffLongWordsWithSpaces(this);
            var options = CreateTextOptions(formattedText, out var text);
            // Layout pixels -> page units, turned about the origin, placed there, then through the page's transform.
            var transform = Matrix3x2.CreateScale(1 / PageToPixels.M11)
                * Matrix3x2.CreateRotation((float)(RotationDegrees * Math.PI / 180))
                * Matrix3x2.CreateTranslation((float)origin.X, (float)origin.Y) * Transform;
            Canvas.DrawText(options, text, formattedText.Brush.ToImageSharpBrush(this), transform);
        }

        public ISize MeasureText(IFormattedText formattedText) {
            var options = CreateTextOptions(formattedText, out var text);
            var size = TextMeasurer.MeasureAdvance(text, options);
            // The measure ignores the current transform. Example: 312.5 layout pixels give 100
            // page units.
            return new BkSize(size.Width, size.Height).ScaleOut();
        }

        public void Save(Stream stream) {
            // Every brush is a grey (the user colours too) and the barcodes are black and white: 8-bit grey files
            // lose nothing and are written about twice as fast.
            if (OutputFileFormat == OutputFormat.Tiff)
                Canvas.SaveAsTiff(stream, new TiffEncoder { Compression = TiffCompression.Deflate, BitsPerPixel = TiffBitsPerPixel.Bit8 });
            else
                Canvas.SaveAsPng(stream, new PngEncoder { ColorType = PngColorType.Grayscale, BitDepth = PngBitDepth.Bit8 });
        }

        public void Save(string filename) {
            // File.Create overwrites an existing file.
            using (var stream = File.Create(filename)) {
                Save(stream);
            }
        }

        private PointF ToCanvas(BkPoint point) {
            return Vector2.Transform(new Vector2((float)point.X, (float)point.Y), Transform);
        }

        private Pen ToPen(BkPen pen) {
            var brush = pen.Brush.ToImageSharpBrush(this);
            // Example: a thickness of 1 unit at scale 1 gives a pen 3.125 pixels wide.
            var width = (float)pen.Thickness * PixelsPerUnit;
            return pen.IsDot ? Pens.Dot(brush, width) : Pens.Solid(brush, width);
        }

        private Font GetFont(double fontSize, FontStyle style) {
            // Formatted text sizes are in page units (WPF DIPs): pt = DIP * 72 / 96, laid out in canvas pixels.
            var size = ImageSharpUtils.PtToImageSharpFontSize((float)(fontSize * 72 / 96));
            if (!_fonts.TryGetValue((size, style), out var font)) {
                font = _fontFamily.CreateFont(size, style);
                _fonts.Add((size, style), font);
            }
            return font;
        }

        /// <summary>
        /// The one layout that measuring and drawing share, in canvas pixels at scale 1, as WPF's FormattedText lays
        /// out: wrapped at MaxTextWidth and aligned within it, or without it aligned about the origin; trailing spaces
        /// are left out of the measure.
        /// </summary>
        private TextOptions CreateTextOptions(IFormattedText formattedText, out string text) {
            // Null text lays out as empty. Only spaces are trimmed, not tabs or line breaks.
            text = (formattedText.Text ?? string.Empty).TrimEnd(' ');
            // The styles are indexed by UTF-16 position; a null entry means the base font.
            var styles = new BkTextRun[text.Length];
            foreach (var run in formattedText.TextRuns) {
                // Run ranges are clipped to the trimmed text. Where runs overlap, the later one
                // wins.
                for (var i = Math.Max(0, run.Key.Start); i < Math.Min(text.Length, run.Key.Start + run.Key.Length); i++)
                    styles[i] = run.Value;
            }

            // The base font is never italic; italic comes only from runs.
            var font = GetFont(formattedText.FontSize, ImageSharpUtils.ToImageSharpStyle(BkFontStyle.Normal, formattedText.FontWeight));
            var runs = new List<TextRun>();
            TextRun current = null;
            BkTextRun style = null;
            // Fonts counts runs in graphemes.
            for (int i = 0, grapheme = 0; i < text.Length; i += StringInfo.GetNextTextElementLength(text, i), grapheme++) {
                // A grapheme takes the style of its first UTF-16 unit.
                if (current == null || styles[i] != style) {
                    style = styles[i];
                    current = new TextRun {
                        Start = grapheme,
                        Font = style == null ? font : GetFont(style.FontSize, ImageSharpUtils.ToImageSharpStyle(style.FontStyle, style.FontWeight)),
                        TextDecorations = style?.TextDecoration == BkTextDecoration.Underline ? TextDecorations.Underline : TextDecorations.None
                    };
                    runs.Add(current);
                }
                // End is exclusive. Example: "ab" with a run on "b" gives the runs [0,1) and
                // [1,2).
                current.End = grapheme + 1;
            }

            // A MaxTextWidth of zero or less means no wrapping; -1 switches wrapping off in Fonts.
            var wrap = formattedText.MaxTextWidth > 0;
            var alignment = formattedText.TextAlignment;
            return new TextOptions(font) {
                TextRuns = runs,
                LineSpacing = _lineSpacing,
                WrappingLength = wrap ? (float)formattedText.MaxTextWidth.ScaleIn() + 0.01f : -1,
                TextAlignment = alignment.ToImageSharpTextAlignment(),
                HorizontalAlignment = wrap || alignment == BkTextAlignment.Left ? HorizontalAlignment.Left
                    : alignment == BkTextAlignment.Center ? HorizontalAlignment.Center : HorizontalAlignment.Right
            };
        }
    }
}
