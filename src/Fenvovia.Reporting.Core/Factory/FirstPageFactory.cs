/*
 * Builds the title page of the income and property statement, and the XML that goes with it.
 * CreatePage places the fixed blocks: the reason and updating line, the addressee, the centred
 * header and the approval notes. It then calls CreatePageElements, which stacks the declarant,
 * relative, ownership and reporting-period rows downward from the header by moving one BkPoint
 * after each element. The elements list is filled by CreatePageElements and then extended by
 * CreatePage, so header must be positioned before the body is built. If the body runs past the
 * page's data bound, it is rebuilt at a smaller font, and a second overflow raises
 * DeclarationPrintingException. GetXml copies the statement node and strips attribute entries from
 * the copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.XPath;
using Norrivio.Xsb.UtilsImport.Utils;
using Fenvovia.Reporting.Contracts;
using Fenvovia.Reporting.DTO;
using Fenvovia.Reporting.PageModel;
using Fenvovia.Reporting.Primitives;
using Fenvovia.Reporting.ReportModel;

namespace Fenvovia.Reporting.Factory
{
    /// <summary>
    /// Page factory for part 0, typed over FirstPageDto, which supplies the declarant, the
    /// relative, the ownership, the reason, the dates and the source XML read here.
    /// </summary>
    [Serializable]
    public class FirstPageFactory : PageFactoryGeneric<FirstPageDto>
    {
        /// <summary>
        /// Addressee line with the "В" prefix. CreatePage shrinks its font when the content
        /// overflows, and its height decides where header is placed.
        /// </summary>
        private TextElement addressee;

        /// <summary>
        /// Centred statement title. CreatePageElements starts its first row 14 units below this
        /// element's bottom edge, so it must be placed before that call.
        /// </summary>
        private TextElement header;

        private TextElement preamble;

        private TextElement preambleEdition;

        /// <summary>
        /// Working list of page elements. CreatePageElements appends to it, the overflow retry
        /// clears and refills it, and CreatePage finally hands it to the page.
        /// </summary>
        private List<PageElement> elements;

        /// <summary>
        /// Top line that joins the submission reason with the optional updating marker.
        /// </summary>
        private TextElement _updating;

        /// <summary>
        /// Returns a SNILS fragment that starts with a comma, or an empty string when the value is
        /// null or whitespace, so callers can always append it. An 11-character value such as
        /// "12345678901" is regrouped 3-3-3-2 into "123-456-789", then a non-breaking space, then
        /// "01". A value that does not match the pattern is appended as it is.
        /// </summary>
        private string GetSnils(string snils)
        {
            if (snils.IsNullOrWhiteSpace())
                return string.Empty;

            return ", СНИЛС\u00A0" + Regex.Replace(snils, @"(\w{3})(\w{3})(\w{3})(\w{2})", "$1-$2-$3\u00A0$4");
        }

        /// <summary>
        /// Builds the body rows at the given font size, stacking them below the header. Each row
        /// takes the current point as its Location, then the point moves down by the row's height
        /// plus a gap, so reordering rows or dropping an offset shifts every row after it. Most
        /// rows share one width: page width, minus the left padding (95 when zero), minus twice the
        /// right padding (76 when zero). For example, width 800, left 0 and right 20 give 800 - 95
        /// - 40 = 665.
        /// </summary>
        private void CreatePageElements(double fontSize)
        {
            BkPoint location;

            // Rows start at the left padding, 14 units under the header's bottom edge.
            location = new BkPoint(Padding.Left, header.Location.Y + header.Height + 14);

            // Declarant line: full name, birth date, identity document and optional SNILS, joined
            // by commas.
            var textBlock = PageData.Declarant.Name.FullName;
            textBlock += ", " + PageData.Declarant.BirthDay.ToString("dd.MM.yyyy г.р.");
            textBlock += ", " + PageData.Declarant.Identity;
            textBlock += GetSnils(PageData.Declarant.ReserveDataSnils);

            // Arguments are the prefix, the value text and the parenthesised explanatory text; the
            // same pattern holds for every TextElement below.
            var el = new TextElement(
                "Я,",
                $"{textBlock}", "(фамилия, имя, отчество (при наличии), дата рождения, серия и номер паспорта, дата выдачи и орган, выдавший паспорт,\nстраховой номер индивидуального лицевого счета (при наличии)",
                _drawingContext)
            {
                FontSize = fontSize,
                Location = location,
                FontWeight = BkFontWeight.Bold,
                Width = PageSize.Width - (Padding.Left == 0 ? 95 : Padding.Left) - (Padding.Right == 0 ? 76 : Padding.Right * 2)
            };

            // Only the name at the start of the line gets an explicit run, bold at a fixed size of
            // 14 whatever fontSize is.
            el.FormattedTextSettings = new[]
            {
                new FormattedTextSettings(
                    0,
                    PageData.Declarant.Name.FullName.Length,
                    BkFontWeight.Bold,
                    14)
            };

            elements.Add(el);

            location.Offset(0, el.Height + 5);

            // The workplace row appears only when the workplace is not empty; otherwise the
            // occupation row sits directly under the declarant line.
            if (PageData.Declarant.Workplace != string.Empty)
            {
                el = new TextElement(
                    string.Empty,
                    $"{PageData.Declarant.Workplace}{(PageData.Declarant.Workplace != string.Empty ? "," : string.Empty)}", "",
                    _drawingContext)
                {
                    FontSize = fontSize,
                    NeedSeparator = true,
                    Location = location,
                    Width = PageSize.Width - (Padding.Left == 0 ? 95 : Padding.Left) - (Padding.Right == 0 ? 76 : Padding.Right * 2),
                    FontWeight = BkFontWeight.Bold
                };

                elements.Add(el);

                // No extra gap here, so workplace and occupation read as one block.
                location.Offset(0, el.Height);
            }

            // For a candidate, the occupation ends with a semicolon and has no caption, because
            // the applied-for position row below carries the caption. For any other reason it ends
            // with a comma and carries the caption itself.
            el = new TextElement(
                string.Empty,
                $"{PageData.Declarant.Occupation}{(PageData.Reason == SubmitDeclarationReasons.Candidate ? ";" : ",")}", PageData.Reason == SubmitDeclarationReasons.Candidate ? string.Empty : 
                    "(место работы (службы), занимаемая (замещаемая) должность; в случае отсутствия места работы (службы) - род занятий;\nдолжность, на замещение которой претендует гражданин (если применимо))",
                _drawingContext)
            {
                NeedSeparator = true,
                Location = location,
                Width = PageSize.Width - (Padding.Left == 0 ? 95 : Padding.Left) - (Padding.Right == 0 ? 76 : Padding.Right * 2),
                FontWeight = BkFontWeight.Bold,
                FontSize = fontSize
            };

            elements.Add(el);

            // The 5-unit gap is skipped for candidates, since their extra row adds its own gap.
            location.Offset(0, el.Height + (PageData.Reason == SubmitDeclarationReasons.Candidate ? 0 : 5));

            if (PageData.Reason == SubmitDeclarationReasons.Candidate)
            {
                el = new TextElement(
                    string.Empty,
                    $"{PageData.Declarant.Pretendent},", "(место работы (службы), занимаемая (замещаемая) должность; в случае отсутствия места работы (службы) - род занятий;\nдолжность, на замещение которой претендует гражданин (если применимо))",
                    _drawingContext)
                {
                    NeedSeparator = true,
                    Location = location,
                    Width = PageSize.Width - (Padding.Left == 0 ? 95 : Padding.Left) - (Padding.Right == 0 ? 76 : Padding.Right * 2),
                    FontWeight = BkFontWeight.Bold,
                    FontSize = fontSize
                };

                elements.Add(el);

                location.Offset(0, el.Height + 5);
            }

            // Address row: the first 28 characters are set regular, and a bold run starts at index
            // 28 and spans Address.Length characters. With an empty address only the regular run
            // is used.
            el = new TextElement(
                string.Empty, $"зарегистрированный по адресу: {PageData.Declarant.Address}", "(адрес места регистрации)",
                _drawingContext)
            {
                FontSize = fontSize,
                Location = location,
                Width = PageSize.Width - (Padding.Left == 0 ? 95 : Padding.Left) - (Padding.Right == 0 ? 76 : Padding.Right * 2),
                NeedSeparator = true,
                FontWeight = BkFontWeight.Bold,
                FormattedTextSettings = (PageData.Declarant.Address.Length > 0) 
                    ? 
                    new FormattedTextSettings []{
                        new FormattedTextSettings(
                        0,
                        28,
                        BkFontWeight.Normal,
                        fontSize),
                    new FormattedTextSettings(
                        28,
                        PageData.Declarant.Address.Length,
                        BkFontWeight.Bold,
                        fontSize)
                    }
                    :
                    new FormattedTextSettings []{
                        new FormattedTextSettings(
                            0,
                            28,
                            BkFontWeight.Normal,
                            fontSize),
                    }
            };

            elements.Add(el);

            location.Offset(0, el.Height + 15);

            // Ownership sentence. The whole 111-character sentence is set regular, then at most
            // one underlined run marks whose data follows.
            el = new TextElement(
                string.Empty,
                "сообщаю сведения о доходах, расходах своих, супруги (супруга), несовершеннолетнего ребенка (нужное подчеркнуть)",
                string.Empty,
                _drawingContext);
            el.Width = PageSize.Width - (Padding.Left == 0 ? 95 : Padding.Left) - (Padding.Right == 0 ? 76 : Padding.Right * 2);
            el.NeedSeparator = false;
            el.FontWeight = BkFontWeight.Bold;
            el.Location = location;
            
            // Stays default when Ownership matches none of the four cases below, so no underline
            // run is applied.
            FormattedTextSettings ownershipUnderline = default(FormattedTextSettings);

            // Offsets point into the sentence: 37/5 is "своих", 44/7 "супруги", 53/7 "супруга" and
            // 63/27 "несовершеннолетнего ребенка".
            if (PageData.Ownership == Ownership.Self)
            {
                ownershipUnderline = new FormattedTextSettings(
                        37,
                        5,
                        BkFontWeight.Bold,
                        fontSize)
                {
                    TextDecoration = BkTextDecoration.Underline
                };
            }

            if (PageData.Ownership == Ownership.Wife)
            {
                ownershipUnderline = new FormattedTextSettings(
                        44,
                        7,
                        BkFontWeight.Bold,
                        fontSize)
                {
                    TextDecoration = BkTextDecoration.Underline
                };
            }

            if (PageData.Ownership == Ownership.Husband)
            {
                ownershipUnderline = new FormattedTextSettings(
                        53,
                        7,
                        BkFontWeight.Bold,
                        fontSize)
                {
                    TextDecoration = BkTextDecoration.Underline
                };
            }

            if (PageData.Ownership == Ownership.Child)
            {
                ownershipUnderline = new FormattedTextSettings(
                   63,
                   27,
                   BkFontWeight.Bold,
                   fontSize)
                {
                    TextDecoration = BkTextDecoration.Underline
                };
            }

            el.FormattedTextSettings = new FormattedTextSettings[]
            {
                new FormattedTextSettings(
                    0,
                    111,
                    BkFontWeight.Normal,
                    fontSize),
                ownershipUnderline
            };

            elements.Add(el);

            location.Offset(0, el.Height);

            // For Self the relative rows are still drawn with empty text, so the form keeps its
            // blank lines and captions.
            string relationTextBlock = string.Empty;

            if (PageData.Ownership != Ownership.Self)
            {
                relationTextBlock = PageData.Relation.Name.FullName;
                relationTextBlock += ", " + PageData.Relation.BirthDay.ToString("dd.MM.yyyy г.р.");
                relationTextBlock += ", " + PageData.Relation.Identity;
                relationTextBlock += GetSnils(PageData.Relation.ReserveDataSnils);
            }

            el = new TextElement(
                string.Empty,
                relationTextBlock, "(фамилия, имя, отчество (при наличии) в именительном падеже, дата рождения, серия и номер паспорта или свидетельства о рождении (для несовершеннолетнего ребенка, не имеющего паспорта), дата выдачи и орган, выдавший документ, страховой номер индивидуального лицевого счета (при наличии)",
                _drawingContext);

            el.FontSize = fontSize;
            el.Width = PageSize.Width - (Padding.Left == 0 ? 95 : Padding.Left) - (Padding.Right == 0 ? 76 : Padding.Right * 2);
            el.NeedSeparator = true;
            el.FontWeight = BkFontWeight.Bold;
            el.Location = location;

            // The relative's name gets the same bold size-14 run as the declarant's name.
            if (PageData.Ownership != Ownership.Self && PageData.Relation != null)
            {
                el.FormattedTextSettings = new FormattedTextSettings[]
                {
                    new FormattedTextSettings(
                        0,
                        PageData.Relation.Name.FullName.Length,
                        BkFontWeight.Bold,
                        14)
                };
            }

            elements.Add(el);

            location.Offset(0, el.Height + 5);

            // The relative's address, workplace and occupation follow; each reads Relation only
            // when Ownership is not Self.
            el = new TextElement(
                string.Empty,
                 PageData.Ownership == Ownership.Self ? string.Empty : PageData.Relation.Address,
                "(адрес места регистрации)",
                _drawingContext);
            el.FontSize = fontSize;
            el.Width = PageSize.Width - (Padding.Left == 0 ? 95 : Padding.Left) - (Padding.Right == 0 ? 76 : Padding.Right * 2);
            el.NeedSeparator = true;
            el.Location = location;
            el.FontWeight = BkFontWeight.Bold;

            elements.Add(el);

            location.Offset(0, el.Height + 5);

            el = new TextElement(
                string.Empty,
                 PageData.Ownership == Ownership.Self ? string.Empty : PageData.Relation.Workplace,
                 string.Empty,
                _drawingContext)
            {
                Width = PageSize.Width - (Padding.Left == 0 ? 95 : Padding.Left) - (Padding.Right == 0 ? 76 : Padding.Right * 2),
                NeedSeparator = true,
                FontSize = fontSize,
                FontWeight = BkFontWeight.Bold,
                Location = location
            };

            elements.Add(el);

            // No gap after the workplace, matching the declarant block.
            location.Offset(0, el.Height);

            el = new TextElement(
                string.Empty,
                 PageData.Ownership == Ownership.Self ? string.Empty : PageData.Relation.Occupation,
                "(основное место работы (службы), занимаемая (замещаемая) должность; в случае отсутствия места работы (службы) - род занятий)",
                _drawingContext)
            {
                Width = PageSize.Width - (Padding.Left == 0 ? 95 : Padding.Left) - (Padding.Right == 0 ? 76 : Padding.Right * 2),
                NeedSeparator = true,
                FontSize = fontSize,
                FontWeight = BkFontWeight.Bold,
                Location = location
            };

            elements.Add(el);
            
            // The reporting-period sentence is built left to right on one line: each piece moves
            // the point right by its TextWidth plus 10.
            location.Offset(0, el.Height + 20);

            el = new TextElement(
                string.Empty,
                $"за отчетный период с",
                string.Empty,
                _drawingContext);
            el.FontSize = fontSize;
            el.Location = location;

            elements.Add(el);
            // Dates are drawn 3 units higher and 2 points larger. The matching -dateOffsetY after
            // each date returns the point to the base line.
            int dateOffsetY = -3;
            location.Offset(el.TextWidth + 10, dateOffsetY);

            el = new TextElement(
               string.Empty,
                $"{PageData.ReportingPeriod.Begin.ToStringRULong()}",
                string.Empty,
                _drawingContext)
            {
                FontSize = fontSize + 2,
                TextAlignment = BkTextAlignment.Left,
                FontWeight = BkFontWeight.Bold,
                Location = location
            };

            elements.Add(el);
            location.Offset(el.TextWidth + 10, -dateOffsetY);
            
            el = new TextElement(
                string.Empty,
                "по",
                string.Empty,
                _drawingContext);
            el.FontSize = fontSize;
            el.Location = location;

            elements.Add(el);

            location.Offset(el.TextWidth + 10, dateOffsetY);

            el = new TextElement(
                string.Empty,
                $"{PageData.ReportingPeriod.End.ToStringRULong()}",
                string.Empty,
                _drawingContext)
            {
                FontSize = fontSize + 2,

                TextAlignment = BkTextAlignment.Left,
                Location = location,
                FontWeight = BkFontWeight.Bold
            };

            elements.Add(el);

            location.Offset(el.TextWidth + 5, -dateOffsetY);

            el = new TextElement(
                string.Empty,
                ", об имуществе,",
                string.Empty,
                _drawingContext);

            el.FontSize = fontSize;
            el.Location = location;

            elements.Add(el);

            // Wrap: the next row restarts at the left padding, below the current one.
            location = new BkPoint(Padding.Left, location.Y + el.Height);

            el = new TextElement(
                string.Empty,
                "принадлежащем",
                string.Empty,
                _drawingContext);
            el.FontSize = fontSize;
            el.Location = location;
            elements.Add(el);

            location.Offset(el.TextWidth + 10, 0);

            // The owner name is the relative's for any ownership other than Self, otherwise the
            // declarant's. Its width is what remains after the preceding "принадлежащем" word and
            // a 10-unit gap, using the raw paddings without the 95/76 fallbacks.
            el = new TextElement(
                string.Empty,
                $"{(PageData.Ownership != Ownership.Self ? PageData.Relation.Name.FullName : PageData.Declarant.Name.FullName)}",
                "(фамилия, имя, отчество)",
                _drawingContext)
            {
                FontSize = fontSize,
                Location = location,
                Width = PageSize.Width - (Padding.Left) - (Padding.Right * 2) - ((TextElement)elements[elements.Count - 1]).TextWidth - 10,
                FontWeight = BkFontWeight.Bold
            };
        
            elements.Add(el);

            // Wrap again after the name.
            location = new BkPoint(Padding.Left, location.Y + el.Height);

            el = new TextElement(
                string.Empty,
                $"на праве собственности, о вкладах в банках, ценных бумагах, об обязательствах имущественного характера по состоянию на {PageData.ReportDate.ToStringRULong()}",
                string.Empty,
                _drawingContext);

            el.Location = location;
            // The 119-character run covers the fixed wording up to the final "на ", set regular at
            // fontSize. The report date appended after it is left to the element's own bold weight
            // and fontSize + 2.
            el.FormattedTextSettings = new FormattedTextSettings[]
            {
                new FormattedTextSettings(
                    0,
                    119,
                    BkFontWeight.Normal,
                    fontSize)
            };

            el.Width = PageSize.Width - (Padding.Left) - (Padding.Right * 2);
            el.FontSize = fontSize + 2;
            el.FontWeight = BkFontWeight.Bold;
            elements.Add(el);

        }

        /// <summary>
        /// Assembles the page. Order matters: header must be placed before CreatePageElements reads
        /// its position. The overflow check relies on the last list entry being the final body row,
        /// so the fixed blocks are appended only after the check.
        /// </summary>
        protected override void CreatePage()
        {
            IPage pg = InitNewPage(false, 1);

            elements = new List<PageElement>();

            var reasonText = string.Empty;
            // When the reason is Other, reasonText stays empty and the marker stands alone as
            // "Уточняющая". For the other reasons the marker goes on a new line, in parentheses,
            // after the reason.
            var updatingText = PageData.Reason == SubmitDeclarationReasons.Other ? "Уточняющая" : "\n(уточняющая)";

            if (PageData.Reason != SubmitDeclarationReasons.Other)
                reasonText = PageData.Reason == SubmitDeclarationReasons.DeclarationCampaign ? "В рамках декларационной кампании" : "В рамках рассмотрения кандидата на должность";

            _updating = new TextElement(
                $"", $"{reasonText}{(PageData.IsUpdating ? updatingText : "")}", "",
                _drawingContext);

            _updating.Location = new BkPoint(Padding.Left, 38);

            if (PageData.IsUpdating)
            {
                // When updating, the reason part is bold and the marker part regular, both at size
                // 10, split at reasonText.Length.
                _updating.FormattedTextSettings = new[]
                {
                    new FormattedTextSettings(
                    0,
                    reasonText.Length,
                    BkFontWeight.Bold,
                    10),
                    new FormattedTextSettings(
                    reasonText.Length,
                    updatingText.Length,
                    BkFontWeight.Normal,
                    10)
                };
            }
            else
                _updating.FontWeight = BkFontWeight.Bold;

            // Size 10 also applies when no runs are set and the whole line is simply bold.
            _updating.FontSize = 10;

            addressee = new TextElement(
                "В", PageData.Addressee, "(указывается наименование кадрового подразделения федерального государственного органа, иного органа или организации)",
                _drawingContext);

            // Fixed vertical position; header, and with it the whole body, are placed relative to
            // this.
            addressee.Location = new BkPoint(Padding.Left, 196);
            addressee.FontWeight = BkFontWeight.Bold;
            addressee.Width = PageSize.Width - Padding.Left - Padding.Right * 2;
            addressee.UnderlinePrefix = false;

            header = new TextElement(
                string.Empty, "СПРАВКА\nо доходах, расходах, об имуществе и обязательствах имущественного характера", string.Empty,
                _drawingContext);

            header.Location = new BkPoint(Padding.Left, addressee.Location.Y + addressee.Height + 10);
            header.TextAlignment = BkTextAlignment.Center;
            header.Width = PageSize.Width - Padding.Left - Padding.Right * 2;

            // A bold size-12 run covers the 7-character first word. Index 7 is the newline, and a
            // regular size-10 run covers everything from index 8 to the end.
            header.FormattedTextSettings = new[]
            {
                new FormattedTextSettings(
                    0,
                    7,
                    BkFontWeight.Bold,
                    12),
                new FormattedTextSettings(
                    8,
                    header.Text.Length - 8,
                    BkFontWeight.Normal,
                    10)
            };


            CreatePageElements(10);

            string preamble_text1 =
                "УТВЕРЖДЕНА\nУказом Президента\nРоссийской Федерации\nот 23 июня 2014 г. № 460";
            string preamble_text2 =
                "(в действ. ред. с изм. и доп.\nутв. Указом Президента\nРоссийской Федерации\nот 25.01.2024 № 71)";

            // Moves the approval note up 10 units from 50, so it sits at y 40 in a column starting
            // at x 482.
            var off = -10;

            preamble = new TextElement(
                string.Empty, preamble_text1, string.Empty,
                _drawingContext);

            preamble.Location = new BkPoint(482, 50 + off);
            preamble.TextAlignment = BkTextAlignment.Center;

            preambleEdition = new TextElement(
                string.Empty, preamble_text2, string.Empty,
                _drawingContext);
            // The edition note hangs 2 units below the approval note's text.
            preambleEdition.Location = new BkPoint(482, preamble.Location.Y + preamble.TextHeight + 2);
            preambleEdition.TextAlignment = BkTextAlignment.Center;
            preambleEdition.FontSize = 8;

            // Overflow check: the bottom of the last body row is compared with the page's data
            // bound. On overflow the addressee font drops to 6.5, and header is re-placed from the
            // addressee's new height before the body is rebuilt at 6.5. The preamble and _updating
            // keep their sizes.
            if (elements[elements.Count - 1].Location.Y + elements[elements.Count - 1].Height > pg.BottomBoundOfData)
            {
                addressee.FontSize = 6.5;
                header.Location = new BkPoint(Padding.Left, addressee.Location.Y + addressee.Height + 10);

                elements.Clear();
                CreatePageElements(6.5);

                // If even the smaller font does not fit, printing stops with an error that asks
                // for shorter data.
                if (elements[elements.Count - 1].Location.Y + elements[elements.Count - 1].Height > pg.BottomBoundOfData)
                {
                    throw new DeclarationPrintingException("Данные на титульном листе выходят за пределы допустимого диапазона.\n"
                            + "Используйте общепринятые сокращения, чтобы сократить данные.", null, null);

                }
            }

            elements.Add(_updating);

            elements.Add(addressee);
            elements.Add(header);
            elements.Add(preamble);
            elements.Add(preambleEdition);

            // The page receives the complete list: body rows first, then the fixed blocks.
            pg.Elements = elements;

            OnPageCreated(pg, Xml.InnerXml);
        }

        /// <summary>
        /// Returns a new document that holds a deep copy of the first Справка node from
        /// PageData.Xml. The first pass deletes the Атрибут children of that node whose Имя is in
        /// the list. The second pass trims every remaining Атрибут.
        /// </summary>
        protected override XmlDocument GetXml()
        {
            var doc = new XmlDocument();

            var node = PageData.Xml.SelectSingleNode("//Справка").CloneNode(true);

            doc.LoadXml(node.OuterXml);

            var attributes = new string[] { "Расходы", "Доходы",  "НедвижимоеИмущество", 
                "НедвижимоеИмуществоВПользовании", "ТранспортныеСредства", "Счета", "ЦенныеБумаги", "ИныеЦенныеБумаги", "СрочныеОбязательства", 
                "НазваниеПринтера", "Подарки",
                "Цифровые_финансовые_активы_цифровые_права", "Утилитарные_цифровые_права", "Цифровая_валюта" };
            
            if (node != null)
            {
                XPathNavigator navigator = doc.CreateNavigator();
                foreach (string attribute in attributes)
                {
                    string xpath = String.Format("Справка/Атрибут[@Имя=\"{0}\"]", attribute);
                    foreach (object item in navigator.Select(xpath))
                        ((XPathNavigator)item).DeleteSelf();
                }


                // A fresh navigator is created over the document after the first round of
                // deletions.
                navigator = doc.CreateNavigator();

                // Matches are copied into a list first, so deleting nodes does not disturb the
                // enumeration.
                foreach (XPathNavigator xpathNavigator in navigator.Select("//Атрибут").OfType<XPathNavigator>().ToList<XPathNavigator>())
                {
                    // The short-circuit decides what is deleted. When Хранение equals "Нет", the
                    // navigator still points at the element, so the whole element goes. Otherwise
                    // a successful MoveToAttribute moves the navigator onto that attribute, so
                    // DeleteSelf removes only the Хранение or Печать attribute and keeps the
                    // element.
                    if (xpathNavigator.GetAttribute("Хранение", string.Empty) == "Нет" || xpathNavigator.MoveToAttribute("Хранение", string.Empty) || xpathNavigator.MoveToAttribute("Печать", string.Empty))
                        xpathNavigator.DeleteSelf();
                }
            }

            return doc;
        }

        /// <summary>
        /// The title page reports part number 0, part "0" and an empty description.
        /// </summary>
        public override int PartNumber { get { return 0; } }

        public override string ActualPartNumber { get { return "0"; } }

        public override string Description { get { return string.Empty; } }
        
        /// <summary>
        /// Passes page size, padding, barcode service and declaration control to the base, together
        /// with a constant 1.
        /// </summary>
        public FirstPageFactory(BkSize pageSize, BkThickness padding, BarcodeService bs, IDeclarationControl declarationControl)
            : base(pageSize, padding, 1, bs, declarationControl)
        {

        }
    }
}
