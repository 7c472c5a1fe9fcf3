namespace Fenvovia.Reporting.Contracts
{
    using Fenvovia.Reporting.Factory;
    using Fenvovia.Reporting.PageModel;
    using Fenvovia.Reporting.Primitives;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Clone returns object, so callers must cast the result back to IPage.
    /// </summary>
    public interface IPage : ICloneable
    {
        IDrawingContext DrawingContext { get; }
        List<PageElement> Elements { get; set; }
        List<NoteElement> Notes { get; set; }
        double BottomBoundOfData { get; set; }
        /// <summary>
        /// This is distinct from PageNumberAtPart, which counts only within the current part.
        /// </summary>
        int PageNumber { get; set; }
        /// <summary>Владелец страницы, сообщает о её рождении.</summary>
        DeclarationInitializer Owner { get; set; }
        /// <summary>Это последняя ли страница в разделе.</summary>
        bool IsLastPage { get; set; }
        /// <summary>Размер полей.</summary>
        BkThickness Padding { get; }

        /// <summary>
        /// Ordinal number of an actual page in the given part(section) while printing.
        /// Стало актуально, когда оказалось, что страницы в процессе печати отрисовываются общим потоком,
        /// так что нумерация страниц при печати внутри страницы усложнилась. Пронумеровать можно только
        /// страницы определённого раздела.
        /// </summary>
        int PageNumberAtPart { get; set; }

        /// <summary>
        /// Unlike QRBarCodes, this list has a setter and can be replaced.
        /// </summary>
        List<EAN13BarcodeElement> EAN13BarCodes { get; set; }

        /// <summary>
        /// This is the part that PageNumberAtPart counts within.
        /// </summary>
        int PartNumber { get; set; }

        /// <summary>
        /// This is the page size before Scale is applied.
        /// </summary>
        BkSize PageSize { get; }

        /// <summary>Scale applied to the page size in units.</summary>
        double Scale { get; set; }

        /// <summary>
        /// Each printed element group has its own brush, so their colours can be set independently.
        /// </summary>
        BkBrush SignBrush { get; set; }
        BkBrush PageNumberBrush { get; set; }
        BkBrush NameBrush { get; set; }
        BkBrush DateAndVerBrush { get; set; }
        BkBrush EAN13DigitsBrush { get; set; }
        BkBrush BoxBrush { get; set; }

        /// <summary>
        /// Total number of declarations in package.
        /// Package is a sequental printing of several declarations,
        /// distinisted therefore by page numbers.
        /// </summary>
        int? TotalDeclarationsInPackage { get; set; }

        /// <summary>Признак необходимости нанесения водяного знака.</summary>
        bool DrawWatermark { get; set; }

        /// <summary>
        /// This is a separate value from PrintingTime.
        /// </summary>
        System.DateTime TimeMark { get; }

        string PassportNumber { get; }

        string OtherDocumentNumber { get; }

        /// <summary>Расчитанный регион для отрисовки подписи.</summary>
        BkRect SignRect { get; }

        /// <summary>Дата и время печати документа. Требуется для размещения в печатной форме.</summary>
        System.DateTime PrintingTime { get; }

        PageFactoryBase PageFactory { get; }

        /// <summary>
        /// There is no setter, so the list is changed in place and never replaced.
        /// </summary>
        List<QRBarcodeElement> QRBarCodes { get; }

        BkPen ReportPen { get; }

        /// <summary>Представляет версию ПО (СПО ЭСу, Личного кабинета), с которых был сформирован документ.</summary>
        string ProgramVersion { get; set; }
    }
}
