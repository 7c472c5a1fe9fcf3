/*
 * Base for barcode elements: Draw passes the raw image bytes, the element's location and its
 * rotation to the drawing context, and keeps the size that comes back.
 */
using Fenvovia.Reporting.Primitives;

namespace Fenvovia.Reporting.PageModel
{
    public abstract class BarcodeElement : PageElement
    {
        private BkSize _size;
        public byte[] BarCodeData { get; set; }
        public BkRotation Rotation { get; set; }
        /// <summary>
        /// Height stays 0 until Draw has run, because _size is only set there.
        /// </summary>
        protected override double MeasureHeight()
        {
            return _size.Height;
        }
        public override void Draw()
        {
            _size = _drawingContext.DrawImage(this.BarCodeData, new BkPoint(Location.X, Location.Y), Rotation);
        }
    }
}
