// Stand-in for the outside library ZXing.Net.Bindings.ImageSharp (not served by any registry): draws the module
// matrix that ZXing.Net encodes (already sized to the requested width and height) as a black-on-white image.
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Advanced;
using SixLabors.ImageSharp.PixelFormats;
using ZXing.Common;
using ZXing.Rendering;

namespace ZXing.ImageSharp.Rendering {
    public class ImageSharpRenderer<TPixel> : IBarcodeRenderer<Image<TPixel>> where TPixel : unmanaged, IPixel<TPixel> {
        public Image<TPixel> Render(BitMatrix matrix, BarcodeFormat format, string content) {
            return Render(matrix, format, content, null);
        }

        public Image<TPixel> Render(BitMatrix matrix, BarcodeFormat format, string content, EncodingOptions options) {
            var black = Color.Black.ToPixel<TPixel>();
            var image = new Image<TPixel>(matrix.Width, matrix.Height, Color.White.ToPixel<TPixel>());
            for (var y = 0; y < matrix.Height; y++) {
                var row = image.DangerousGetPixelRowMemory(y).Span;
                for (var x = 0; x < matrix.Width; x++) {
                    if (matrix[x, y])
                        row[x] = black;
                }
            }
            return image;
        }
    }
}
