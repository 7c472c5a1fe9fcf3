using System;

namespace Fenvovia.Reporting
{
    /// <summary>
    /// Класс-наследник EventArgs для передачи сведения об ошибке в событии на клиента.
    /// </summary>
    public class ErrorEventArgs : EventArgs
    {
        /// <summary>
        /// Получить исключение, вызвавшее событие ошибки.
        /// </summary>
        public Exception Error { get; private set; }

        /// <summary>
        /// Создать экземпляр класса ErrorEventArgs.
        /// </summary>
        /// <param name="error">Исключение детали ошибки.</param>
        public ErrorEventArgs(Exception error)
        {
            // Stored as passed, with no null check, so handlers reading Error should allow for a
            // null exception.
            Error = error;
        }
    }
}
