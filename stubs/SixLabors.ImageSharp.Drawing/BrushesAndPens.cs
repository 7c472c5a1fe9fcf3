// Stand-in for the outside library SixLabors.ImageSharp.Drawing (every served release carries a paid licence):
// the solid brush and pen that the ImageSharp renderer paints with.
namespace SixLabors.ImageSharp.Drawing.Processing {
    /// <summary>What a shape is filled with: here always one colour.</summary>
    public interface IBrush {
        Color Color { get; }
    }

    public sealed class SolidBrush : IBrush {
        public SolidBrush(Color color) {
            this.Color = color;
        }

        public Color Color { get; }
    }

    public static class Brushes {
        public static IBrush Solid(Color color) {
            return new SolidBrush(color);
        }
    }

    public sealed class Pen {
        public Pen(IBrush brush, float width, float[] strokePattern) {
            this.Brush = brush;
            this.Width = width;
            this.StrokePattern = strokePattern;
        }

        public IBrush Brush { get; }

        /// <summary>Line width in canvas pixels.</summary>
        public float Width { get; }

        /// <summary>Alternating dash and gap lengths in multiples of <see cref="Width"/>; empty for a solid line.</summary>
        public float[] StrokePattern { get; }
    }

    public static class Pens {
        public static Pen Solid(IBrush brush, float width) {
            return new Pen(brush, width, new float[0]);
        }

        public static Pen Dot(IBrush brush, float width) {
            return new Pen(brush, width, new[] { 1f, 1f });
        }
    }
}
