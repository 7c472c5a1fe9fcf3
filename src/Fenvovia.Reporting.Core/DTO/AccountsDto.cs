/*
 * Serializable DTO that adds a list of accounts and a signing date to DtoBase.
 */
namespace Fenvovia.Reporting.DTO
{
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class AccountsDto : DtoBase
    {
        public List<ReportModel.Account> Accounts { get; set; }

        public DateTime SignDate { get; set; }
    }
}
