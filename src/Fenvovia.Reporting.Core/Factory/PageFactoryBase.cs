/*
 * Shared base for the part factories: holds page size, padding, a drawing context taken from the
 * declaration control, page numbering and the list of generated XML pages. Subclasses implement
 * CreatePage and report their output through the PageCreated and PartCreated events.
 */
using Fenvovia.Reporting.Contracts;
using Fenvovia.Reporting.DTO;
using Fenvovia.Reporting.PageModel;
using Fenvovia.Reporting.Primitives;
using Fenvovia.Reporting.ReportModel;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Xml;

namespace Fenvovia.Reporting.Factory
{
    [Serializable]
    public abstract class PageFactoryBase
    {
        protected IDrawingContext _drawingContext;

        protected int _currentPageNumber;

        private int _startPage;

        public abstract string Description { get; }
        public abstract int PartNumber { get; }
        public abstract string ActualPartNumber { get; }
        public abstract ReserveData ReserveData { get; }

        public IDrawingContext DrawingContext => _drawingContext;
        public BkSize PageSize { get; set; }
        public BkThickness Padding { get; set; }
        /// <summary>
        /// Each read calls GetXml again; the base version returns a new empty document.
        /// </summary>
        public XmlDocument Xml => GetXml();
        public List<XmlDocument> XmlPages { get; protected set; }
        public int PagesCount => XmlPages.Count;
        /// <summary>
        /// Setting StartPage also resets _currentPageNumber, so assigning it restarts numbering
        /// from that page.
        /// </summary>
        public int StartPage
        {
            get
            {
                return _startPage;
            }
            set
            {
                _startPage = value;
                _currentPageNumber = _startPage;
            }
        }
        /// <summary>
        /// With StartPage 5 and three XML pages this gives 7; with no pages it gives StartPage - 1.
        /// </summary>
        public int EndPage => StartPage + XmlPages.Count - 1;
        public BarcodeService Barcode { get; private set; }

        public event EventHandler<PageCreatedEventArgs> PageCreated;
        public event EventHandler<PartCreatedEventArgs> PartCreated;

        protected abstract void CreatePage();

        protected virtual XmlDocument GetXml() => new XmlDocument();

        protected virtual bool NeedPrintEmptyRow => false;
        protected virtual string EmptyRow => string.Empty;

        protected PageFactoryBase(BkSize pageSize, BkThickness padding, int startPage, BarcodeService bs, IDeclarationControl declarationControl)
        {
            this.PageSize = pageSize;
            this.Padding = padding;
            _currentPageNumber = startPage;
            this.StartPage = startPage;
            this.Barcode = bs;
            XmlPages = new List<XmlDocument>();

            // The declaration control must not be null, since CreateDrawingContext is called on it
            // here.
            _drawingContext = declarationControl.CreateDrawingContext();
        }

        protected virtual void OnPageCreated(IPage page, string xml)
        {
            // Raised only when there are subscribers.
            if (PageCreated != null)
                PageCreated(this, new PageCreatedEventArgs(page, xml));
        }

        protected virtual void OnPartCreated(int partNumber)
        {
            if (PartCreated != null)
                PartCreated(this, new PartCreatedEventArgs(partNumber));
        }
    }
}
