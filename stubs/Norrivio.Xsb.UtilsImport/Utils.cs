// Stand-in for the outside library Norrivio.Xsb.UtilsImport (not served by any registry): the system name for the page footer and dates written out in Russian.
using System;

namespace Norrivio.Xsb.UtilsImport.Utils
{
    public static class OsVersion
    {
        public static string GetOsVersion()
        {
            var os = Environment.OSVersion;
            return $"{os.Platform} {os.Version.ToString(2)}";
        }
    }

    public static class DateTimeExtensions
    {
        private static readonly string[] Months =
        {
            "января", "февраля", "марта", "апреля", "мая", "июня",
            "июля", "августа", "сентября", "октября", "ноября", "декабря"
        };

        /// <summary>The date in full with the month in the genitive, e.g. "1 января 2025 г.".</summary>
        public static string ToStringRULong(this DateTime date)
        {
            return $"{date.Day} {Months[date.Month - 1]} {date.Year} г.";
        }
    }
}
