/*
 * One section 4 row: lender and type/currency as ready text, an optional opening date, a double
 * balance, a cash-deposit string and the Счет model object.
 */
using System;
using Norrivio.Xsb.Model;

namespace Fenvovia.Reporting.ReportModel
{
    /// <summary>Счет в банке или иной кредитной организации (раздел 4).</summary>
    public class Account
    {
        public string LendingAgencyNameAndAddress { get; set; }

        public string TypeAndCurrency { get; set; }

        public DateTime? OpeningDate { get; set; }

        public double Balance { get; set; }

        public string CashDeposit { get; set; }

        public Счет Счет { get; set; }
    }
}
