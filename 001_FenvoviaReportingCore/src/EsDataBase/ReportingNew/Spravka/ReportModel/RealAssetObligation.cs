using System;
using System.Linq;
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
                var party = !string.IsNullOrWhiteSpace(LegalEntity)
                    ? Join(LegalEntity, string.IsNullOrWhiteSpace(INN) ? null : "ИНН " + INN, string.IsNullOrWhiteSpace(OGRN) ? null : "ОГРН " + OGRN)
                    : !string.IsNullOrWhiteSpace(FIO)
                        ? Join(FIO, BirthDate > DateTime.MinValue ? BirthDate.ToString("dd.MM.yyyy г.р.") : null)
                        : SecondParticipant;
                return Join(Grounds, party);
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

        private static string Join(params string[] parts)
        {
            return string.Join(", ", parts.Where(x => !string.IsNullOrWhiteSpace(x)).Select(x => x.Trim()));
        }
    }
}
