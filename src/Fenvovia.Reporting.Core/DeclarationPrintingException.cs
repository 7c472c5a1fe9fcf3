using System;

namespace Fenvovia.Reporting
{
    /// <summary>
    /// Исключение, возникающее, когда справку нельзя разложить по страницам
    /// (строка таблицы или титульный лист не помещается на страницу).
    /// </summary>
    public class DeclarationPrintingException : Exception
    {
        /// <summary>
        /// Получить строку (элемент данных), которая не поместилась на страницу; null, если ее нет.
        /// </summary>
        public object Row { get; private set; }

        /// <summary>
        /// Создать экземпляр класса DeclarationPrintingException.
        /// </summary>
        /// <param name="message">Текст ошибки.</param>
        /// <param name="inner">Исключение, вызвавшее ошибку.</param>
        /// <param name="row">Строка, которая не поместилась на страницу.</param>
        public DeclarationPrintingException(string message, Exception inner, object row) : base(message, inner)
        {
            // Row is typed as object so that a row from any section can be reported.
            // DeclarationInitializer passes the whole exception to Error subscribers.
            Row = row;
        }
    }
}
