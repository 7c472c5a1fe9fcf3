using System;
using Fenvovia.Reporting.Contracts;

namespace Fenvovia.Reporting
{
    /// <summary>
    /// Параметры события о завершении формирования страницы отчета
    /// </summary>
    public class PageCreatedEventArgs : EventArgs
    {
        /// <summary>
        /// Готовая страница по модели Page
        /// </summary>
        public IPage Page { get; private set; }

        /// <summary>
        /// Вернет xml-представление страницы
        /// </summary>
        public string XmlContent { get; private set; }

        /// <summary>
        /// Создать экземпляр PageCreatedEventArgs
        /// </summary>
        /// <param name="page">созданная страница отчета по модели Page</param>
        /// <param name="xml">xml-представление страницы</param>
        public PageCreatedEventArgs(IPage page, string xml)
        {
            // Both values are kept as given. Nothing checks for null or that the xml was built
            // from this page, so handlers should not assume either.
            Page = page;
            XmlContent = xml;
        }
    }
}
