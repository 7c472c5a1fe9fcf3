/*
 * Turns reports into rendered page images, one selected report at a time. LoadFromXml or
 * LoadFromXsbModel fills Declarations with one Report per reference. Setting
 * SelectedDeclarationIndex then creates a DeclarationInitializer bound to this control, hooks its
 * events and assigns the chosen report. OnDeclarationCreated copies the control's brushes, scale
 * and version onto the pages it receives and keeps them as Pages. Changing PrintAddress rebuilds
 * the initializer, and changing Scale resizes the control and its pages. Pages are rendered on
 * demand into a caller's stream or into numbered files in the preview folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Norrivio.Xsb.Model;
using Fenvovia.Reporting.Contracts;
using Fenvovia.Reporting.Primitives;
using Fenvovia.Reporting.ReportModel;
using SixLabors.Fonts;
using ZXing;
using Path = System.IO.Path;

namespace Fenvovia.Reporting
{
    ///<summary>
    /// ImageSharp Declaration control
    /// </summary>
    public class ImageSharpDeclarationControl : IDeclarationControl
    {
        private bool _printAddress;
        /// <summary>
        /// Font files are found by appending "Fonts" and a file name directly to this base
        /// directory.
        /// </summary>
        private string _path = AppDomain.CurrentDomain.BaseDirectory;
        private string _pathPreview = "";
        private char _separator = Path.DirectorySeparatorChar;
        /// <summary>
        /// Produces the pages of the current report. It is replaced on each new selection and on
        /// each PrintAddress assignment.
        /// </summary>
        private DeclarationInitializer _di;
        /// <summary>
        /// Holds the selected report's pages. It is replaced wholesale by the list delivered in
        /// OnDeclarationCreated.
        /// </summary>
        private List<IPage> _internalPages;
        /// <summary>
        /// -1 means nothing selected yet; the setter rejects negative values, so it can't go back
        /// to -1.
        /// </summary>
        private int _selectedDeclarationIndex = -1;

        /// <summary>
        /// Multiplier for Height and Width, and the value pushed to every page's Scale.
        /// </summary>
        private double _scale = 1;

        private Report _reportData;
        private FontCollection _fontCollection;
        public FontFamily FontFamily;

        /// <summary>
        /// These three values are copied into every drawing context made by CreateDrawingContext.
        /// </summary>
        private byte _userColor1;
        private byte _userColor2;
        private byte _userColor3;

        public DateTime DeclarationControlCreationDateTime { get; }

        /// <summary>
        /// Output file format.
        /// </summary>
        public OutputFormat OutputFileFormat { get; set; }

        public byte UserColor1 => _userColor1;

        public byte UserColor2 => _userColor2;

        public byte UserColor3 => _userColor3;

        public string ProgramVersion { get; set; }


        /// <summary>
        ///     initialize ImageSharp declaration control
        /// </summary>
        /// <param name="printAddress">A value indicating whether print address on declaration or not</param>
        /// <param name="pathPreview">path to preview folder. Example: "c:/folder1/preview"</param>
        /// <param name="programVersion">programm version (i.e. 4.2 or whatever you want (max 4 letters))</param>
        public ImageSharpDeclarationControl(bool printAddress, string pathPreview, byte userColor1,
            byte userColor2, byte userColor3, string programVersion = "3.0.2")
        {
            _pathPreview = pathPreview;
            // Replaces process-wide encoder settings, so every instance constructed resets them
            // for all instances.
            EncoderSettings.Current = new ImageSharpEncoderSettings();

            _internalPages = new List<IPage>();

            _userColor1 = userColor1;
            _userColor2 = userColor2;
            _userColor3 = userColor3;

            // With the default scale of 1 this gives Height 1132.52 (page height plus 10) and
            // Width 793.70.
            Height = PageHeight * Scale + 10;
            Width = PageWidth * Scale;
            // Fixed here, then copied into every DeclarationInitializer the control creates.
            Padding = new BkThickness(95, 0, 38, 0);

            // Overrides the property's default of -1, so OnDeclarationCreated will clamp the page
            // number and add a page.
            CurrentPageNumber = 1;

            _fontCollection = new FontCollection();
            // All four style files must sit in the Fonts subfolder of the application base
            // directory.
            _fontCollection.Add($"{_path}Fonts{Path.DirectorySeparatorChar}ARIAL.TTF");
            _fontCollection.Add($"{_path}Fonts{Path.DirectorySeparatorChar}ARIALI.TTF");
            _fontCollection.Add($"{_path}Fonts{Path.DirectorySeparatorChar}ARIALBI.TTF");
            _fontCollection.Add($"{_path}Fonts{Path.DirectorySeparatorChar}ARIALBD.TTF");


            var fontName = "Arial";
            // Looks up the family in the private collection and assigns the public FontFamily
            // field; construction fails if no family named Arial was loaded.
            if (!_fontCollection.TryGet(fontName, out FontFamily))
            {
                throw new Exception(string.Format("Font {0} is not found", fontName));
            }

            // Defaults only; OnDeclarationCreated copies whatever these brushes hold at that time
            // onto each page.
            SignBrush = BkBrush.Black;
            PageNumberBrush = BkBrush.PageNumber;
            NameBrush = BkBrush.Name;
            DateAndVerBrush = BkBrush.DateAndVersion;
            Ean13DigitsBrush = BkBrush.Digit;
            BoxBrush = BkBrush.Black;

            // Goes through the setter, so OnPrintAddressChanged builds the first
            // DeclarationInitializer here, while ReportData is still null.
            PrintAddress = printAddress;
            ProgramVersion = programVersion;
            DeclarationControlCreationDateTime = DateTime.Now;
            OutputFileFormat = OutputFormat.Png;
        }

#region IDeclarationControl Members

        /// <summary>
        /// Returns the _internalPages list itself, so clearing or adding through Pages acts on that
        /// same list.
        /// </summary>
        public IList<IPage> Pages => _internalPages;

        public BkThickness Padding { get; private set; }

        public double Height { get; private set; }

        public double Width { get; private set; }

        /// <summary>
        ///     Gets or sets a value indicating whether to draw the watermark.
        /// </summary>
        /// <value><c>true</c> if the watermark is drawn; otherwise, <c>false</c>.</value>
        public bool DrawWatermark { get; set; }

        /// <summary>
        /// Taken from the initializer, so it can differ from TotalPagesInSelectedDeclaration, which
        /// counts the page list.
        /// </summary>
        public int PagesCount { get; private set; }

        public bool PrintAddress
        {
            get => _printAddress;
            set
            {
                var oldValue = _printAddress;
                _printAddress = value;
                // Runs on every assignment, even one with an unchanged value, and each run
                // rebuilds the initializer and clears all pages.
                OnPrintAddressChanged(this, oldValue, value);
            }
        }

        public double Scale
        {
            get => _scale;
            set
            {
                var oldValue = _scale;
                _scale = value;
                // Runs on every assignment, even when the value is unchanged.
                OnScaleChanged(this, oldValue, value);
            }
        }

        /// <summary>
        ///     Gets or sets the color of the box brush.
        /// </summary>
        /// <value>The color of the box brush.</value>
        public BkBrush BoxBrush { get; set; }

        /// <summary>
        /// Gets the page.
        /// </summary>
        /// <value>The page.</value>
        public IPage CurrentPage => _internalPages[CurrentPageNumber - 1];

        /// <summary>
        ///     Gets or sets the declarations.
        /// </summary>
        /// <value>The declarations.</value>
        public List<Report> Declarations { get; set; }

        /// <summary>
        ///     Gets or sets the name brush.
        /// </summary>
        /// <value>The name brush.</value>
        public BkBrush NameBrush { get; set; }

        /// <summary>
        /// Gets or sets the date and version brush.
        /// </summary>
        /// <value>The date and ver brush.</value>
        public BkBrush DateAndVerBrush { get; set; }

        /// <summary>
        ///     Gets or sets the EAN 13 digits brush.
        /// </summary>
        /// <value>The EAN 13 digits brush.</value>
        public BkBrush Ean13DigitsBrush { get; set; }

        /// <summary>
        /// Page numbers are 1-based. While the value is -1, OnDeclarationCreated adds no page to
        /// Pages.
        /// </summary>
        public int CurrentPageNumber { get; set; } = -1;

        public double PageHeight => 1122.51968503937;

        /// <summary>
        ///     Gets or sets the color of the page number brush.
        /// </summary>
        /// <value>The color of the page number brush.</value>
        public BkBrush PageNumberBrush { get; set; }

        public double PageWidth => 793.700787401575;

        public DateTime PrintingDate { get; set; }

        public Report ReportData
        {
            get => _reportData;
            set
            {
                _reportData = value;
                Pages.Clear();
                _internalPages.Clear();
                // Hands the new report to the current initializer. This needs an initializer to
                // exist, which the constructor provides through the PrintAddress setter.
                _di.Declaration = _reportData;
            }
        }

        /// <summary>
        ///     Gets or sets the index of the selected declaration.
        /// </summary>
        /// <value>The index of the selected declaration.</value>
        public int SelectedDeclarationIndex
        {
            get => _selectedDeclarationIndex;
            set
            {
                // Reselecting the current index does nothing, so pages are not rebuilt.
                // Declarations must be loaded and the index within range, or the indexer below
                // throws.
                if (_selectedDeclarationIndex != value && value > -1)
                {
                    _selectedDeclarationIndex = value;

                    // The new initializer takes a copy of Padding and the fixed page size, not the
                    // scaled Width and Height.
                    _di = new DeclarationInitializer(new BkSize(PageWidth, PageHeight),
                        new BkThickness(Padding.Left, Padding.Top, Padding.Right, Padding.Bottom), this);
                    _di.PrintAddress = PrintAddress;
                    _di.DeclarationCreated += OnDeclarationCreated;
                    _di.Error += OnError;


                    // Goes through the ReportData setter, which clears the old pages before
                    // passing the report on.
                    ReportData = Declarations[_selectedDeclarationIndex];
                }
            }
        }

        /// <summary>
        ///     Gets or sets the sign brush.
        /// </summary>
        /// <value>The sign brush.</value>
        public BkBrush SignBrush { get; set; }

        public int TotalPagesInSelectedDeclaration => _internalPages.Count;

#endregion

        /// <summary>
        /// Receives the generated pages and stamps them with the control's current settings. It
        /// then adopts the pages as its own and clamps CurrentPageNumber into range, so a stale
        /// number such as 5 with 3 pages becomes 3.
        /// </summary>
        private void OnDeclarationCreated(object sender, DeclarationCreatedEventArgs e)
        {
            e.Pages.ForEach(x =>
            {
                x.Scale = Scale;
                x.SignBrush = SignBrush;
                x.PageNumberBrush = PageNumberBrush;
                x.NameBrush = NameBrush;
                x.DateAndVerBrush = DateAndVerBrush;
                x.EAN13DigitsBrush = Ean13DigitsBrush;
                x.BoxBrush = BoxBrush;
                // Requires Declarations to be set; with a null list this line throws.
                x.TotalDeclarationsInPackage = Declarations.Count;
                x.DrawWatermark = DrawWatermark;
                x.ProgramVersion = ProgramVersion;
            });


            // From here on, Pages also returns this list, because Pages exposes _internalPages.
            _internalPages = e.Pages;
            PagesCount = _di.PagesCount;

            if (CurrentPageNumber != -1 && _internalPages != null && _internalPages.Count > 0)
            {
                if (CurrentPageNumber < 1)
                {
                    CurrentPageNumber = 1;
                }
                else if (CurrentPageNumber > _internalPages.Count)
                {
                    CurrentPageNumber = _internalPages.Count;
                }

                AddChild(_internalPages[CurrentPageNumber - 1]);
            }
        }

        /// <summary>
        /// Turns the error event into an exception thrown from inside the event raise, keeping the
        /// reported error as the inner exception.
        /// </summary>
        private static void OnError(object sender, ErrorEventArgs e)
        {
            throw new Exception(e.Error.Message, e.Error);
        }

        public void AddChild(IPage element)
        {
            // Duplicates are ignored, so adding the same page twice leaves one entry.
            if (Pages.Contains(element)) return;
            Pages.Add(element);
        }

        private static void OnPrintAddressChanged(ImageSharpDeclarationControl dc, bool oldValue, bool newValue)
        {
            if (dc != null)
            {
                dc.Pages.Clear();
                dc._internalPages.Clear();

                // Rebuilds the initializer with the new flag and feeds it the current ReportData
                // again, so the report is regenerated with or without the address.
                dc._di = new DeclarationInitializer(new BkSize(dc.PageWidth, dc.PageHeight),
                    new BkThickness(dc.Padding.Left, dc.Padding.Top, dc.Padding.Right, dc.Padding.Bottom), dc);
                dc._di.PrintAddress = newValue;
                dc._di.DeclarationCreated += dc.OnDeclarationCreated;
                dc._di.Error += OnError;
                dc._di.Declaration = dc.ReportData;
            }
        }

        private static void OnScaleChanged(ImageSharpDeclarationControl dc, double oldValue, double newValue)
        {
            if (dc != null)
            {
                // Example: Scale 2 gives Height 2255.04 and Width 1587.40.
                dc.Height = dc.PageHeight * newValue + 10;
                dc.Width = dc.PageWidth * newValue;
                dc._internalPages.ForEach(x => x.Scale = newValue);
                if (dc._internalPages.Count == 0) return; // pages built later take the control's Scale
                // Assumes CurrentPageNumber is between 1 and the page count, which
                // OnDeclarationCreated enforces when pages arrive.
                var currentPage = dc._internalPages[dc.CurrentPageNumber - 1];
                // If the current page isn't in Pages, the first entry is removed and the list
                // emptied before the current page is added.
                if (dc.Pages.Count > 0 && !dc.Pages.Contains(currentPage))
                {
                    IPage page = dc.Pages[0];
                    dc.RemoveChild(page);
                    dc.Pages.Clear();
                }

                dc.AddChild(currentPage);
            }
        }

        public void LoadFromXml(string xml)
        {
            var declarations = new List<Report>();
            var doc = new XmlDocument();
            doc.LoadXml(xml);
            // XPath != on an attribute is false when the attribute is missing, so only top-level
            // Атрибут elements that have an Имя other than "Справки" are copied into each report.
            var headAttributes = doc.DocumentElement.SelectNodes("Атрибут[@Имя!=\"Справки\"]");
            // The descendant axis matches Справка elements at any depth, nested ones included.
            var references = doc.SelectNodes("//Справка");

            // Each reference is wrapped in a new Пакет root, after all the header attributes. A
            // packet with 3 references therefore yields 3 reports that share the same header.
            foreach (XmlNode xmlNode in references)
            {
                var newDoc = new XmlDocument();
                newDoc.AppendChild(newDoc.CreateElement("Пакет"));
                newDoc.DocumentElement.InnerXml =
                    string.Join(string.Empty,
                        headAttributes.OfType<XmlNode>().Select(x => x.OuterXml).ToArray());
                // Appending to InnerXml re-parses the combined header and reference markup as one
                // fragment.
                newDoc.DocumentElement.InnerXml += xmlNode.OuterXml;

                var d = new Report();
                d.LoadFromXml(newDoc.InnerXml);

                declarations.Add(d);
            }

            // The selected index is not reset, so selecting the previously selected index after a
            // reload does not rebuild the pages.
            Declarations = declarations;
        }

        public void LoadFromXsbModel(Пакет packet)
        {
            var doc = new XmlDocument();
            // The header attributes come from the packet's XML form, while the references come
            // from the model's Справки collection.
            doc.LoadXml(packet.GetXmlOld().ToString());
            var headAttributes = doc.DocumentElement.SelectNodes("Атрибут[@Имя!=\"Справки\"]");
            var references = new List<Report>();
            foreach (Norrivio.Xsb.Model.Справка справка in packet.Справки)
            {
                var newDoc = new XmlDocument();
                newDoc.AppendChild(newDoc.CreateElement("Пакет"));
                newDoc.DocumentElement.InnerXml =
                    string.Join(string.Empty, headAttributes.OfType<XmlNode>().Select(x => x.OuterXml).ToArray());
                newDoc.DocumentElement.InnerXml += справка.GetXmlOld().ToString();

                var d = new Report();
                // Each report receives both the model object and the combined XML string.
                d.LoadFromNorrivioXsbModel(справка, newDoc.InnerXml);
                references.Add(d);
            }


            Declarations = references;
        }


        [Obsolete("no any file based operations here. only stream based")]
        public void Print(string folderNameToSaveImages, string fileNamePrefix, int fileNameMainIndex)
        {
            var pages = new List<IPage>();
            // Renders clones of the pages rather than the Page objects held in Pages.
            _internalPages.ForEach(x => { pages.Add((IPage)x.Clone()); });
            SavePagesToDirectory(pages, folderNameToSaveImages, fileNamePrefix, fileNameMainIndex);
        }

        public void RemoveChild(IPage element)
        {
            if (Pages.Contains(element))
            {
                Pages.Remove(element);
            }
        }

        [Obsolete("no any file based operations here. only stream based")]
        private void SavePagesToDirectory(IEnumerable<IPage> pages, string folderName,
            string fileNamePrefix, int fileNameMainIndex)
        {
            if (!Directory.Exists(folderName))
            {
                Directory.CreateDirectory(folderName);
            }

            foreach (var page in pages)
            {
                var dc = page.DrawingContext;
                page.Render();

                // Example: prefix "decl", main index 7, page 2, part 1 and page-in-part 2 give
                // "decl.007.002.0001.0002".
                var name = $"{fileNamePrefix}.{fileNameMainIndex:D3}.{page.PageNumber:D3}.{page.PartNumber:D4}.{page.PageNumberAtPart:D4}";
                var namePng = Path.Combine(folderName, name + ".png");

                if (File.Exists(namePng))
                {
                    File.Delete(namePng);
                }

                using (var fileStream = File.Create(namePng))
                {
                    dc.Save(fileStream);
                }
            }
        }

        [Obsolete("no any file based operations here. only stream based")]
        private bool SavePageToDirectory(int pageIndex, string folderName)
        {
            // pageIndex is 1-based here; any value above the page count returns false without
            // writing a file.
            if (pageIndex > Pages.Count) return false;

            // The preview file is named from the same 1-based index, so page 1 is saved as
            // 00001.png.
            var namePng = GetFilePreview(pageIndex);

            if (File.Exists(namePng))
            {
                File.Delete(namePng);
            }

            IPage page = Pages[pageIndex - 1];
            page.Render();
            using (var fileStream = File.Create(namePng))
            {
                page.DrawingContext.Save(fileStream);
            }

            return true;
        }

        /// <summary>
        /// предназначен в основном для тестов. Позволяет получить доступ к формируемому объекту страницы
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <returns></returns>
        public IPage GetPageObject(int pageIndex)
        {
            // Also 1-based. The page is rendered only while it has no QR barcodes, so repeated
            // calls skip re-rendering.
            if (pageIndex > Pages.Count) return null;

            IPage page = Pages[pageIndex - 1];
            if (page.QRBarCodes == null || page.QRBarCodes.Count == 0) page.Render();

            return page;
        }

        public void SavePage(int pageIndex, Stream stream)
        {
            // Unlike the other page methods this index is 0-based; with 3 pages, index 3 writes
            // nothing.
            if (pageIndex >= Pages.Count) return;

            IPage page = Pages[pageIndex];
            // Renders on every call before writing to the caller's stream.
            page.Render();
            page.DrawingContext.Save(stream);
        }

        public IDrawingContext CreateDrawingContext()
        {
            // Each context gets the output format and user colours current at the moment it is
            // created.
            return new ImageSharpDrawingContext(this)
            {
                OutputFileFormat = OutputFileFormat,
                UserColor1 = _userColor1,
                UserColor2 = _userColor2,
                UserColor3 = _userColor3
            };
        }

        private string GetFolderPreview()
        {
            // Creates the preview folder on first use, so later callers get a folder that exists.
            if (!Directory.Exists(_pathPreview))
            {
                Directory.CreateDirectory(_pathPreview);
            }

            return _pathPreview;
        }

        public string GetFilePreview(int index)
        {
            // Any format other than Png gets the "tiff" extension. Example: index 7 as Png gives
            // "00007.png".
            var extension = OutputFileFormat == OutputFormat.Png ? "png" : "tiff";
            return Path.Combine(GetFolderPreview(), (index.ToString("D5") + "." + extension));
        }

        /// <summary>
        /// Uses the 1-based page index and returns an open read stream that the caller must
        /// dispose.
        /// </summary>
        public FileStream GetPage(int pageIndex)
        {
            var namePng = GetFilePreview(pageIndex);

            // A preview file that already exists is returned as is, even if the pages were rebuilt
            // since it was written.
            if (!File.Exists(namePng))
            {
                SavePageToDirectory(pageIndex, GetFolderPreview());
            }

            // If the index was beyond the page count no file was written, so opening it throws
            // FileNotFoundException.
            return File.OpenRead(namePng);
        }
    }
}
