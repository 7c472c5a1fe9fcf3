/*
 * Lays out section 1, the income table, across as many pages as the income sources need, starting
 * at page 2. CreatePage resets the counters and calls CreatePage(int) once per page until _row,
 * the index of the next unplaced source, reaches the end of the list. Each page gets a centred
 * title, a three-column table, the source rows, a subheader before the first non-principal source,
 * and a total row at the end. It also builds an XML fragment per page whose nodes are copied from
 * Xml in source order. The first page of the section wraps that fragment in an extra page element,
 * which PreparePageData and the closing code must match.
 */
using System;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using Fenvovia.Reporting.Contracts;
using Fenvovia.Reporting.DTO;
using Fenvovia.Reporting.PageModel;
using Fenvovia.Reporting.Primitives;
using Fenvovia.Reporting.ReportModel;

namespace Fenvovia.Reporting.Factory;

[Serializable]
public class ProfitPartFactory : PageFactoryGeneric<ProfitDto>
{
    /// <summary>
    /// _row is the next source index to place and survives between pages. _otherSourceIndex numbers
    /// the non-principal sources as "1) ", "2) " and so on. _otherIncomesNumber is the line number
    /// shown on the subheader.
    /// </summary>
    int _row, _otherSourceIndex, _otherIncomesNumber;
    private IPage _page;
    public override int PartNumber => 1;

    public override string ActualPartNumber => "1";
    public override string Description => "Доходы";

    /// <summary>
    /// The startPage argument is ignored; the section always begins at page 2.
    /// </summary>
    public ProfitPartFactory(BkSize pageSize, BkThickness padding, int startPage, BarcodeService bs, IDeclarationControl declarationControl) : base(pageSize, padding, 2, bs, declarationControl)
    {
        XmlPages = new();
    }

    protected override IPage InitNewPage(bool isNextPage, int pageNumber)
    {
        var page = base.InitNewPage(isNextPage, pageNumber);

        // Page 2 is the section's first page. Its XML opens with a page element holding the
        // printer name, and the closing code adds the matching "</Страница>" only while
        // _currentPageNumber is 2.
        if (pageNumber == 2)
        {
            _xml = "<Страница>";
            _xml += "<СлужебнаяИнформация>";
            _xml += string.Format("<НазваниеПринтера>{0}</НазваниеПринтера>", PageData.PrinterName);
            _xml += "</СлужебнаяИнформация>" + "<";
        }
        else
        {
            _xml = "<";
        }

        _xml = _xml + string.Format("{0}{1}{2}>", Description, PageData.PrintAddress ? " ПечататьДополнительныеРеквизиты=\"1\"" : string.Empty, GetSectionIds());

        var text = new TextElement(string.Empty, string.Format("Раздел 1. Сведения о доходах{0}", page.PageNumber > 2 ? " (продолжение)" : string.Empty), string.Empty, _drawingContext)
        {
            FontSize = 12.0
        };
        // The title is centred by placing its left edge half its width left of the page centre. It
        // is marked "(продолжение)" on every page after 2.
        text.Location = new BkPoint(PageSize.Width / 2 - text.TextWidth / 2, 78);
        text.TextAlignment = BkTextAlignment.Left;
        text.FontWeight = BkFontWeight.Bold;
        text.Width = text.TextWidth;
        var settings = new FormattedTextSettings(0, text.Text.Length, BkFontWeight.Bold, 12.0);
        text.FormattedTextSettings = new[] { settings };
        page.Elements.Add(text);
        var table = new TableElement(PageSize.Width - Padding.Left - Padding.Right, _drawingContext)
        {
            Location = new BkPoint(87, 106)
        };
        table.AddColumn(new TableColumn("№\nп/п", 35));
        table.AddColumn(new TableColumn("Вид дохода", 455));
        table.AddColumn(new TableColumn("Величина дохода (руб.)", 170));
        // Row 1 holds the column numbers 1 to 3. The first source therefore lands at row 2 in
        // CreatePage(int).
        table.AddCell(1, 0, "1", BkTextAlignment.Center, BkFontWeight.Normal, false, false);
        table.AddCell(1, 1, "2", BkTextAlignment.Center, BkFontWeight.Normal, false, false);
        table.AddCell(1, 2, "3", BkTextAlignment.Center, BkFontWeight.Normal, false, false);
        // A single row may be at most the space between the bottom of the header and 720 less 31.
        table.MaxRowHeight = 720.0 - (table.Location.Y + table.Height + 31.0);
        if (pageNumber > 1)
        {
            table.FirstDataRowNumber = 4;
        }
        page.Elements.Add(table);

        return page;
    }

    protected override string GetSectionIds() => null;

    /// <summary>
    /// The XML node is found by the source's position in Profit.Source. XPath positions start at 1,
    /// so the source at index 0 takes the first "Доход" element.
    /// </summary>
    protected override string GetXmlNode(object value)
    {
        var source = (ProfitSource)value;
        var index = PageData.Profit.Source.IndexOf(source);
        return Xml.SelectSingleNode(string.Format("//Доход[position()={0}]", index + 1)).OuterXml;
    }

    protected override void CreateDataRow(object asset, int row, int index, TableElement table)
    {
        var data = (ProfitSource)asset;
        // Rows with a positive amount are printed bold.
        var fontWeight = data.Value > 0 ? BkFontWeight.Bold : BkFontWeight.Normal;

        table.AddCell(row, 0, data.IsPrincipalSource ? (index + 1).ToString() : string.Empty, BkTextAlignment.Center, fontWeight, !data.IsPrincipalSource, false);
        // Non-principal sources are given no number but a "n) " prefix instead. They use ShortName
        // when additional details are not printed and ShortName is not empty.
        table.AddCell(row, 1, string.Format("{0}{1}", !data.IsPrincipalSource ? _otherSourceIndex + ") " : string.Empty, (!PageData.PrintAddress && !data.IsPrincipalSource && data.ShortName != string.Empty) ? data.ShortName : data.Name), BkTextAlignment.Left, fontWeight, false, false);
        table.AddCell(row, 2, data.Value.ToString("### ### ### ##0.00"), BkTextAlignment.Right, fontWeight);
    }

    protected override void CreateSubHeaderRow(object type, TableElement table)
    {
        int row = table.RowCount + 1;
        // Zero is printed when there are no other sources, and the number is only bold when there
        // are.
        table.AddCell(row, 0, _otherIncomesNumber.ToString(), BkTextAlignment.Center, PageData.Profit.IsOtherSources ? BkFontWeight.Bold : BkFontWeight.Normal);
        table.AddCell(row, 1, "Иные доходы (указать вид дохода):", BkTextAlignment.Left);
        table.AddCell(row, 2, (PageData.Profit.IsOtherSources) ? string.Empty : "0,00", BkTextAlignment.Right);
    }

    protected void CreatePage(int pageNumber)
    {
        var page = InitNewPage(_pageBreak, pageNumber);
        _pageBreak = false;
        var table = page.Elements.OfType<TableElement>().ToList()[0];
        // increase maps source index i to table row i - _row + increase. It starts at 2 after the
        // numbering row and becomes 3 once the subheader takes a row.
        int increase = 2;
        bool sourceCreated = true;

        for (int i = _row; i < PageData.Profit.Source.Count; i++)
        {
            var source = PageData.Profit.Source[i];
            // At the first non-principal source on a page, the subheader is inserted and i is
            // stepped back, so the same source is processed again on the next pass. sourceCreated
            // is local, so a page that begins with other sources gets its own subheader.
            if (!source.IsPrincipalSource & sourceCreated)
            {
                sourceCreated = false;
                CreateSubHeaderRow(null, table);
                i--;
                increase = 3;
                continue;
            }

            var result = GetXmlNode(source);
            if (result != null)
            {
                _xml += result;
            }

            CreateDataRow(source, i - _row + increase, i, table);
            if (!source.IsPrincipalSource)
            {
                _otherSourceIndex += 1;
            }

            // The barcode test closes the income element and, on page 2, the page element, so it
            // checks exactly what would be emitted.
            if (!Barcode.IsInSizeBottomQRCodes(_xml + "</Доходы>" + ((_currentPageNumber == 2) ? "</Страница>" : string.Empty), page.PartNumber, PageData.PrintingTime) || (table.Location.Y + table.Height) >= page.BottomBoundOfData)
            {
                // A source that cannot fit as the first row of a fresh page would never fit on any
                // page, so printing stops with an error naming that source.
                if (i == _row)
                {
                    throw new DeclarationPrintingException(string.Format("Длина нижеуказанной строки выходит за пределы допустимого диапазона. Рекомендуем использовать общепринятые сокращения, чтобы сократить длину строки. <br />\nРаздел 1 (\"Доходы\"), источник дохода: <br />\n{0}", source.Name), null, null);
                }

                table.RemoveRow(table.RowCount);
                PreparePageData();
                _row = i;
                // Undoes the prefix counter increment, because this source will be printed again
                // as the first row of the next page.
                if (!source.IsPrincipalSource)
                {
                    _otherSourceIndex -= 1;
                }
                _pageBreak = true;
                break;
            }

            if (i == PageData.Profit.Source.Count - 1)
            {
                _row = PageData.Profit.Source.Count;
            }
        }

        // Reached only once every source is placed. If no other sources exist, the zero subheader
        // is added here before the total.
        if (_row == PageData.Profit.Source.Count)
        {
            if (!PageData.Profit.IsOtherSources)
            {
                CreateSubHeaderRow(null, table);
            }

            // Сгенерировать строку итого
            var totalRow = table.RowCount + 1;
            // The total's line number is the count of principal sources plus 2. With 5 principal
            // and 2 other sources, the subheader is 6 and the total is 7.
            table.AddCell(totalRow, 0, (PageData.Profit.Source.Count - PageData.Profit.Source.Where(x => !x.IsPrincipalSource).Count() + 2).ToString(), BkTextAlignment.Center, BkFontWeight.Bold);
            table.AddCell(totalRow, 1, "Итого доход за отчетный период", BkTextAlignment.Left, BkFontWeight.Bold);
            table.AddCell(totalRow, 2, PageData.Profit.Total.ToString("### ### ### ##0.00"), BkTextAlignment.Right, BkFontWeight.Bold);
            // If the total does not fit, it is removed along with the last source row and, when
            // added just above, the subheader. _row is moved back to the last source so that this
            // source and the total start the next page together.
            if ((table.Location.Y + table.Height) >= page.BottomBoundOfData)
            {
                table.RemoveRow(table.RowCount);
                table.RemoveRow(table.RowCount);
                if (!PageData.Profit.IsOtherSources)
                {
                    table.RemoveRow(table.RowCount);
                }
                _row = PageData.Profit.Source.Count - 1;
                if (!PageData.Profit.Source[_row].IsPrincipalSource)
                {
                    _otherSourceIndex -= 1;
                }
                PreparePageData();
                _pageBreak = true;
            }
            else
            {
                _xml = _xml + string.Format("</{0}>{1}", Description, (_currentPageNumber == 2 ? "</Страница>" : string.Empty));
            }
        }

        page.Elements.Add(table);

        // Note 1 is attached to the title, the first element added by InitNewPage, and note 2 to
        // the header cell of the amount column.
        var noteElement = new NoteElement((TextElement)page.Elements[0], page, _drawingContext)
        {
            Index = 1,
            Note = "Указываются  доходы  (включая  пенсии,  пособия,  иные выплаты) за отчетный период"
        };
        page.Notes.Add(noteElement);
        noteElement = new NoteElement(table.Cells.FirstOrDefault(x => x.Row == 0 && x.Column == 2)?.Text, page, _drawingContext)
        {
            Index = 2,
            Note = "Доход,  полученный  в  иностранной валюте, указывается в рублях по\r\nкурсу Банка  России на дату получения дохода. Доход, полученный в цифровой\r\nвалюте, стоимость которой определяется в иностранной валюте, указывается в\r\nрублях путем  пересчета стоимости полученной цифровой валюты, выраженной в\r\nиностранной валюте, в рубли по курсу Банка России, установленному на дату\r\nполучения дохода"
        };
        page.Notes.Add(noteElement);
        var note = table.Cells.FirstOrDefault(s => s.Text.Text == "6" && s.Column == 0);
        if (note != null)
        {
            noteElement = new NoteElement(table.Cells.FirstOrDefault(x => x.Row == note.Row && x.Column == 1)?.Text, page, _drawingContext)
            {
                Index = 3,
                Note = "В случае указания дохода от продажи цифрового финансового актива,\r\nцифровых  прав и цифровой валюты дополнительно указываются дата отчуждения,\r\nсведения об операторе информационной системы (инвестиционной платформы) и\r\nвид цифровой валюты"
            };
            page.Notes.Add(noteElement);
        }
        // Notes are ordered by Index, whatever order they were added in.
        page.Notes.Sort((NoteElement x, NoteElement y) => x.Index.CompareTo(y.Index));
        OnPageCreated(page, _xml);
    }

    protected override void CreatePage()
    {
        if (PageData.Profit != null)
        {
            _row = 0;
            _otherIncomesNumber = PageData.Profit.Source.Count - PageData.Profit.Source.Where(x => !x.IsPrincipalSource).Count() + 1;
            _otherSourceIndex = 1;

            while (_row < PageData.Profit.Source.Count)
            {
                CreatePage(_currentPageNumber);
                _currentPageNumber++;
            }
        }
    }

    protected override void PreparePageData()
    {
        // Closes the income element, and on page 2 the page element as well, before parsing.
        _xml = string.Format("{0}{1}", _xml, string.Format("</{0}>{1}", Description, (_currentPageNumber == 2 ? "</Страница>" : string.Empty)));

        XmlDocument doc = new XmlDocument();
        doc.LoadXml(_xml);
        var nodes = doc.CreateNavigator().Select(string.Format("{0}/{1}/*[last()]", (_currentPageNumber == 2) ? "//Страница" : string.Empty, Description));
        foreach (var node in nodes)
        {
            ((XPathNavigator)node).DeleteSelf();
        }
        _xml = doc.OuterXml;
    }
}
