/*
 * Builds the pages of one report section from a typed data object, keeping a drawn table and a
 * parallel XML fragment in step so that each page's data can also be carried by its barcodes.
 * Assigning PageData triggers CreatePage and then OnPartCreated. Filling pages runs through
 * InitNewPage, which opens the XML for a page, then AddContentToTable or a subclass loop, which
 * appends rows and XML nodes until either the table height or the barcode capacity is exceeded,
 * and then PreparePageData and OnPageCreated, which close, trim and record the page. _xml and
 * _pageBreak are shared state between these steps and must be reset by InitNewPage before each
 * page is filled.
 */
using System;
using System.Collections;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using Fenvovia.Reporting.Contracts;
using Fenvovia.Reporting.DTO;
using Fenvovia.Reporting.PageModel;
using Fenvovia.Reporting.Primitives;

namespace Fenvovia.Reporting.Factory;

[Serializable]
public abstract class PageFactoryGeneric<T> : PageFactoryBase where T : DtoBase
{
    /// <summary>
    /// Set only through PageData, so every assignment also rebuilds the pages.
    /// </summary>
    private T _pageData;
    /// <summary>
    /// Set when the current page is full; AddContentToTable and subclasses read it to emit the page
    /// and open a new one, then clear it.
    /// </summary>
    protected bool _pageBreak;
    /// <summary>
    /// XML text of the page being filled, built by string concatenation; it stays unclosed until
    /// PreparePageData or an explicit closing tag completes it.
    /// </summary>
    protected string _xml;

    protected PageFactoryGeneric(BkSize pageSize, BkThickness padding, int startPage, BarcodeService bs, IDeclarationControl declarationControl) : base(pageSize, padding, startPage, bs, declarationControl)
    {
    }

    public T? PageData
    {
        get => _pageData;
        // The order matters: CreatePage reads PageData, so the field must be stored before it
        // runs.
        set
        {
            _pageData = value;
            CreatePage();
            OnPartCreated(PartNumber);
        }
    }

    public override ReserveData ReserveData => PageData.ReserveData;

    /// <summary>
    /// Текст для пустой строки таблицы для указанного раздела (кроме разделов 6 и 12)
    /// </summary>
    protected override string EmptyRow => PageData.Ownership == ReportModel.Ownership.Self ? "Не имею" : "Не имеет";

    /// <summary>
    /// Replaces the base document with a copy of the attribute node whose name equals Description.
    /// Attributes marked as not stored are removed, along with the storage and print markers.
    /// Working on a clone leaves PageData.Xml untouched. When no matching node exists, the base
    /// document is returned unchanged.
    /// </summary>
    protected override XmlDocument GetXml()
    {
        XmlDocument doc = base.GetXml();

        var node = PageData.Xml.SelectSingleNode(string.Format("Пакет/Справка/Атрибут[@Имя=\"{0}\"]", Description))?.CloneNode(true);
        if (node != null)
        {
            XPathNavigator nav = node.CreateNavigator();
            foreach (XPathNavigator item in nav.Select("//Атрибут[@Хранение=\"Нет\"]").OfType<XPathNavigator>().ToList())
            {
                item.DeleteSelf();
            }
            foreach (XPathNavigator item in nav.Select("//Атрибут/@Хранение").OfType<XPathNavigator>().ToList())
            {
                item.DeleteSelf();
            }
            foreach (XPathNavigator item in nav.Select("//Атрибут/@Печать").OfType<XPathNavigator>().ToList())
            {
                item.DeleteSelf();
            }

            doc.LoadXml(node.OuterXml); // Сброс схемы XML (патч для поддержки печати несохраненных атрибутов)
        }

        return doc;
    }

    /// <summary>
    /// PageNumberAtPart is the 1-based position of this page within the part, so the third page
    /// recorded gets 3. The four barcodes sit in a row at y 38 (x 50, 314, 452, 590), but on page 1
    /// they are turned 90 degrees and stacked at x 740 (y 200, 462, 602, 740).
    /// </summary>
    protected override void OnPageCreated(IPage page, string xml)
    {
        var doc = new XmlDocument();
        doc.LoadXml(xml);
        XmlPages.Add(doc);
        page.PageNumberAtPart = XmlPages.Count;

        page.EAN13BarCodes = new()
        {
            new(_drawingContext) { Location = new(50, 38) },
            new(_drawingContext) { Location = new(314, 38) },
            new(_drawingContext) { Location = new(452, 38) },
            new(_drawingContext) { Location = new(590, 38) }
        };
        if (page.PageNumber == 1)
        {
            page.EAN13BarCodes[0].Rotation = BkRotation.Rotate90;
            page.EAN13BarCodes[1].Rotation = BkRotation.Rotate90;
            page.EAN13BarCodes[2].Rotation = BkRotation.Rotate90;
            page.EAN13BarCodes[3].Rotation = BkRotation.Rotate90;
            page.EAN13BarCodes[0].Location = new BkPoint(740, 200);
            page.EAN13BarCodes[1].Location = new BkPoint(740, 462);
            page.EAN13BarCodes[2].Location = new BkPoint(740, 602);
            page.EAN13BarCodes[3].Location = new BkPoint(740, 740);
        }

        base.OnPageCreated(page, xml);
    }

    protected virtual IPage InitNewPage(bool isNextPage, int pageNumber)
    {
        var page = new Page(PageSize, Padding, 10, PageData.PrintingTime, this)
        {
            Elements = new(),
            Notes = new(),
            PageNumber = pageNumber,
            PartNumber = PartNumber
        };
        // The lower limit for table content depends on where the QR codes sit: first page, section
        // 10, or any other page. A further 25 units are kept free below the data.
        page.BottomBoundOfData = (pageNumber == 1) ? PageConstants.QrCodesTopBoundFirstPage : (PartNumber == 10) ? PageConstants.QrCodesTopBoundLastSection : PageConstants.QrCodesTopBoundOtherPages;
        page.BottomBoundOfData -= 25;

        // Pages after the first start a fresh XML fragment with the root named after Description.
        // GetSectionIds returns null here, which string.Format writes as nothing, so the tag
        // becomes "<Доходы>" in the profit factory.
        if (pageNumber != 1)
        {
            _xml = string.Format("<{0}{1}>", Description, GetSectionIds());
        }

        return page;
    }

    protected virtual string GetSectionIds() => null;

    protected virtual string GetXmlNode(object value) => null;

    /// <summary>
    /// Closes the root tag, then deletes the root's last child, the node of the row that did not
    /// fit and was taken off the table, so the XML matches what is printed.
    /// </summary>
    protected virtual void PreparePageData()
    {
        _xml += string.Format("</{0}>", Description);
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(_xml);
        var nodes = doc.CreateNavigator().Select(string.Format("{0}/*[last()]", Description));
        foreach (var node in nodes)
        {
            ((XPathNavigator)node).DeleteSelf();
        }
        _xml = doc.OuterXml;
    }

    protected virtual void CreateEmptyRow(TableElement table)
    {
        // The new row goes below the highest existing row index; only column 1 gets text, and the
        // other columns stay empty.
        var row = table.Cells.Max(x => x.Row) + 1;
        for (int i = 0; i < table.Columns.Count; i++)
        {
            table.AddCell(row, i, (i == 1) ? EmptyRow : string.Empty, BkTextAlignment.Left, BkFontWeight.Normal, false, false);
        }
    }

    /// <summary>
    /// Fills the first table on the page from content, moving on to new pages as needed; start
    /// holds the index of the first item not yet placed. An empty list still runs one pass so that
    /// the subheader and, if NeedPrintEmptyRow, the empty-row text are printed. That pass ends at
    /// the break when they fit, or moves them to a new page and returns when they do not.
    /// </summary>
    protected virtual void AddContentToTable<U>(U content, ref IPage page, int indexOffset = 0) where U : IList
    {
        int start = 0;
        var table = page.Elements.OfType<TableElement>().ToList()[0];
        while (start < content.Count || content.Count == 0)
        {
            CreateSubHeaderRow(content, table);
            if (NeedPrintEmptyRow && content.Count == 0)
            {
                CreateEmptyRow(table);
            }
            if ((table.Location.Y + table.Height) >= page.BottomBoundOfData)
            {
                // Главный сигнал для разрыва страницы если разрешено печатать пустую строку когда таблица пустая (названия полей перенесены)
                if (NeedPrintEmptyRow && content.Count == 0)
                {
                    table.RemoveRow(table.RowCount); // Удалить пустую строку
                }

                // Drops the subheader just added, the highest row, so it is reprinted on the next
                // page.
                table.Cells.RemoveAll(x => x.Row == table.Cells.Max(u => u.Row));
                _xml += string.Format("</{0}>", Description);
                _pageBreak = true;
            }
            else if (content.Count == 0)
            {
                break;
            }

            if (!_pageBreak)
            {
                for (int i = start; i < content.Count; i++)
                {
                    // The displayed number is i + 1 + indexOffset, so the first item with an
                    // offset of 0 is shown as 1.
                    var result = GetXmlNode(content[i]);
                    if (result != null)
                    {
                        _xml += result;
                    }

                    CreateDataRow(content[i], table.Cells.Max(x => x.Row) + 1, i + (1 + indexOffset), table);

                    // The test uses _xml with its closing tag added, because the barcodes must
                    // hold the finished page fragment.
                    if (!Barcode.IsInSizeBottomQRCodes(string.Format("{0}</{1}>", _xml, Description), page.PartNumber, PageData.PrintingTime))
                    {
                        // A row taller than MaxRowHeight, or the first item of a page with no data
                        // rows yet, would not fit on any page, so printing stops with an error
                        // naming the section and the row text instead of looping.
                        if (table.GetRowHeight(table.RowCount) > table.MaxRowHeight || (i == start && table.RowCount <= table.FirstDataRowNumber))
                        {
                            throw new DeclarationPrintingException(string.Format("Длина нижеуказанной строки выходит за пределы допустимого диапазона. Рекомендуем использовать общепринятые сокращения, чтобы сократить длину строки. <br /> Раздел {0}, Строка {1}", ActualPartNumber, string.Join(" ", table.GetRow(table.RowCount).Select(c => c.Text.Text).Where(s => !string.IsNullOrEmpty(s)).ToArray())), null, content[i]);
                        }

                        table.RemoveRow(table.RowCount);
                        // When the very first item does not fit, the subheader above it is removed
                        // too, so the subheader is not left alone at the bottom of the page.
                        if (i == 0)
                        {
                            table.RemoveRow(table.RowCount);
                        }
                        PreparePageData();
                        start = i;
                        _pageBreak = true;
                        break;
                    }

                    // This is the same rollback as the barcode case, triggered by the table
                    // reaching the bottom bound; only the row height check applies here.
                    if ((table.Location.Y + table.Height) >= page.BottomBoundOfData)
                    {
                        if (table.GetRowHeight(table.RowCount) > table.MaxRowHeight)
                        {
                            throw new DeclarationPrintingException(string.Format("Длина нижеуказанной строки выходит за пределы допустимого диапазона. Рекомендуем использовать общепринятые сокращения, чтобы сократить длину строки. <br /> Раздел {0}, Строка {1}", ActualPartNumber, string.Join(" ", table.GetRow(table.RowCount).Select(c => c.Text.Text).Where(s => !string.IsNullOrEmpty(s)).ToArray())), null, content[i]);
                        }

                        table.RemoveRow(table.RowCount);
                        if (i == 0)
                        {
                            table.RemoveRow(table.RowCount);
                        }
                        start = i;
                        PreparePageData();
                        _pageBreak = true;
                        break;
                    }

                    // After the last item, start moves past the end, which ends the outer loop.
                    if (i == content.Count - 1)
                    {
                        start = i + 1;
                    }
                }
            }

            // The full page is recorded, the page counter advances, and filling resumes from start
            // on a new page, whose first table becomes the target.
            if (_pageBreak)
            {
                OnPageCreated(page, _xml);
                _currentPageNumber++;
                page = InitNewPage(_pageBreak, _currentPageNumber);
                _pageBreak = false;
                table = page.Elements.OfType<TableElement>().ToList()[0];
                if (content.Count == 0)
                {
                    CreateSubHeaderRow(content, table);
                    if (NeedPrintEmptyRow && content.Count == 0)
                    {
                        CreateEmptyRow(table);
                    }

                    return;
                }
            }
        }

    }

    /// <summary>
    /// Добавить строку с контентом в таблицу
    /// </summary>
    protected virtual void CreateDataRow(object asset, int row, int index, TableElement table) => CreateDataRow(asset, row, index, table, 10);

    /// <summary>
    /// Добавить строку с контентом в таблицу
    /// </summary>
    protected virtual void CreateDataRow(object asset, int row, int index, TableElement table, double fontSize)
    {

    }

    protected virtual void CreateSubHeaderRow(object type, TableElement table)
    {
    }

    /// <summary>
    /// Throws InvalidOperationException when U is not an enum; otherwise the base version returns
    /// an empty string.
    /// </summary>
    protected virtual string GetPrintableDescription<U>(U value) where U : struct, IConvertible
    {
        if (!typeof(U).IsEnum)
        {
            throw new InvalidOperationException();
        }
        return string.Empty;
    }

    /// <summary>
    /// Returns null for a null or empty value, so the attribute is left out entirely when
    /// concatenated into a tag. Otherwise it returns a leading space, the name and the quoted
    /// value, for example ` Вид="1"`.
    /// </summary>
    protected string MakeAttribute(string name, string value)
    {
        return string.IsNullOrEmpty(value) ? null : string.Format(" {0}=\"{1}\"", name, value);
    }
}
