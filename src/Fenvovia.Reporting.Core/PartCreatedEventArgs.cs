using System;

namespace Fenvovia.Reporting
{
    /// <summary>
    /// Параметры события о завершении формирования части отчета
    /// </summary>
    public class PartCreatedEventArgs : EventArgs
    {
        /// <summary>
        /// Номер сформированной части
        /// </summary>
        public int PartNumber { get; private set; }

        /// <summary>
        /// Создать экземпляр PartCreatedEventArgs
        /// </summary>
        /// <param name="partNumber">Номер сформированной части</param>
        public PartCreatedEventArgs(int partNumber)
        {
            // Kept as given with no range check, so zero or negative numbers reach handlers
            // unchanged.
            PartNumber = partNumber;
        }
    }
}
