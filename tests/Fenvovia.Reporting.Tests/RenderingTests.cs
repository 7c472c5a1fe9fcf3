/*
 * Builds sample declarations, loads them into ImageSharpDeclarationControl the way a caller does
 * and checks the output. The checks cover the pages it builds: section order, continuation pages,
 * totals and empty rows, and errors for data that fits no page. They also cover what SavePage and
 * Print write: A4 at 300 dpi, PNG or TIFF, and QR codes that ZXing decodes back to the page XML.
 * Some tests change control options or format text through BkFormattedText. Texts, Column, Render,
 * Pixels, ReadQr and Payload read the pages and images back. Tests that only read use the shared
 * Sample control; tests that change the package or options load their own control.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Xml;
using Fenvovia.Reporting.Contracts;
using Fenvovia.Reporting.PageModel;
using Fenvovia.Reporting.Primitives;
using Norrivio.Xsb.Model;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Metadata;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;
using Xunit;
using ZXing;

namespace Fenvovia.Reporting.Tests
{
    /// <summary>Page building and rendering through <see cref="ImageSharpDeclarationControl"/>, as a caller runs them.</summary>
    public class RenderingTests
    {
        /// <summary>
        /// Built on first use and shared, because loading and laying out the full sample
        /// declaration is needed by several tests. Tests that set options load a control of their
        /// own, so this one keeps its defaults.
        /// </summary>
        private static readonly Lazy<ImageSharpDeclarationControl> Sample = new(() => Load(SamplePackage.Build()));

        [Fact]
        public void FullDeclarationGivesItsSectionsInDocumentOrder()
        {
            var control = Sample.Value;
            var pages = control.Pages;
            // Part numbers are not in document order: parts 33, 34 and 35 (3.3 to 3.5) are printed
            // between part 4 (3.2) and part 5 (Раздел 4).
            int[] order = { 0, 1, 2, 3, 4, 33, 34, 35, 5, 6, 7, 8, 9, 10 };
            var headers = new Dictionary<int, string>
            {
                [0] = "СПРАВКА", [1] = "Раздел 1.", [2] = "Раздел 2.", [3] = "Раздел 3.", [4] = "3.2.", [33] = "3.3.", [34] = "3.4.",
                [35] = "3.5.", [5] = "Раздел 4.", [6] = "Раздел 5.", [7] = "5.2.", [8] = "Раздел 6.", [9] = "6.2.", [10] = "Раздел 7."
            };

            // Keeps a page's part number only where it differs from the page before. A section
            // that runs over several pages then counts once, and the list must equal order.
            Assert.Equal(order, pages.Select(p => p.PartNumber).Where((part, i) => i == 0 || pages[i - 1].PartNumber != part));
            Assert.Equal(Enumerable.Range(1, pages.Count), pages.Select(p => p.PageNumber));
            // The sample has one declaration, so the control's page count and the total of the
            // selected declaration both equal the number of pages.
            Assert.Equal((pages.Count, pages.Count), (control.PagesCount, control.TotalPagesInSelectedDeclaration));
            // The first page of each part must hold a text that starts with that part's heading
            // from the map above.
            Assert.All(order, part => Assert.Contains(Texts(pages.First(p => p.PartNumber == part)), t => t.StartsWith(headers[part])));
            // Exactly one page, the last one, may be marked IsLastPage.
            Assert.Equal(new[] { pages.Count }, pages.Where(p => p.IsLastPage).Select(p => p.PageNumber));
            Assert.Contains("Достоверность и полноту настоящих сведений подтверждаю.", Texts(pages.Last()));

            // Loading the same package from the model instead of the XML must give the same texts
            // on every page.
            var fromModel = Load(SamplePackage.Build(), fromModel: true);
            Assert.Equal(pages.Select(p => string.Join("\n", Texts(p))), fromModel.Pages.Select(p => string.Join("\n", Texts(p))));
        }

        [Fact]
        public void LongSectionGoesOnToContinuationPagesWithoutLosingOrDoublingRows()
        {
            var пакет = SamplePackage.Build();
            var accounts = пакет.Справки[0].Счета;
            accounts.Clear();
            // The balance of row i is i, so the balances also serve as row numbers when the XML
            // pages are checked below.
            for (int i = 1; i <= 40; i++)
                accounts.Add(new Счет { КредитнаяОрганизацияДляПечати = "ПАО Сбербанк, Москва", ВидСчетаИВалютаДляПечати = "Текущий, рубль", ОстатокНаСчете = i });

            // Part 5 holds the accounts, printed under "Раздел 4.".
            var pages = Load(пакет).Pages.Where(p => p.PartNumber == 5).ToList();

            var numbers = Enumerable.Range(1, 40).Select(i => i.ToString()).ToList();
            Assert.True(pages.Count > 1);
            // The result of Select((p, i) => i > 0) is false, true, true, and so on: only the
            // first page's heading has no " (продолжение)" suffix.
            Assert.Equal(pages.Select((p, i) => i > 0), pages.Select(p => Texts(p)[0].EndsWith(" (продолжение)")));
            // Column 0 holds the row numbers. Read across all pages they must be 1 to 40 in order,
            // so no row is lost or printed twice at a page break.
            Assert.Equal(numbers, pages.SelectMany(p => Column(p, 0)));
            // The pages of one part share a PageFactory, which must hold one XML page per printed
            // page.
            Assert.Equal(pages.Count, pages[0].PageFactory.XmlPages.Count);
            // The XML pages must split the accounts in the same way, with balances 1 to 40 in
            // order.
            Assert.Equal(numbers, pages[0].PageFactory.XmlPages
                .SelectMany(x => x.SelectNodes("//Счет/Атрибут[@Имя='ОстатокНаСчете']").Cast<XmlNode>()).Select(n => n.InnerText));
        }

        [Fact]
        public void IncomeTotalsFollowTheLastRowOfTheirContinuationPage()
        {
            // Fifteen income rows are enough to spill part 1 onto a continuation page.
            var pages = Load(SamplePackage.Build(rows: 15)).Pages.Where(p => p.PartNumber == 1).ToList();
            // Row indexes of the first table on the last page, each once, in ascending order.
            var rows = pages.Last().Elements.OfType<TableElement>().First().Cells.Select(c => c.Row).Distinct().OrderBy(r => r).ToList();

            Assert.True(pages.Count > 1);
            // The rows must be 0 to n-1 with no gap, so the totals add no empty rows between the
            // data and themselves.
            Assert.Equal(Enumerable.Range(0, rows.Count), rows);
            // The last text in column 1 must be the total, so the totals come straight after the
            // page's last income row.
            Assert.Equal("Итого доход за отчетный период", Column(pages.Last(), 1).Last());
        }

        [Theory]
        [InlineData(ЗаполняетсяНа.Себя, "Не имею")]
        [InlineData(ЗаполняетсяНа.НесовершеннолетнимРебенком, "Не имеет")]
        public void EmptySectionPrintsItsEmptyRow(ЗаполняетсяНа on, string expected)
        {
            var пакет = SamplePackage.Build(on);
            пакет.Справки[0].Счета.Clear();

            var page = Assert.Single(Load(пакет).Pages, p => p.PartNumber == 5);

            // An emptied section keeps one row, with the wording for the person: "Не имею" for
            // oneself, "Не имеет" for a child. Column 1 is checked because column 0 holds the
            // number.
            Assert.Equal(new[] { expected }, Column(page, 1));
        }

        [Theory]
        [InlineData("row")]
        [InlineData("title")]
        public void DataThatFitsNoPageIsReportedToTheCaller(string what)
        {
            var пакет = SamplePackage.Build();
            // A 47-character phrase repeated 130 times gives 6110 characters, too long for any
            // page.
            string huge = string.Concat(Enumerable.Repeat("Отдел кадров и государственной службы, Москва, ", 130));
            if (what == "row")
                пакет.Справки[0].Счета[0].КредитнаяОрганизацияДляПечати = huge;
            else
                пакет.Справки[0].ТитульныйЛист.НаименованиеКадровогоПодразделения = huge;

            // The outer exception type is not fixed; the cause must be a
            // DeclarationPrintingException as its inner exception.
            var ex = Assert.ThrowsAny<Exception>(() => Load(пакет));

            Assert.IsType<DeclarationPrintingException>(ex.InnerException);
            // The message must name "Раздел 4" only when an account row overflows, and must not
            // name it for the title page.
            Assert.Equal(what == "row", ex.Message.Contains("Раздел 4"));
        }

        [Theory]
        [InlineData(true, false)]
        [InlineData(false, false)]
        [InlineData(true, true)]
        public void SavedPageIsA4At300DpiAndItsCodesCarryThePageData(bool titlePage, bool largestCodes)
        {
            // The largest-codes declaration checks that version-40 codes still decode from the
            // saved image.
            var control = largestCodes ? Load(TitleNeedingTheLargestCodes()) : Sample.Value;
            int index = titlePage ? 0 : control.Pages.Count - 1;
            var page = control.Pages[index];

            using var image = Render(control, index, out var file);

            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, file.Take(4));
            // A4 is 210 by 297 mm. At 300 dpi that is 210 / 25.4 * 300 ≈ 2480 pixels wide and 297
            // / 25.4 * 300 ≈ 3508 pixels high.
            Assert.Equal((2480, 3508), (image.Width, image.Height));
            Assert.Equal((300d, 300d), Dpi(image.Metadata));
            // Each code is read from the image at the location the page gives for it; a code that
            // fails to decode comes back as null.
            var codes = page.QRBarCodes.Select(q => ReadQr(image, q.Location)).ToList();
            Assert.Equal(titlePage ? 3 : 2, codes.Count);
            Assert.DoesNotContain(null, codes);
            string payload = Payload(codes, page);
            if (titlePage)
            {
                // Splits at the first '\n' only, so any line break inside the page XML stays in
                // the second part.
                var lines = payload.Split('\n', 2);
                Assert.Equal("Петров Иван Сергеевич", JsonDocument.Parse(lines[0]).RootElement.GetProperty("Fio").GetString());
                payload = lines[1];
            }
            // PageNumberAtPart is 1-based, so the page's own XML page is at PageNumberAtPart - 1.
            Assert.Equal(page.PageFactory.XmlPages[page.PageNumberAtPart - 1].InnerXml, payload);
            Assert.Equal(4, page.EAN13BarCodes.Count);
            // Each of the four codes must have 13 digits with a valid check digit.
            Assert.All(page.EAN13BarCodes, e => Assert.True(IsEan13(e.Digits), e.Digits));
        }

        [Fact]
        public void OptionsChangeWhatIsDrawn()
        {
            // setUp runs before SelectedDeclarationIndex is set in Load, so the TIFF format, the
            // watermark and scale 0.5 are in force when the pages are built.
            var control = Load(SamplePackage.Build(), c => (c.OutputFileFormat, c.DrawWatermark, c.Scale) = (OutputFormat.Tiff, true, 0.5));
            var plain = Sample.Value;

            // Scale set before the pages are built applies to them; a change of Scale keeps every page.
            using (var half = Render(control, control.Pages.Count - 1, out _))
                Assert.Equal((1240, 1754), (half.Width, half.Height));
            // Setting Scale back must not lose or add pages.
            control.Scale = 1;
            Assert.Equal(plain.Pages.Count, control.Pages.Count);

            using (var marked = Render(control, 0, out var file))
            using (var unmarked = Render(plain, 0, out _))
            {
                // "II*\0" is the little-endian TIFF header.
                Assert.Equal(new byte[] { 0x49, 0x49, 0x2A, 0 }, file.Take(4));
                // The middle of the title page (form text only; no codes, dates or sign box) differs by the watermark alone.
                var middle = new Rectangle(300, 1000, 1900, 1500);
                // The area is 1900 × 1500 = 2,850,000 pixels; more than 20,000 differing ones are
                // taken as the watermark.
                Assert.True(Pixels(marked, middle).Zip(Pixels(unmarked, middle)).Count(x => x.First != x.Second) > 20000);
            }

            foreach (var (printAddress, land) in new[] { (false, "1) Участок 600 кв. м"), (true, "1) Участок, Тверская обл.") })
            {
                // PrintAddress switches the land line in part 2 between the area and the address,
                // without changing the page count.
                control.PrintAddress = printAddress;
                Assert.Equal(plain.Pages.Count, control.Pages.Count);
                Assert.Contains(land, Texts(control.Pages.First(p => p.PartNumber == 2)));
            }
        }

        [Fact]
        public void PrintWritesEveryPageInOrderAsSavePageDrawsIt()
        {
            var control = Sample.Value;
            string folder = Path.Combine(Path.GetTempPath(), "fenvovia-print-" + Guid.NewGuid().ToString("N"));
            try
            {
#pragma warning disable CS0618 // Print is marked obsolete, but it is the control's way to write every page
                // Print writes into a fresh temporary folder with prefix "decl" and number 7.
                control.Print(folder, "decl", 7);
#pragma warning restore CS0618
                var files = Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal).ToList();

                // The name is the prefix, 7 as "007", the page number in three digits, then the
                // part and the page at part in four digits each. The zero padding, with the page
                // number first, makes ordinal name order equal page order.
                Assert.Equal(control.Pages.Select(p => $"decl.007.{p.PageNumber:D3}.{p.PartNumber:D4}.{p.PageNumberAtPart:D4}.png"), files.Select(Path.GetFileName));
                using var printed = Image.Load<L8>(files[0]);
                using var saved = Render(control, 0, out _);
                var all = new Rectangle(0, 0, saved.Width, saved.Height);
                // The first printed file must match SavePage pixel for pixel.
                Assert.True(Pixels(saved, all).SequenceEqual(Pixels(printed, all)));
            }
            finally
            {
                // Runs even when an assertion fails, so the temporary folder does not stay behind.
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void TextStyledInPartDrawsTheRestInTheElementsWeight()
        {
            var control = NewControl();
            long Draw(bool styled)
            {
                // A fresh drawing context for each call, so one drawing's ink does not add to the
                // other's.
                var dc = control.CreateDrawingContext();
                var element = new TextElement(string.Empty, "Иванов Иван Иванович", string.Empty, dc) { Width = 400, Location = new BkPoint(100, 100) };
                // The styled call gives characters 0 to 5 ("Иванов") Normal weight at size 10,
                // leaving the rest to the element's own settings.
                if (styled)
                    element.FormattedTextSettings = new[] { new FormattedTextSettings(0, 6, BkFontWeight.Normal, 10) };
                element.Draw();
                using var stream = new MemoryStream();
                dc.Save(stream);
                using var image = Image.Load<L8>(stream.ToArray());
                // Ink is the sum of 255 minus each gray value, so white adds nothing and black
                // adds 255.
                return Pixels(image, new Rectangle(0, 0, image.Width, image.Height)).Sum(p => 255L - p); // ink
            }

            long plain = Draw(false), styled = Draw(true);
            // For example, plain ink of 100000 requires styled ink between 98000 and 102000.
            Assert.InRange(styled, plain * 0.98, plain * 1.02);
        }

        [Fact]
        public void LongWordsAndClosingQuotesGetZeroWidthSpacesOnceWithTheirStylesKept()
        {
            var dc = NewControl().CreateDrawingContext();
            const string words = "абвгдежзиклмнопрстуф ООО \"Альфа\" и \"Бета\" в Москве";
            var text = new BkFormattedText(words, 13, BkBrush.Black) { MaxTextWidth = 100 };
            // Characters 5 to 9 of the long word are "ежзик": а0 б1 в2 г3 д4 е5 ж6 з7 и8 к9.
            text.SetFontWeight(BkFontWeight.Bold, 5, 5);
            text.SetFontWeight(BkFontWeight.Bold, words.IndexOf("Бета"), 4);
            // Measuring against MaxTextWidth 100 inserts the zero-width spaces into Text.
            text.MeasureText(dc);
            string stuffed = text.Text;

            // One space between the letters of the long word and one after each closing quote; the styles stay on
            // their letters, and measuring again after a change adds none.
            Assert.Equal(words.Length + 19 + 2, stuffed.Length);
            // After the insertions, each run's range, with its zero-width spaces removed, must
            // still cover the letters it was set on.
            Assert.Equal(new[] { "ежзик", "Бета" }, text.TextRuns.OrderBy(r => r.Key.Start).Select(r => stuffed.Substring(r.Key.Start, r.Key.Length).Replace("\u200B", "")));
            text.SetFontWeight(BkFontWeight.Normal);
            text.MeasureText(dc);
            // Measuring again after the weight change must leave Text as it was.
            Assert.Equal(stuffed, text.Text);

            // A larger size over the word and beyond it counts when the word is measured.
            var large = new BkFormattedText("Сверхдлинноеслово и ещё", 13, BkBrush.Black) { MaxTextWidth = 200 };
            large.SetFontSize(40, 0, 23);
            large.MeasureText(dc);
            Assert.Contains('\u200B', large.Text);
        }

        [Fact]
        public void CacheKeyTellsApartTextsThatDifferInCyrillicLetters()
        {
            // Both names are six letters long and differ only in Cyrillic letters, yet their keys
            // must differ.
            string Key(string text) => BkFormattedText.getCacheKey(text, 10, BkFontWeight.Normal, 100, BkBrush.Black, BkTextAlignment.Left, null);

            Assert.NotEqual(Key("Иванов"), Key("Петров"));
        }

        [Theory]
        [InlineData(200, false, true)]
        [InlineData(12000, false, true)]
        [InlineData(12000, true, false)]
        public void PageDataFitsTheBottomCodesByItsPackedSize(int length, bool incompressible, bool fits)
        {
            // Seeded with the length, so each case gets the same letters on every run.
            var random = new Random(length);
            // 26 random capitals carry about 4.7 bits each. 12000 of them stay above 7 KB even
            // ideally packed, more than two codes of the largest version can hold at any level
            // (2953 bytes each at level L).
            string text = incompressible
                ? new string(Enumerable.Range(0, length).Select(_ => (char)random.Next('A', 'Z' + 1)).ToArray())
                : string.Concat(Enumerable.Repeat("ПАО Сбербанк, Москва; ", length / 22));
            string xml = $"<Счета><Счет><Атрибут Имя=\"КредитнаяОрганизацияДляПечати\">{text}</Атрибут></Счет></Счета>";
            // The barcode service is reached through a loaded page's owner; part 5 and the current
            // time go into its check.
            var barcode = Sample.Value.Pages[1].Owner.Barcode;

            Assert.Equal(fits, barcode.IsInSizeBottomQRCodes(xml, 5, DateTime.Now));
        }

        /// <summary>A declaration on the spouse whose title page data needs QR codes of version 40: a long addressee
        /// (reaching under the top-right code), a long name and long registration addresses.</summary>
        private static Пакет TitleNeedingTheLargestCodes()
        {
            var пакет = SamplePackage.Build(ЗаполняетсяНа.СупругойСупруга);
            var t = пакет.Справки[0].ТитульныйЛист;
            // A fixed seed, so the same long texts and the same code size come out on every run.
            var random = new Random(7);
            string[] words = { "Свердловская", "Челябинская", "Курганская", "область", "район", "поселок", "улица", "переулок", "Верх-Исетский", "Академический" };
            // 235 words, each from the list and followed by a number from 1 to 998, fill a
            // registration field.
            string Text() => string.Join(" ", Enumerable.Range(0, 235).Select(_ => words[random.Next(words.Length)] + random.Next(1, 999)));
            t.НаименованиеКадровогоПодразделения = "Управление государственной службы Уральского главного управления Центрального банка Российской Федерации";
            t.ЛичныеДанные.ДокументУдостоверяющийЛичность.Фамилия = "Петрова-Константинопольская";
            // Both the applicant's and the relative's registrations are filled, since the title
            // page data carries both.
            foreach (var person in new[] { t.ЛичныеДанныеЗаявителя, t.ЛичныеДанные })
                (person.Регистрация.Улица, person.Регистрация.ДополнительнаяИнформация) = (Text(), Text());
            return пакет;
        }

        private static ImageSharpDeclarationControl Load(Пакет пакет, Action<ImageSharpDeclarationControl> setUp = null, bool fromModel = false)
        {
            var control = NewControl();
            if (fromModel)
                control.LoadFromXsbModel(пакет);
            else
                control.LoadFromXml(пакет.GetXmlOld().ToString());
            // setUp runs after loading but before the declaration is selected, which is when the
            // pages are built.
            setUp?.Invoke(control);
            control.SelectedDeclarationIndex = 0;
            return control;
        }

        private static ImageSharpDeclarationControl NewControl() => new(true, Path.Combine(Path.GetTempPath(), "fenvovia-preview"), 0, 64, 128);

        /// <summary>Every text of a page: its headings, table cells and notes.</summary>
        private static List<string> Texts(IPage page) => page.Elements
            .SelectMany(e => e is TableElement t ? t.Cells.Select(c => c.Text.Text) : new[] { (e as TextElement)?.Prefix + (e as TextElement)?.Text })
            .Concat(page.Notes.OrderBy(n => n.Index).Select(n => n.Note)).ToList(); // rendering reverses the notes in place

        /// <summary>The texts of one column in the data rows (below the header and the column numbers).</summary>
        private static IEnumerable<string> Column(IPage page, int column) =>
            page.Elements.OfType<TableElement>().First().Cells.Where(c => c.Row > 1 && c.Column == column).OrderBy(c => c.Row).Select(c => c.Text.Text);

        private static Image<L8> Render(ImageSharpDeclarationControl control, int index, out byte[] file)
        {
            using var stream = new MemoryStream();
            // The saved bytes are kept so callers can check the file signature, and the image is
            // decoded as 8-bit gray.
            control.SavePage(index, stream);
            file = stream.ToArray();
            return Image.Load<L8>(file);
        }

        private static byte[] Pixels(Image<L8> image, Rectangle area)
        {
            using var part = image.Clone(x => x.Crop(area));
            // One byte per pixel, row after row, as CopyPixelDataTo writes L8 data.
            var pixels = new byte[area.Width * area.Height];
            part.CopyPixelDataTo(pixels);
            return pixels;
        }

        /// <summary>
        /// Metadata may hold pixels per metre. Multiplying by 0.0254 gives pixels per inch: 11811
        /// per metre gives 300.
        /// </summary>
        private static (double, double) Dpi(ImageMetadata m) => m.ResolutionUnits == PixelResolutionUnit.PixelsPerMeter
            ? (Math.Round(m.HorizontalResolution * 0.0254), Math.Round(m.VerticalResolution * 0.0254))
            : (m.HorizontalResolution, m.VerticalResolution);

        /// <summary>Reads the 493-pixel QR code drawn at a page location. ZXing's detector now and then misses one of these
        /// dense codes, so it is tried both as a pure code and by the finder patterns.</summary>
        private static string ReadQr(Image<L8> image, BkPoint location)
        {
            // Three attempts, stopping at the first that decodes: a tight crop read as a pure
            // code, the same crop found by finder patterns, then a wider crop.
            foreach (var (margin, pure) in new[] { (8, true), (8, false), (24, false) })
            {
                // The location is in page units of 1/96 inch, scaled by 300/96 to pixels: x 578
                // gives 1806.25, rounded to 1806.
                var area = new Rectangle((int)Math.Round(location.X * 300 / 96) - margin, (int)Math.Round(location.Y * 300 / 96) - margin, 493 + 2 * margin, 493 + 2 * margin);
                var reader = new BarcodeReaderGeneric { Options = { PossibleFormats = new[] { BarcodeFormat.QR_CODE }, PureBarcode = pure } };
                var result = reader.Decode(new RGBLuminanceSource(Pixels(image, area), area.Width, area.Height, RGBLuminanceSource.BitmapFormat.Gray8));
                if (result != null)
                    return result.Text;
            }
            return null;
        }

        /// <summary>Joins a page's codes (FBQ1|zip|part|page|pages|total|passport|other|updating|time|guid|i/n|chunk) in order and unpacks them.</summary>
        private static string Payload(List<string> codes, IPage page)
        {
            // Field 11 is "i/n". Its 1-based i puts the codes in order before their chunks are
            // joined.
            var fields = codes.Select(c => c.Split('|')).OrderBy(f => int.Parse(f[11].Split('/')[0])).ToList();
            // Every code must be gzip-packed and carry this page's part number and page number at
            // part.
            Assert.All(fields, f => Assert.Equal(("FBQ1", "G", page.PartNumber.ToString(), page.PageNumberAtPart.ToString()), (f[0], f[1], f[2], f[3])));
            // Every code of the page must share one guid.
            Assert.Single(fields.Select(f => f[10]).Distinct());
            // The chunks in field 12 are joined, base64-decoded and gunzipped back to UTF-8 text.
            using var zip = new GZipStream(new MemoryStream(Convert.FromBase64String(string.Concat(fields.Select(f => f[12])))), CompressionMode.Decompress);
            return new StreamReader(zip, Encoding.UTF8).ReadToEnd();
        }

        /// <summary>
        /// EAN-13 check: digits in even positions (from 0) weigh 1 and the others 3, and the sum
        /// must be a multiple of 10. For 4006381333931 the sum is 90.
        /// </summary>
        private static bool IsEan13(string digits) =>
            digits.Length == 13 && digits.All(char.IsDigit) && digits.Select((c, i) => (c - '0') * (i % 2 == 0 ? 1 : 3)).Sum() % 10 == 0;
    }
}
