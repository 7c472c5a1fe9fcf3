/*
 * Serializable DTO that adds, on top of DtoBase, a list of purchases under Expenses and a flag to
 * print the address. It also has six string identifier properties, whose names are kept exactly as
 * written.
 */
namespace Fenvovia.Reporting.DTO
{
    using Fenvovia.Reporting.ReportModel;
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class ExpensesDto : DtoBase
    {
        public bool PrintAddress { get; set; }
        public List<Purchasing> Expenses { get; set; }

        public string РНПЗУId { get; set; }

        public string РНПИНИId { get; set; }

        public string РНПТСId { get; set; }

        public string РНПЦБId { get; set; }

        public string РНПЦФАId { get; set; }

        public string РНПЦВId { get; set; }
    }
}
