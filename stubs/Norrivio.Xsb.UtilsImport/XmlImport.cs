// Stand-in for the outside library Norrivio.Xsb.UtilsImport (not served by any registry): reads the package XML that Пакет.GetXmlOld writes back into the Norrivio.Xsb.Model classes.
using System;
using System.Collections;
using System.Linq;
using System.Xml.Linq;
using Norrivio.Xsb.Model;

namespace Norrivio.Xsb.UtilsImport
{
    public static class XmlImport
    {
        /// <summary>Reads every Справка of the package (a whole package or a one-declaration package).</summary>
        public static Пакет LoadPackage(string xml)
        {
            var package = new Пакет();
            foreach (XElement element in XDocument.Parse(xml).Descendants("Справка"))
            {
                package.Справки.Add(LoadDeclaration(element));
            }

            return package;
        }

        private static Справка LoadDeclaration(XElement element)
        {
            var declaration = new Справка();
            foreach (XElement field in element.Elements(PackageXml.Attribute))
            {
                string name = (string)field.Attribute(PackageXml.Name);
                string property = PackageXml.Sections.FirstOrDefault(x => x.Section == name).Property;
                if (property == null)
                {
                    Set(typeof(Справка).GetProperty(name) != null ? declaration : declaration.ТитульныйЛист, field);
                    continue;
                }

                var items = (IList)typeof(Справка).GetProperty(property).GetValue(declaration);
                Type type = items.GetType().GetGenericArguments()[0];
                foreach (XElement item in field.Elements())
                {
                    items.Add(Read(item, type));
                }
            }

            return declaration;
        }

        private static object Read(XElement element, Type declared)
        {
            string kind = (string)element.Attribute(PackageXml.Kind);
            Type type = kind == null ? declared : typeof(Пакет).Assembly.GetType($"{typeof(Пакет).Namespace}.{kind}", true);
            object obj = Activator.CreateInstance(type);
            foreach (XElement field in element.Elements(PackageXml.Attribute))
            {
                Set(obj, field);
            }

            return obj;
        }

        private static void Set(object obj, XElement field)
        {
            var property = obj.GetType().GetProperty((string)field.Attribute(PackageXml.Name));
            if (property == null || !property.CanWrite)
                return;

            property.SetValue(obj, PackageXml.IsValue(property.PropertyType) ? PackageXml.Parse(field.Value, property.PropertyType) : Read(field, property.PropertyType));
        }
    }
}
