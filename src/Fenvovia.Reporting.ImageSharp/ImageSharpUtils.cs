/*
 * Static helpers that translate the reporting layer's Bk* types (font styles, sizes, rectangles,
 * points, brushes, pens, text alignment, rotation) into ImageSharp equivalents and back. Brush and
 * pen conversion reads user colours from the ImageSharp drawing context, so those calls need a
 * context. A fixed scale factor converts geometry in both directions between the two coordinate
 * systems.
 */
using System;
using Fenvovia.Reporting.Primitives;
using SixLabors.Fonts;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Drawing.Processing;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;

namespace Fenvovia.Reporting {
    internal static class ImageSharpUtils {
        /// <summary>
        /// Target resolution used to turn point sizes into pixel font sizes.
        /// </summary>
        public const float Dpi = 300;
        /// <summary>
        /// Applied by every ScaleIn (multiply) and ScaleOut (divide) overload, so the two are
        /// inverses: 10 scales in to 31.25, and 31.25 scales back out to 10.
        /// </summary>
        private const double Scale = 3.125;

        /// <summary>
        /// Style and weight are tested separately: any style other than Normal counts as italic and
        /// any weight other than Normal counts as bold, so a non-normal style with a non-normal
        /// weight gives BoldItalic.
        /// </summary>
        public static FontStyle ToImageSharpStyle(BkFontStyle bkFontStyle, BkFontWeight bkFontWeight) {
            if (bkFontStyle == BkFontStyle.Normal) {
                if (bkFontWeight == BkFontWeight.Normal)
                    return FontStyle.Regular;

                return FontStyle.Bold;
            }
            if (bkFontWeight == BkFontWeight.Normal)
                return FontStyle.Italic;

            return FontStyle.BoldItalic;
        }
        
        /// <summary>
        /// The casts truncate toward zero, so a 10.9 by 5.2 size becomes 10 by 5.
        /// </summary>
        public static Size ToImageSharpSize(this BkSize rect) {
            return new Size((int)rect.Width, (int)rect.Height);
        }
        
        /// <summary>
        /// Points are 1/72 inch, so 12 pt gives 12 / 72 * 300 = 50.
        /// </summary>
        public static float PtToImageSharpFontSize(float fontSizePt) {
            return fontSizePt / 72 * Dpi;
        }
        
        public static RectangleF ToImageSharpRectF(this BkRect rect) {
            return new RectangleF((float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height);
        }

        /// <summary>
        /// A null brush yields a null brush instead of throwing; otherwise the non-nullable
        /// overload is used.
        /// </summary>
        public static IBrush ToImageSharpBrush(this BkBrush? brush, ImageSharpDrawingContext drawingContext) {
            return brush?.ToImageSharpBrush(drawingContext);
        }

        /// <summary>
        /// Fixed brush values map to named solid colours, while the three user colours are read
        /// from the drawing context at call time. Any other value throws.
        /// </summary>
        public static IBrush ToImageSharpBrush(this BkBrush brush, ImageSharpDrawingContext drawingContext) {
            switch (brush) {
                case BkBrush.White:
                    return Brushes.Solid(Color.White);
                case BkBrush.Black:
                    return Brushes.Solid(Color.Black);
                case BkBrush.Gray:
                    return Brushes.Solid(Color.Gray);
                case BkBrush.LightGray:
                    return Brushes.Solid(Color.LightGray);
                case BkBrush.UserColor1:
                    return Brushes.Solid(getUserColor(drawingContext.UserColor1));
                case BkBrush.UserColor2:
                    return Brushes.Solid(getUserColor(drawingContext.UserColor2));
                case BkBrush.UserColor3:
                    return Brushes.Solid(getUserColor(drawingContext.UserColor3));
                default:
                    throw new ArgumentOutOfRangeException("brush", $"Неожиданный цвет кисти {brush}.");
            }
        }

        /// <summary>
        /// The byte is a grey level in an 8-bit luminance pixel, so 0 gives black and 255 gives
        /// white.
        /// </summary>
        public static Color getUserColor(byte userColorByte) {
            return Color.FromPixel(new L8(userColorByte));
        }
        
        /// <summary>
        /// A null pen yields a null pen; otherwise the non-nullable overload is used.
        /// </summary>
        public static Pen ToImageSharpPen(this BkPen? pen, ImageSharpDrawingContext drawingContext) {
            return pen?.ToImageSharpPen(drawingContext);
        }

        /// <summary>
        /// The pen's brush goes through the same brush mapping, so an unknown brush value throws
        /// here as well.
        /// </summary>
        public static Pen ToImageSharpPen(this BkPen pen, ImageSharpDrawingContext drawingContext) {
            return Pens.Solid(pen.Brush.ToImageSharpBrush(drawingContext), (float)pen.Thickness);
        }

        /// <summary>
        /// The casts truncate toward zero; use ToImageSharpPointF to keep fractional coordinates.
        /// </summary>
        public static Point ToImageSharpPoint(this BkPoint point) {
            return new Point((int)point.X, (int)point.Y);
        }

        public static PointF ToImageSharpPointF(this BkPoint point) {
            return new PointF((float)point.X, (float)point.Y);
        }
        
        /// <summary>
        /// Left and Right map to Start and End. Any other value throws.
        /// </summary>
        public static TextAlignment ToImageSharpTextAlignment(this BkTextAlignment alignment) {
            switch (alignment) {
                case BkTextAlignment.Left:
                    return TextAlignment.Start;
                case BkTextAlignment.Center:
                    return TextAlignment.Center;
                case BkTextAlignment.Right:
                    return TextAlignment.End;
                default:
                    throw new NotImplementedException();
            }
        }
        /// <summary>
        /// Inverse of ToImageSharpTextAlignment for the same three values. Any other alignment
        /// throws.
        /// </summary>
        public static BkTextAlignment ToBkTextAlignment(this TextAlignment alignment) {
            switch (alignment) {
                case TextAlignment.Start:
                    return BkTextAlignment.Left;
                case TextAlignment.Center:
                    return BkTextAlignment.Center;
                case TextAlignment.End:
                    return BkTextAlignment.Right;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Only the four right-angle rotations are supported, and any other value throws.
        /// </summary>
        public static RotateMode ToImageSharpRotation(this BkRotation rotation) {
            switch (rotation) {
                case BkRotation.Rotate0:
                    return RotateMode.None;
                case BkRotation.Rotate90:
                    return RotateMode.Rotate90;
                case BkRotation.Rotate180:
                    return RotateMode.Rotate180;
                case BkRotation.Rotate270:
                    return RotateMode.Rotate270;
                default:
                    throw new NotImplementedException();
            }
        }
        
        /// <summary>
        /// The float overloads widen to double before scaling, so the results are doubles.
        /// </summary>
        public static double ScaleIn(this float number) {
            return number * Scale;
        }
        
        public static double ScaleOut(this float number) {
            return number / Scale;
        }
        
        public static double ScaleIn(this double number) {
            return number * Scale;
        }
        
        public static double ScaleOut(this double number) {
            return number / Scale;
        }
        
        /// <summary>
        /// Point, size and rectangle overloads scale every component by the same factor, so aspect
        /// ratios and positions stay proportional.
        /// </summary>
        public static BkPoint ScaleIn(this BkPoint point) {
            return new BkPoint(point.X * Scale, point.Y * Scale);
        }
        
        public static BkPoint ScaleOut(this BkPoint point) {
            return new BkPoint(point.X / Scale, point.Y / Scale);
        }
        
        public static BkSize ScaleIn(this BkSize size) {
            return new BkSize(size.Width * Scale, size.Height * Scale);
        }
        
        public static BkSize ScaleOut(this BkSize size) {
            return new BkSize(size.Width / Scale, size.Height / Scale);
        }
        
        /// <summary>
        /// X, Y, width and height are all multiplied, so a rectangle at (2, 4) of size 8 by 16
        /// becomes (6.25, 12.5) of size 25 by 50.
        /// </summary>
        public static BkRect ScaleIn(this BkRect rect) {
            return new BkRect(
                x: rect.X * Scale,
                y: rect.Y * Scale,
                width: rect.Width * Scale,
                height: rect.Height * Scale
            );
        }
        
        public static BkRect ScaleOut(this BkRect rect) {
            return new BkRect(
                x: rect.X / Scale,
                y: rect.Y / Scale,
                width: rect.Width / Scale,
                height: rect.Height / Scale
            );
        }
    }
}
