// Stand-in for the outside library Norrivio.Xsb.Model (not served by any registry): the package XML that GetXmlOld writes (read back by Norrivio.Xsb.UtilsImport.XmlImport).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Norrivio.Xsb.Model
{
    /// <summary>
    /// Every value is an &lt;Атрибут Имя="Property"&gt;; a sub-object nests its own values, and an object whose type is
    /// not the declared one names its type in Вид. Nulls, empty strings and unset dates are left out.
    /// </summary>
    internal static class PackageXml
    {
        internal const string Attribute = "Атрибут";
        internal const string Name = "Имя";
        internal const string Kind = "Вид";

        private const string DateFormat = "yyyy-MM-dd";
        private const string TimeFormat = "yyyy-MM-ddTHH:mm:ss.FFFFFFF";

        /// <summary>Section Атрибут of a Справка and the collection it holds, in document order.</summary>
        internal static readonly (string Section, string Property)[] Sections =
        {
            ("Доходы", nameof(Справка.Доходы)),
            ("Расходы", nameof(Справка.Расходы)),
            ("НедвижимоеИмущество", nameof(Справка.Недвижимость)),
            ("ТранспортныеСредства", nameof(Справка.ТранспортныеСредства)),
            ("Цифровые_финансовые_активы_цифровые_права", nameof(Справка.ЦифровыеАктивы)),
            ("Утилитарные_цифровые_права", nameof(Справка.ЦифровыеУтилитарныеПрава)),
            ("Цифровая_валюта", nameof(Справка.ЦифроваяВалюта)),
            ("Счета", nameof(Справка.Счета)),
            ("ЦенныеБумаги", nameof(Справка.Акции)),
            ("ИныеЦенныеБумаги", nameof(Справка.ЦенныеБумаги)),
            ("НедвижимоеИмуществоВПользовании", nameof(Справка.Пользование)),
            ("СрочныеОбязательства", nameof(Справка.СрочныеОбязательства)),
            ("Подарки", nameof(Справка.Подарки)),
        };

        /// <summary>Item element names other than the name of the collection's element type.</summary>
        private static readonly Dictionary<Type, string> ItemNames = new Dictionary<Type, string>
        {
            [typeof(ЦифровойФинансовыйАктив)] = "Цифровые_финансовые_активы",
            [typeof(ЦифровоеПраво)] = "Цифровые_иные_права",
            [typeof(ЦифровыеУтилитарныеПрава)] = "Утилитарные_цифровые_права",
            [typeof(ЦифроваяВалюта)] = "Цифровая_валюта",
        };

        internal static XElement Value(string name, object value)
        {
            return new XElement(Attribute, new XAttribute(Name, name), Text(value));
        }

        internal static XElement Section(string name, IList items)
        {
            Type declared = items.GetType().GetGenericArguments()[0];
            return new XElement(Attribute, new XAttribute(Name, name),
                items.Cast<object>().Select(x => Object(ItemNames.TryGetValue(x.GetType(), out string item) ? item : declared.Name, null, x, declared)));
        }

        internal static IEnumerable<XElement> Fields(object obj, string skip)
        {
            foreach (var property in obj.GetType().GetProperties())
            {
                object value = property.CanWrite && property.Name != skip ? property.GetValue(obj) : null;
                if (value == null || value is IList || value as string == string.Empty || value is DateTime date && date == default)
                    continue;
                yield return IsValue(value.GetType()) ? Value(property.Name, value) : Object(Attribute, property.Name, value, property.PropertyType);
            }
        }

        private static XElement Object(string element, string name, object value, Type declared)
        {
            return new XElement(element,
                name == null ? null : new XAttribute(Name, name),
                value.GetType() == declared ? null : new XAttribute(Kind, value.GetType().Name),
                Fields(value, null));
        }

        internal static bool IsValue(Type type)
        {
            return type == typeof(string) || type.IsValueType;
        }

        private static string Text(object value)
        {
            switch (value)
            {
                case DateTime date:
                    return date.ToString(date.TimeOfDay == TimeSpan.Zero ? DateFormat : TimeFormat, CultureInfo.InvariantCulture);
                case bool flag:
                    return flag ? "true" : "false";
                case IFormattable formattable:
                    return formattable.ToString(null, CultureInfo.InvariantCulture);
                default:
                    return value?.ToString();
            }
        }

        /// <summary>The value of a simple type (string, date, number, flag, enum) that Text wrote.</summary>
        internal static object Parse(string text, Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type == typeof(string))
                return text.Length == 0 ? null : text;
            if (type == typeof(DateTime))
                return DateTime.ParseExact(text, new[] { DateFormat, TimeFormat }, CultureInfo.InvariantCulture, DateTimeStyles.None);
            if (type == typeof(bool))
                return text == "true";
            if (type.IsEnum)
                return Enum.Parse(type, text);
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }
}
