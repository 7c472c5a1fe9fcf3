/*
 * QR barcode element that holds its code string alongside the inherited image data, and stores the
 * given context for Draw.
 */
using Fenvovia.Reporting.Contracts;

namespace Fenvovia.Reporting.PageModel
{
    public class QRBarcodeElement : BarcodeElement
    {
        public string QrCodeString { get; set; }
        public QRBarcodeElement(IDrawingContext drawingContext)
        {
            _drawingContext = drawingContext;
        }
    }
}
