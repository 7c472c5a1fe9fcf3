// Stand-in for the outside library SixLabors.ImageSharp.Drawing (every served release carries a paid licence):
// aliased drawing on an image: polygons filled by scanline with the non-zero rule (a pixel is painted when its
// centre is inside), straight lines, and text filled from the glyph outlines that SixLabors.Fonts lays out.
using System;
using System.Collections.Generic;
using System.Numerics;
using SixLabors.Fonts;
using SixLabors.ImageSharp.Advanced;
using SixLabors.ImageSharp.PixelFormats;

namespace SixLabors.ImageSharp.Drawing.Processing {
    public static class DrawingExtensions {
        /// <summary>Fills the polygons (canvas pixels, each closed implicitly) with the brush.</summary>
        public static void Fill<TPixel>(this Image<TPixel> image, IBrush brush, IReadOnlyList<PointF[]> polygons)
            where TPixel : unmanaged, IPixel<TPixel> {
            var edges = new List<(Vector2 Top, Vector2 Bottom, int Winding)>();
            float top = float.MaxValue, bottom = float.MinValue;
            foreach (var polygon in polygons) {
                for (var i = 0; i < polygon.Length; i++) {
                    Vector2 a = polygon[i], b = polygon[(i + 1) % polygon.Length];
                    if (a.Y == b.Y)
                        continue;
                    edges.Add(a.Y < b.Y ? (a, b, 1) : (b, a, -1));
                    top = Math.Min(top, Math.Min(a.Y, b.Y));
                    bottom = Math.Max(bottom, Math.Max(a.Y, b.Y));
                }
            }
            if (edges.Count == 0)
                return;

            // Each covered span is overwritten with the brush colour through the row span, so a
            // translucent colour replaces the pixels below it instead of mixing with them, unlike
            // ImageSharp.Drawing, whose default graphics options antialias edges and alpha-blend
            // the brush over the image.
            var pixel = brush.Color.ToPixel<TPixel>();
            var crossings = new List<(float X, int Winding)>();
            var lastRow = Math.Min(image.Height - 1, (int)Math.Floor(bottom - 0.5f));
            for (var y = Math.Max(0, (int)Math.Ceiling(top - 0.5f)); y <= lastRow; y++) {
                var centre = y + 0.5f;
                crossings.Clear();
                foreach (var (a, b, winding) in edges) {
                    if (a.Y <= centre && centre < b.Y)
                        crossings.Add((a.X + (centre - a.Y) * (b.X - a.X) / (b.Y - a.Y), winding));
                }
                crossings.Sort((p, q) => p.X.CompareTo(q.X));

                var row = image.DangerousGetPixelRowMemory(y).Span;
                var inside = 0;
                for (var i = 0; i < crossings.Count - 1; i++) {
                    inside += crossings[i].Winding;
                    if (inside == 0)
                        continue;
                    var from = Math.Max(0, (int)Math.Ceiling(crossings[i].X - 0.5f));
                    var to = Math.Min(image.Width, (int)Math.Ceiling(crossings[i + 1].X - 0.5f));
                    if (to > from)
                        row.Slice(from, to - from).Fill(pixel);
                }
            }
        }

        /// <summary>Draws a straight line (at least one pixel wide), dashed by the pen's pattern; solid lines get
        /// square ends so that the corners of frames close.</summary>
        public static void DrawLine<TPixel>(this Image<TPixel> image, Pen pen, PointF start, PointF end)
            where TPixel : unmanaged, IPixel<TPixel> {
            Vector2 a = start, b = end;
            var length = Vector2.Distance(a, b);
            if (length == 0)
                return;

            var width = Math.Max(1f, pen.Width);
            var along = (b - a) / length;
            var across = new Vector2(-along.Y, along.X) * (width / 2);
            var pieces = new List<PointF[]>();
            void AddPiece(float from, float to) {
                pieces.Add(new PointF[] { a + along * from + across, a + along * to + across, a + along * to - across, a + along * from - across });
            }

            if (pen.StrokePattern.Length == 0) {
                AddPiece(-width / 2, length + width / 2);
            } else {
                var position = 0f;
                for (var i = 0; position < length; i++) {
                    var dash = pen.StrokePattern[i % pen.StrokePattern.Length] * width;
                    if (i % 2 == 0)
                        AddPiece(position, Math.Min(position + dash, length));
                    position += dash;
                }
            }
            image.Fill(pen.Brush, pieces);
        }

        /// <summary>Draws the text as SixLabors.Fonts lays it out by the options, filling each glyph and each
        /// underlined run's line with the brush; layout coordinates are mapped to canvas pixels by the transform.</summary>
        public static void DrawText<TPixel>(this Image<TPixel> image, TextOptions options, string text, IBrush brush, Matrix3x2 transform)
            where TPixel : unmanaged, IPixel<TPixel> {
            TextRenderer.RenderTextTo(new OutlineRenderer<TPixel>(image, brush, transform), text, options);
        }

        private sealed class OutlineRenderer<TPixel> : IGlyphRenderer where TPixel : unmanaged, IPixel<TPixel> {
            private readonly Image<TPixel> _image;
            private readonly IBrush _brush;
            private readonly Matrix3x2 _transform;
            private readonly List<PointF[]> _figures = new List<PointF[]>();
            private readonly List<PointF> _figure = new List<PointF>();
            private Vector2 _last;
            private bool _underline;

            public OutlineRenderer(Image<TPixel> image, IBrush brush, Matrix3x2 transform) {
                _image = image;
                _brush = brush;
                _transform = transform;
            }

            public bool BeginGlyph(in FontRectangle bounds, in GlyphRendererParameters parameters) {
                // Fonts reports every enabled decoration for every glyph: keep only the glyph's own run's underline.
                _underline = (parameters.TextRun.TextDecorations & TextDecorations.Underline) != 0;
                _figures.Clear();
                return true;
            }

            public void BeginFigure() {
                _figure.Clear();
            }

            public void MoveTo(Vector2 point) {
                EndFigure();
                Add(point);
            }

            public void LineTo(Vector2 point) {
                Add(point);
            }

            public void QuadraticBezierTo(Vector2 control, Vector2 point) {
                CubicBezierTo(_last + (control - _last) * (2f / 3), point + (control - point) * (2f / 3), point);
            }

            public void CubicBezierTo(Vector2 control1, Vector2 control2, Vector2 point) {
                var start = _last;
                var length = Vector2.Distance(Map(start), Map(control1)) + Vector2.Distance(Map(control1), Map(control2))
                    + Vector2.Distance(Map(control2), Map(point));
                var steps = Math.Clamp((int)(length / 2), 1, 64);
                for (var i = 1; i <= steps; i++) {
                    float t = (float)i / steps, u = 1 - t;
                    Add(u * u * u * start + 3 * u * u * t * control1 + 3 * u * t * t * control2 + t * t * t * point);
                }
            }

            public void EndFigure() {
                if (_figure.Count > 2)
                    _figures.Add(_figure.ToArray());
                _figure.Clear();
            }

            public void EndGlyph() {
                EndFigure();
                _image.Fill(_brush, _figures);
            }

            /// <summary>
            /// Only underline is requested from SixLabors.Fonts, so strikeout and overline set on a
            /// text run are never drawn here, unlike ImageSharp.Drawing, which draws all three
            /// decorations when a run has them.
            /// </summary>
            public TextDecorations EnabledDecorations() {
                return TextDecorations.Underline;
            }

            public void SetDecoration(TextDecorations textDecorations, Vector2 start, Vector2 end, float thickness) {
                if (!_underline || textDecorations != TextDecorations.Underline)
                    return;
                var half = new Vector2(0, thickness / 2);
                _image.Fill(_brush, new[] { new PointF[] { Map(start - half), Map(end - half), Map(end + half), Map(start + half) } });
            }

            public void BeginText(in FontRectangle bounds) {
            }

            public void EndText() {
            }

            private void Add(Vector2 point) {
                _last = point;
                _figure.Add(Map(point));
            }

            private Vector2 Map(Vector2 point) {
                return Vector2.Transform(point, _transform);
            }
        }
    }
}
