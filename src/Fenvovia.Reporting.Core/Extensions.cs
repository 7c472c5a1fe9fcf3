using System;
using System.Globalization;
using System.Linq;

namespace Fenvovia.Reporting
{
    public static class Extensions
    {
        private static readonly CultureInfo EN = CultureInfo.GetCultureInfo("en-US");
        private static readonly CultureInfo RU = CultureInfo.GetCultureInfo("ru-RU");

        /// <summary>
        /// Null, empty and whitespace-only strings all count as blank; as an extension it can be
        /// called on a null reference.
        /// </summary>
        public static bool IsNullOrWhiteSpace(this string source)
        {
            if (source == null)
            {
                return true;
            }

            for (int i = 0; i < source.Length; i++)
            {
                if (!Char.IsWhiteSpace(source[i]))
                {
                    return false;
                }
            }

            return true;
        }

        public static double? ToDouble(this string source)
        {
            var str = source?.Trim();
            if (string.IsNullOrEmpty(str)) return null;
            try
            {
                // Example: " 1 234,5 " is trimmed, becomes "1234.5" and parses to 1234.5;
                // "1,234.5" becomes "1.234.5", fails to parse and yields null.
                return double.Parse(str.Replace(",", ".").Replace(" ", String.Empty), EN);
            }
            catch
            {
                return null;
            }
        }

        public static string FormatRU(this double value)
        {
            // Example: 1234567.891 formats as "1,234,567.89" and is returned as "1 234 567.89".
            return string.Format(CultureInfo.InvariantCulture, "{0:n2}", value).Replace(",", " ");
        }

        public static string FormatRU(this decimal value)
        {
            return ((double)value).FormatRU();
        }

        /// <summary>Joins the parts that are not blank, each trimmed.</summary>
        internal static string JoinNotEmpty(string separator, params string[] parts)
        {
            return string.Join(separator, parts.Where(x => !x.IsNullOrWhiteSpace()).Select(x => x.Trim()));
        }
    }
}
