namespace Fenvovia.Reporting.DTO
{
    using Fenvovia.Reporting.ReportModel;
    using System;
    using System.Xml;

    /// <summary>Базовый класс Dto-объекта для Factory. Строго не рекомендуется задавать реквизиты документа здесь. Используйте собственный класс в наследнике.</summary>
    [Serializable]
    public abstract class DtoBase
    {
        /// <summary>Полный xml документа.</summary>
        public XmlDocument Xml { get; set; }

        /// <summary>Дата и время печати документа.</summary>
        public DateTime PrintingTime { get; set; }

        /// <summary>Принадлежность к процедуре. По сути принадлежность к мобилизованной или резервной системе.</summary>
        public Ownership Ownership { get; set; }

        /// <summary>Данные резервного назначения.</summary>
        public ReserveData ReserveData { get; set; }

        /// <summary>
        /// Идентификатор типа раздела для печати.
        /// Его наличие приводит к игнорированию формата болванки и печати только одного раздела.
        /// </summary>
        public string SectionId { get; set; }
    }
}
