/*
 * Serializable DTO with one Profit object, a flag to print the address, a printer name and two
 * string identifier properties.
 */
namespace Fenvovia.Reporting.DTO
{
    using Fenvovia.Reporting.ReportModel;
    using System;

    [Serializable]
    public class ProfitDto : DtoBase
    {
        public bool PrintAddress { get; set; }
        public Profit Profit { get; set; }
        public string PrinterName { get; set; }

        public string ДИId { get; set; }
        public string ПриложенияSectionId { get; set; }
    }
}
