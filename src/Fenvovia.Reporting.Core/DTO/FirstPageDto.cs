namespace Fenvovia.Reporting.DTO
{
    using Fenvovia.Reporting.ReportModel;
    using System;

    /// <summary>
    /// Data for the title page. The common fields Xml, PrintingTime, Ownership and ReserveData are
    /// not set by the creator; DeclarationInitializer.Run fills them.
    /// </summary>
    [Serializable]
    public class FirstPageDto : DtoBase
    {
        /// <summary>Заявитель.</summary>
        public Person Declarant { get; set; }
        /// <summary>Часть документа подлежащего обязательному обнародованию.</summary>
        public Person Relation { get; set; }
        /// <summary>Адресат (наименование).</summary>
        public string Addressee { get; set; }
        /// <summary>Отчетный период.</summary>
        public ReportingPeriod ReportingPeriod { get; set; }
        /// <summary>Уточняющая ли справка.</summary>
        public bool IsUpdating { get; set; }
        /// <summary>Дата представления сведений.</summary>
        public DateTime ReportDate { get; set; }
        /// <summary>Причины представления</summary>
        public SubmitDeclarationReasons Reason { get; set; }
        /// <summary>Дата подписи документа.</summary>
        public DateTime SignDate { get; set; }

        public string XmlStr { get; set; }
    }
}
