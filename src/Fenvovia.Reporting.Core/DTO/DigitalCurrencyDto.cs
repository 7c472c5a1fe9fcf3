/*
 * Serializable DTO that adds a list of digital currency entries to DtoBase.
 */
namespace Fenvovia.Reporting.DTO
{
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class DigitalCurrencyDto : DtoBase
    {
        public List<ReportModel.DigitalCurrency> DigitalCurrency { get; set; }
    }
}
