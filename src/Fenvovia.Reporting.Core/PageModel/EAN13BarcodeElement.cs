/*
 * Barcode element that holds Digits alongside the inherited image data, and stores the given
 * context for the inherited Draw.
 */
using Fenvovia.Reporting.Contracts;

namespace Fenvovia.Reporting.PageModel
{
    public class EAN13BarcodeElement : BarcodeElement
    {
        public string Digits { get; set; }
        public EAN13BarcodeElement(IDrawingContext drawingContext)
        {
            _drawingContext = drawingContext;
        }
    }
}
