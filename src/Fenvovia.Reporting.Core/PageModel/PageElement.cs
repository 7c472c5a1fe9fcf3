/*
 * Base for drawable page items: subclasses supply Draw and MeasureHeight, and Height calls
 * MeasureHeight on every read. Clone is a shallow memberwise copy, so the clone shares its drawing
 * context with the original.
 */
using Fenvovia.Reporting.Contracts;
using Fenvovia.Reporting.Primitives;
using System;

namespace Fenvovia.Reporting.PageModel
{
    public abstract class PageElement : ICloneable
    {
        protected IDrawingContext _drawingContext;
        protected abstract double MeasureHeight();
        public abstract void Draw();
        public BkPoint Location { get; set; }
        public double Width { get; set; }
        public double Height { get { return MeasureHeight(); } }

        public virtual object Clone()
        {
            return MemberwiseClone();
        }
    }
}
