/*
 * Serializable DTO with a list of financial obligations and a nullable count of appendix sheets,
 * where null means no count was given.
 */
namespace Fenvovia.Reporting.DTO
{
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class FinancialObligationDto : DtoBase
    {
        public int? SheetOfAppendixCount { get; set; }
        public List<ReportModel.FinancialObligation> FinancialObligation { get; set; }
    }
}
