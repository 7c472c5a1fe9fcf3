/*
 * Draws one declaration page onto the page's drawing context, pulling layout, brushes and data
 * from the IPage and its Owner. Render pushes a scale transform and paints a white background,
 * then draws the optional watermark, the page elements, the QR codes, a continuation note,
 * footnotes, the EAN-13 codes, the signature area and the page number, in that order. QR and
 * EAN-13 payloads are produced during each render through the owner's BarcodeService, so its
 * Declaration must already be set. RenderEAN13Barcode stores the Digits of the page's EAN-13
 * elements and RenderSign prints them as text, so those two calls must keep their order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Norrivio.Xsb.UtilsImport.Utils;
using Fenvovia.Reporting.Contracts;
using Fenvovia.Reporting.PageModel;
using Fenvovia.Reporting.Primitives;

namespace Fenvovia.Reporting
{
    public static class PageVisualExt
    {
        /// <summary>
        /// Coordinates used below are unscaled page units, because the scale transform is pushed
        /// before anything is drawn.
        /// </summary>
        public static void Render(this IPage pageVisual)
        {
            var pageSize = pageVisual.PageSize;
            double scale = pageVisual.Scale;
            bool drawWatermark = pageVisual.DrawWatermark;
            List<PageElement> elements = pageVisual.Elements;
            int partNumber = pageVisual.PartNumber;
            DeclarationInitializer owner = pageVisual.Owner;
            List<QRBarcodeElement>? qrBarCodes = pageVisual.QRBarCodes;
            // The page's QR list is emptied first so codes from an earlier Render call are not
            // drawn again next to the new ones.
            qrBarCodes.Clear();
            var pageFactory = pageVisual.PageFactory;
            var padding = pageVisual.Padding;
            int pageNumberAtPart = pageVisual.PageNumberAtPart;
            BkPen reportPen = pageVisual.ReportPen;
            List<NoteElement>? notes = pageVisual.Notes;
            var mainRect = new BkRect(0, 0, pageSize.Width, pageSize.Height);
            var dc = pageVisual.DrawingContext;
            // Guidelines are set at x 0.5 and at the page bottom plus 0.5; they and the uniform
            // scale pushed next remain in effect for all drawing in this method, as nothing here
            // pops them.
            dc.PushGuidelineSet(new double[]{0.5}, new double[]{((int)mainRect.Bottom)+0.5});
            var st = new BkScaleTransform(scale, scale);
            dc.PushTransform(st);
            // The white fill is drawn first so the watermark and every later element sit on top of
            // it.
            dc.DrawRectangle(BkBrush.White, null, mainRect);
            if (drawWatermark)
            {
                RenderWatermark(pageVisual, dc);
            }

            // Elements draw in list order, so later entries paint over earlier ones where they
            // overlap.
            foreach (var element in elements)
            {
                element.Draw();
            }

            // Part 0 is the first page: three QR codes from the first XML page, one at fixed
            // coordinates near the top and two side by side on the first-page QR band, 200 units
            // apart.
            if (partNumber == 0)
            {
                // The overall page count is narrowed to a byte here, so totals above 255 wrap.
                var qrData = owner.Barcode.GetFirstPageQRCodes(pageFactory.XmlPages[0].InnerXml,
                    (byte)owner.PagesCount, owner.PrintingTime, pageFactory.ReserveData, out var strings);

                qrBarCodes.Add(new QRBarcodeElement(dc)
                {
                    Location = new BkPoint(578, 38),
                    BarCodeData = qrData[0],     // Первый QR код
                    QrCodeString = strings[0]
                });

                qrBarCodes.Add(new QRBarcodeElement(dc)
                {
                    Location = new BkPoint(padding.Left, PageConstants.QrCodesTopBoundFirstPage),
                    BarCodeData = qrData[1],     // Второй QR код
                    QrCodeString = strings[1]
                });

                qrBarCodes.Add(new QRBarcodeElement(dc)
                {
                    Location = new BkPoint(padding.Left + 200, PageConstants.QrCodesTopBoundFirstPage),
                    BarCodeData = qrData[2],     // Третий QR код
                    QrCodeString = strings[2]
                });
            }
            else
            {
                // Other parts read the XML page at the 1-based page number within the part, e.g.
                // page 2 reads XmlPages[1], and get two QR codes side by side.
                var qrData = owner.Barcode.GenerateBottomQRCodes(pageFactory.XmlPages[pageNumberAtPart - 1].InnerXml, partNumber,
                    pageNumberAtPart, pageFactory.PagesCount, owner.PagesCount,
                    owner.PrintingTime, pageFactory.ReserveData, out var strings);

                // Part 10 places its codes on a separate top bound; every other part shares
                // QrCodesTopBoundOtherPages.
                qrBarCodes.Add(new QRBarcodeElement(dc)
                {
                    Location = new BkPoint(padding.Left, partNumber != 10 ? PageConstants.QrCodesTopBoundOtherPages : PageConstants.QrCodesTopBoundLastSection),
                    BarCodeData = qrData[0],    // Первый QR код
                    QrCodeString = strings[0]
                });

                qrBarCodes.Add(new QRBarcodeElement(dc)
                {
                    Location = new BkPoint(padding.Left + 200, partNumber != 10 ? PageConstants.QrCodesTopBoundOtherPages : PageConstants.QrCodesTopBoundLastSection),
                    BarCodeData = qrData[1],    // Второй QR код
                    QrCodeString = strings[1]
                });
            }

            if (qrBarCodes != null)
            {
                foreach (var element in qrBarCodes)
                {
                    element.Draw();
                }
            }

            // The continuation note goes on every page of a multi-page part except the last, e.g.
            // with three XML pages pages 1 and 2 get it and page 3 does not.
            if (pageFactory.PagesCount > 1 && pageNumberAtPart < pageFactory.XmlPages.Count)
            {
                var nextPage = new TextElement(string.Empty, "Продолжение на\nследующей странице", string.Empty, dc);
                // Right-aligned by subtracting the text width from a 38-unit right margin.
                nextPage.Location = new BkPoint(pageSize.Width - 38 - nextPage.TextWidth, 805);
                // Italic 10-point style applied over the whole text range.
                var settings = new FormattedTextSettings(0, nextPage.Text.Length, BkFontWeight.Normal, 10)
                { FontStyle = BkFontStyle.Italic };
                nextPage.FormattedTextSettings = new[] { settings };
                nextPage.Draw();
            }

            if (notes != null && notes.Count > 0)
            {
                // List.Reverse works in place, so the page's Notes list is left in reversed order
                // after drawing.
                notes.Reverse();
                foreach (var note in notes)
                {
                    note.Draw();
                }

                // The separator sits 5 units above the stacked notes: page height minus 38, minus
                // the summed note heights, minus 5, e.g. height 1000 with notes of 20 and 30 gives
                // y 907.
                dc.DrawLine(reportPen,
                    new BkPoint(padding.Left - 20,
                        pageSize.Height - 38 - notes.Sum(x => x.NoteHeight) - 5),
                    new BkPoint(padding.Left + 200,
                        pageSize.Height - 38 - notes.Sum(x => x.NoteHeight) - 5));
            }

            // EAN-13 codes must be drawn before RenderSign, which prints the Digits stored by this
            // call.
            RenderEAN13Barcode(pageVisual, dc);
            RenderSign(pageVisual, dc);
            RenderPageNumber(pageVisual, dc);

        }

        /// <summary>
        /// Draws 120-point light gray text rotated 45 degrees, centred by offsetting half the free
        /// width and height on each axis.
        /// </summary>
        static void RenderWatermark(this IPage pageVisual, IDrawingContext dc)
        {
            var wm = new TextElement("", "ОБРАЗЕЦ", "", dc);
            wm.FontSize = 120;
            wm.Brush = BkBrush.LightGray;
            wm.TextAlignment = BkTextAlignment.Center;
            wm.RotationDegrees = 45;
            var sz = pageVisual.PageSize;
            wm.Location = new BkPoint((sz.Width - wm.Width)/2, (sz.Height - wm.Height) / 2);
            wm.Draw();
        }

        /// <summary>
        /// Lays out the signature area: frame, title, declarant name, optional modification date,
        /// signature placeholder, print date and version, appendix line, EAN-13 digits and package
        /// count, with positions depending on whether the page is first, last or neither.
        /// </summary>
        static void RenderSign(this IPage pageVisual, IDrawingContext dc)
        {
            bool isLastPage = pageVisual.IsLastPage;
            var BoxBrush = pageVisual.BoxBrush;
            var signRect = pageVisual.SignRect;
            var owner = pageVisual.Owner;
            var SignBrush = pageVisual.SignBrush;
            var EAN13BarCodes = pageVisual.EAN13BarCodes;
            var EAN13DigitsBrush = pageVisual.EAN13DigitsBrush;
            var NameBrush = pageVisual.NameBrush;
            var DateAndVerBrush = pageVisual.DateAndVerBrush;
            var TotalDeclarationsInPackage = pageVisual.TotalDeclarationsInPackage;
            var PrintingTime = pageVisual.PrintingTime;
                                                                // Рисуем область подписи
            bool isFirstPage = pageVisual.PageNumber == 1;
            // First page is judged by the overall page number, not the number within the part; it
            // gets 8-point text and a centre taken from signRect, other pages 6-point text and a
            // fixed centre at x 610.
            double maxFontSize = isFirstPage ? 8 : 6;
            double signCenterLeft = isFirstPage ? signRect.Left + signRect.Width / 2 : 610;
            BkPen pen = new BkPen(isLastPage ? BkBrush.LightGray : BoxBrush, 1.0, true);
            // Non-last pages get a double frame: signRect itself and a rectangle inset by 2 on
            // every side.
            if (!isLastPage)
            {
                dc.DrawRectangle(null, pen, signRect);
                BkRect textRect = new BkRect(signRect.Left + 2, signRect.Top + 2, signRect.Width - 4,
                    signRect.Height - 4);
                dc.DrawRectangle(null, pen, textRect);
            }

            // Title is the updating title when IsUpdating, otherwise the plain title for non-Self
            // ownership and empty for Self; a spouse or child suffix is then appended, e.g.
            // updating plus Wife gives the updating title followed by the wife suffix.
            var text = owner.Declaration.IsUpdating
                ? "Уточняющая справка"
                : owner.Declaration.Ownership != Fenvovia.Reporting.ReportModel.Ownership.Self
                    ? "Справка"
                    : string.Empty;

            if (owner.Declaration.Ownership == Fenvovia.Reporting.ReportModel.Ownership.Wife)
            {
                text = $"{text} на супругу";
            }

            if (owner.Declaration.Ownership == Fenvovia.Reporting.ReportModel.Ownership.Husband)
            {
                text = $"{text} на супруга";
            }

            if (owner.Declaration.Ownership == Fenvovia.Reporting.ReportModel.Ownership.Child)
            {
                // Child titles add a second line with the relation's first name and birth year.
                text +=
                    $" на ребенка\n({owner.Declaration.Relation.Name.FirstName} {owner.Declaration.Relation.BirthDay.Year} г.р.)";
            }

            var textElement = new TextElement(string.Empty, text, string.Empty, dc);
            textElement.Brush = NameBrush;
            textElement.FontSize = maxFontSize;
            if (!isLastPage)
            {
                textElement.TextAlignment = BkTextAlignment.Center;
            }
            // Centred under the top edge on non-last pages; on the last page right-aligned 10
            // units inside the right edge.
            textElement.Location = !isLastPage
                ? new BkPoint(signRect.Left + signRect.Width / 2, signRect.Top + 5)
                : new BkPoint(signRect.Right - textElement.TextWidth - 10, signRect.Top + 5);
            textElement.Draw();


            text = $"{owner.Declaration.Declarant.Name.LastName} {owner.Declaration.Declarant.Name.FirstName} {owner.Declaration.Declarant.Name.Patronymic}";
            var nameElement = new TextElement(string.Empty, text, string.Empty, dc);
            nameElement.Brush = NameBrush;
            nameElement.FontSize = maxFontSize;
            // On the first page the name sits 30 below the top; on others it is bottom-aligned 4
            // units above signRect's bottom.
            double nameY = isFirstPage ? signRect.Top + 30 : (signRect.Bottom - nameElement.Height) - 4;
            nameElement.Location = !isLastPage
                ? new BkPoint(signRect.Left + signRect.Width / 2 - nameElement.TextWidth / 2, nameY)
                : new BkPoint(signRect.Right - nameElement.TextWidth - 10, signRect.Bottom - nameElement.Height - 4);
            // A name wider than signRect on a non-last page is shortened to last name and initials
            // and re-centred, e.g. last name plus "I.P." when a patronymic exists.
            if (nameElement.TextWidth > signRect.Width && !isLastPage)
            {
                var declarantName = owner.Declaration.Declarant.Name;
                if (!declarantName.PatronymicIsEmpty)
                {
                    nameElement.Text =
                        $"{declarantName.LastName} {declarantName.FirstName[0]}.{declarantName.Patronymic[0]}.";
                }
                else
                {
                    nameElement.Text = $"{declarantName.LastName} {declarantName.FirstName[0]}.";
                }

                nameElement.Location = new BkPoint(signRect.Left + signRect.Width / 2 - nameElement.TextWidth / 2,
                    nameY);
            }

            nameElement.Draw();

            // The modification date is shown only on the first page and only when it was set
            // (later than DateTime.MinValue).
            if (isFirstPage && owner.Declaration.ModificationDate > DateTime.MinValue)
            {
                new TextElement("", $"Дата модификации: {owner.Declaration.ModificationDate:dd.MM.yyyy HH:mm:ss}",
                    "", dc)
                {
                    TextAlignment = BkTextAlignment.Center,
                    FontSize = maxFontSize,
                    Location = new BkPoint(signRect.Left + signRect.Width / 2, nameY + nameElement.TextHeight + 5)
                }.Draw();
            }

            {
                text = "Место для подписи";

                var signElement = new TextElement(string.Empty, text, string.Empty, dc);
                signElement.Location = new BkPoint(signRect.Left + signRect.Width / 2, signRect.Top + signRect.Height / 2 - 4);
                signElement.TextAlignment = BkTextAlignment.Center;
                signElement.FontWeight = BkFontWeight.Normal;
                // The placeholder is gray on the last page and uses SignBrush elsewhere.
                signElement.Brush = isLastPage ? BkBrush.Gray : SignBrush;
                signElement.FormattedTextSettings = new[]
                {
                    new FormattedTextSettings(0, text.Length, fontWeight: BkFontWeight.Normal, 8)
                    { FontStyle = BkFontStyle.Italic }
                };
                signElement.Draw();

                // On pages after the first, a non-null package total is appended in brackets to
                // the print date; the second line holds the program and OS versions.
                var verElement = new TextElement(string.Empty,
                    $"Дата печати: {PrintingTime:dd.MM.yyyy HH:mm:ss}{(TotalDeclarationsInPackage != null && !isFirstPage ? $"[{TotalDeclarationsInPackage}]" : string.Empty)}\n" +
                    $"версия СПО \"Справки БК\" {pageVisual.ProgramVersion}  {Norrivio.Xsb.UtilsImport.Utils.OsVersion.GetOsVersion()}",
                    string.Empty, dc);

                // Y is signRect.Top + 80 on the first page, 1046 on other non-last pages and 1036
                // on the last page.
                verElement.Location = new BkPoint(signCenterLeft,
                    !isLastPage ? isFirstPage ? signRect.Top + 80 : 1046 : 1036);
                if (!isFirstPage)
                {
                    verElement.Width = 160;
                }

                verElement.TextAlignment = BkTextAlignment.Center;
                verElement.FontWeight = BkFontWeight.Normal;
                verElement.Brush = DateAndVerBrush;
                verElement.FontSize = maxFontSize;
                verElement.Draw();

                TextElement? appendixElement = null;

                // The appendix line appears only on the last page and only for a sheet count above
                // zero, placed just below the version text.
                if (isLastPage)
                {
                    if (owner.Declaration.SheetOfAppendixCount != null)
                    {
                        if (owner.Declaration.SheetOfAppendixCount.Value > 0)
                        {
                            var format = "Приложение на {0} лист{1}";
                            var sheetCount = owner.Declaration.SheetOfAppendixCount.HasValue ? owner.Declaration.SheetOfAppendixCount.Value.ToString() : "___";
                            // The suffix is "е" when the count ends in 1 but not 11, otherwise
                            // "ах", e.g. 1 and 21 give "е", while 3, 11 and 111 give "ах".
                            var suffix = owner.Declaration.SheetOfAppendixCount.HasValue && (owner.Declaration.SheetOfAppendixCount.Value % 100 == 11 || owner.Declaration.SheetOfAppendixCount.Value % 10 != 1) ? "ах" : "е";
                            
                            appendixElement = new TextElement(string.Empty, string.Format(format, sheetCount, suffix), string.Empty, dc);
                            appendixElement.Location = new BkPoint(signCenterLeft, verElement.Location.Y + verElement.Height);
                            appendixElement.Width = 160;
                            appendixElement.FontWeight = BkFontWeight.Normal;
                            appendixElement.Brush = BkBrush.Gray;
                            appendixElement.FontSize = maxFontSize;
                            appendixElement.TextAlignment = BkTextAlignment.Center;
                            appendixElement.Draw();                            
                        }
                    }
                }
                                
                var index = 0;
                var column = 0;

                // Digits are laid out two per row: index 0 and 1 in the first row, 2 and 3 in the
                // second, with column alternating 0, 1, 0, 1.
                foreach (var item in EAN13BarCodes)
                {
                    var element = new TextElement(string.Empty, EAN13BarCodes[index].Digits, string.Empty, dc);

                    element.Brush = EAN13DigitsBrush;
                    element.FontSize = maxFontSize - 1;
                    // Column spacing is 90 units from signRect on the first page and 70 units from
                    // the version text elsewhere.
                    var elementLeft = isFirstPage
                        ? signRect.Left + 42 + 90 * column
                        : verElement.Location.X + 22 + 70 * column;
                    // Rows start below the appendix line when one was drawn, otherwise below the
                    // version text.
                    var elementTop = isLastPage && appendixElement != null
                        ? appendixElement.Location.Y + appendixElement.Height
                        : verElement.Location.Y + verElement.Height;

                    var location = new BkPoint(elementLeft,
                        elementTop + (index > 1 ? element.Height + 7 : 5));
                    element.Location = location;
                    element.Draw();
                    index++;
                    column++;
                    if (column > 1)
                    {
                        column = 0;
                    }

                }

                // Only the first page shows the package count, bottom-aligned in signRect.
                if (isFirstPage)
                {
                    var el = new TextElement("", $"Справок в пакете: {TotalDeclarationsInPackage}", "", dc);
                    el.FontSize = maxFontSize;
                    el.TextAlignment = BkTextAlignment.Center;
                    el.Location = new BkPoint(signCenterLeft, signRect.Bottom - el.TextHeight);
                    el.Draw();
                }

            }                       
        }

        /// <summary>
        /// Fetches the four EAN-13 codes for the page and stores their bars and digits on the
        /// page's first four EAN-13 elements before drawing them; both lists must hold at least
        /// four entries.
        /// </summary>
        static void RenderEAN13Barcode(this IPage pageVisual, IDrawingContext dc)
        {
            var owner = pageVisual.Owner;
            var EAN13BarCodes = pageVisual.EAN13BarCodes;
            int pageNumberAtPart = pageVisual.PageNumberAtPart;
            var pageFactory = pageVisual.PageFactory;
                    
            try
            {
                // Uses the factory's part number, and treats the page as last in its part when its
                // number equals the factory's page count.
                var barCodeData = owner.Barcode.GetEAN13BarCode(pageFactory.PartNumber, pageNumberAtPart,
                    pageNumberAtPart == pageFactory.PagesCount, owner.PrintingTime);

                EAN13BarCodes[0].BarCodeData = barCodeData[0].BarCode;
                EAN13BarCodes[1].BarCodeData = barCodeData[1].BarCode;
                EAN13BarCodes[2].BarCodeData = barCodeData[2].BarCode;
                EAN13BarCodes[3].BarCodeData = barCodeData[3].BarCode;
                EAN13BarCodes[0].Digits = barCodeData[0].Digits;
                EAN13BarCodes[1].Digits = barCodeData[1].Digits;
                EAN13BarCodes[2].Digits = barCodeData[2].Digits;
                EAN13BarCodes[3].Digits = barCodeData[3].Digits;
                EAN13BarCodes[0].Draw();
                EAN13BarCodes[1].Draw();
                EAN13BarCodes[2].Draw();
                EAN13BarCodes[3].Draw();
            }
            catch (Exception e)
            {
                // Rethrows with the same message, keeping the original exception as the inner
                // exception.
                throw new Exception(e.Message, e);
            }
        }

        /// <summary>
        /// Draws the overall page number at half the page width, 35 units above the bottom edge.
        /// </summary>
        private static void RenderPageNumber(this IPage pageVisual, IDrawingContext dc)
        {
            var pageNumber = pageVisual.PageNumber;
            var pageSize = pageVisual.PageSize;
            var pageNumberElement = new TextElement(string.Empty, pageNumber.ToString(), string.Empty, dc);
            pageNumberElement.Location = new BkPoint(pageSize.Width / 2, pageSize.Height - 35);
            pageNumberElement.FontWeight = BkFontWeight.Normal;
            pageNumberElement.Brush = pageVisual.PageNumberBrush;
            pageNumberElement.Draw();
        }
    }
}
