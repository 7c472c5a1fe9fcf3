/*
 * Serializable DTO that adds a list of finance digital rights entries to DtoBase.
 */
namespace Fenvovia.Reporting.DTO
{
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class FinanceDigitalRightsDto : DtoBase
    {
        public List<ReportModel.FinanceDigitalRights> FinanceDigitalRights { get; set; }
    }
}
