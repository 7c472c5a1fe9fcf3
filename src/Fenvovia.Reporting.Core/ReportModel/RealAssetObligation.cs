using System;
using Norrivio.Xsb.Model;

namespace Fenvovia.Reporting.ReportModel
{
    /// <summary>Объект недвижимого имущества, находящийся в пользовании (раздел 6.1).</summary>
    public class RealAssetObligation
    {
        public RealAsset RealAsset { get; set; }

        /// <summary>Основание пользования.</summary>
        public string Grounds { get; set; }

        /// <summary>Основание пользования и сторона, предоставившая имущество: юридическое лицо (наименование, ИНН, ОГРН) или физическое лицо (ФИО, дата рождения).</summary>
        public string GroundsPrint
        {
            get
            {
                // The providing party is chosen in order: legal entity, then person, then
                // SecondParticipant. Only the first non-blank one is used.
                var party = !string.IsNullOrWhiteSpace(LegalEntity)
                    ? FinanceDigitalRights.DescribeOperator(LegalEntity, INN, OGRN)
                    : !string.IsNullOrWhiteSpace(FIO)
                        ? Extensions.JoinNotEmpty(", ", FIO, BirthDate > DateTime.MinValue ? BirthDate.ToString("dd.MM.yyyy г.р.") : null)
                        : SecondParticipant;
                // Example: Grounds "G", FIO "F" and BirthDate 5 March 1980 give "G, F, 05.03.1980
                // г.р.". A BirthDate left at MinValue adds no date.
                return Extensions.JoinNotEmpty(", ", Grounds, party);
            }
        }

        public string FIO { get; set; }

        public DateTime BirthDate { get; set; }

        public string LegalEntity { get; set; }

        public string INN { get; set; }

        public string OGRN { get; set; }

        /// <summary>Сторона, предоставившая имущество.</summary>
        public string SecondParticipant { get; set; }

        public string TypeAndPeriod { get; set; }

        public Пользование Пользование { get; set; }
    }
}
