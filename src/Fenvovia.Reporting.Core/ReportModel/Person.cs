using System;

namespace Fenvovia.Reporting.ReportModel
{
    /// <summary>Лицо, сведения о котором приводятся в справке (заявитель или член семьи).</summary>
    public class Person
    {
        public PersonName Name { get; set; }

        /// <summary>
        /// Not nullable; an unset value is DateTime.MinValue.
        /// </summary>
        public DateTime BirthDay { get; set; }

        public Identity Identity { get; set; }

        public string ReserveDataSex { get; set; }

        public string ReserveDataSnils { get; set; }

        /// <summary>Адрес места регистрации для печати.</summary>
        public string Address { get; set; }

        public string ReserveDataAddress { get; set; }

        /// <summary>Место работы (службы); пустая строка, если его нет.</summary>
        public string Workplace { get; set; } = string.Empty;

        /// <summary>
        /// Occupation and Pretendent have no default, so they stay null unless set, unlike
        /// Workplace.
        /// </summary>
        public string Occupation { get; set; }

        /// <summary>Должность, на замещение которой претендует гражданин.</summary>
        public string Pretendent { get; set; }
    }
}
