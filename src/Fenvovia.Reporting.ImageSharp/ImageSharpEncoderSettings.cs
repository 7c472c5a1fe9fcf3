/*
 * Renders the string as a barcode of the given ZXing format and options into an RGB ImageSharp
 * image, then returns that image encoded as BMP bytes.
 */
using System.IO;
using Fenvovia;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using ZXing;
using ZXing.Common;
using ZXing.ImageSharp.Rendering;
using ZXing.OneD;

namespace Fenvovia.Reporting {
    public class ImageSharpEncoderSettings : IEncoderSettings {
        public byte[] CreateBmpFromString(BarcodeFormat format, EncodingOptions options, string data) {
            var writer = new BarcodeWriter<Image<Rgb24>>();
            writer.Format = format;
            writer.Options = options;
            writer.Renderer = new ImageSharpRenderer<Rgb24>();
            // A 12-character input gets its mod-10 check digit appended first, so "123456789012"
            // is written as a 13-digit code.
            if (data.Length == 12)
                data = OneDimensionalCodeWriter.CalculateChecksumDigitModulo10(data);
            using var barcode = writer.Write(data);
            using (var memoryStream = new MemoryStream()) {
                barcode.SaveAsBmp(memoryStream);
                memoryStream.Position = 0;
                return memoryStream.ToArray();
            }
        }
    }
}
