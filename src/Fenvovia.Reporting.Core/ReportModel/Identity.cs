/*
 * Holds a personal identity document and formats it for print. FullNumber joins series and number
 * without spaces. ToString builds the description from the document kind, series and number, the
 * issue date and issuing body, and, for a foreign document, the country.
 */
using System;

namespace Fenvovia.Reporting.ReportModel
{
    /// <summary>Документ, удостоверяющий личность.</summary>
    public class Identity
    {
        public Identity(IdentityTypes type, string issuedBy, string series, string number, PersonName name, DateTime issueDate, DateTime birthDay, string description, string country)
        {
            Type = type;
            IssuedBy = issuedBy;
            Series = series;
            Number = number;
            Name = name;
            IssueDate = issueDate;
            BirthDay = birthDay;
            Description = description;
            Country = country;
        }

        public IdentityTypes Type { get; set; }

        public string IssuedBy { get; set; }

        public string Series { get; set; }

        public string Number { get; set; }

        public PersonName Name { get; set; }

        public DateTime IssueDate { get; set; }

        public DateTime BirthDay { get; set; }

        /// <summary>Примечание (вид документа) для иностранного и другого документа.</summary>
        public string Description { get; set; }

        public string Country { get; set; }

        /// <summary>Серия и номер без пробелов.</summary>
        public string FullNumber => ((Series ?? string.Empty) + (Number ?? string.Empty)).Replace(" ", string.Empty);

        /// <summary>Вид, серия и номер документа, дата выдачи и орган, выдавший документ (для иностранного документа и страна).</summary>
        public override string ToString()
        {
            string kind;
            // Any type other than the three listed prints as "паспорт"; for foreign and other
            // documents, a non-blank Description replaces the fallback wording.
            switch (Type)
            {
                case IdentityTypes.BirthCertificate:
                    kind = "свидетельство о рождении";
                    break;
                case IdentityTypes.ForeignDocument:
                    kind = string.IsNullOrWhiteSpace(Description) ? "документ иностранного государства" : Description.Trim();
                    break;
                case IdentityTypes.Other:
                    kind = string.IsNullOrWhiteSpace(Description) ? "документ" : Description.Trim();
                    break;
                default:
                    kind = "паспорт";
                    break;
            }

            // An IssueDate equal to DateTime.MinValue, the default for an unset date, counts as
            // missing and is left out.
            var issued = Extensions.JoinNotEmpty(" ", IssueDate > DateTime.MinValue ? IssueDate.ToString("dd.MM.yyyy") : null, IssuedBy);
            // A birth certificate takes "выдано" to agree with свидетельство, other documents take
            // "выдан"; with no date and no issuing body, issued is empty and that part is dropped,
            // and the country is added only for a foreign document.
            return Extensions.JoinNotEmpty(", ",
                Extensions.JoinNotEmpty(" ", kind, Series, Number),
                issued.Length == 0 ? null : (Type == IdentityTypes.BirthCertificate ? "выдано " : "выдан ") + issued,
                Type == IdentityTypes.ForeignDocument ? Country : null);
        }
    }
}
