/*
 * Stores the three name parts as given, without trimming or checks, and derives a blank-patronymic
 * flag and a full name in last-first-patronymic order.
 */
namespace Fenvovia.Reporting.ReportModel
{
    /// <summary>Фамилия, имя и отчество.</summary>
    public class PersonName
    {
        public PersonName(string firstName, string lastName, string patronymic)
        {
            FirstName = firstName;
            LastName = lastName;
            Patronymic = patronymic;
        }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Patronymic { get; set; }

        /// <summary>
        /// True for a null, empty or whitespace-only patronymic.
        /// </summary>
        public bool PatronymicIsEmpty => string.IsNullOrWhiteSpace(Patronymic);

        /// <summary>"Фамилия Имя Отчество" (без отчества, если его нет).</summary>
        public string FullName => Extensions.JoinNotEmpty(" ", LastName, FirstName, Patronymic);
    }
}
