// Stand-in for the outside library's barcode-drawing contract (namespace Fenvovia, not served by any registry):
// QRLib and EAN13Lib draw every barcode image through EncoderSettings.Current, which the ImageSharp part registers.
using System;
using ZXing;
using ZXing.Common;

namespace Fenvovia
{
    public interface IEncoderSettings
    {
        byte[] CreateBmpFromString(BarcodeFormat format, EncodingOptions options, string data);
    }

    public static class EncoderSettings
    {
        public static IEncoderSettings Current { get; set; }

        internal static byte[] Draw(BarcodeFormat format, EncodingOptions options, string data)
        {
            if (Current == null)
            {
                throw new InvalidOperationException("No barcode renderer is registered: set Fenvovia.EncoderSettings.Current to an IEncoderSettings before drawing barcodes.");
            }
            return Current.CreateBmpFromString(format, options, data);
        }
    }
}
