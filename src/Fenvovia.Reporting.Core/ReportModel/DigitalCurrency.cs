/*
 * One section 3.5 row: currency name, optional purchase, dispose and transaction dates, an
 * optional decimal amount, an identifier and the ЦифроваяВалюта model object.
 */
using System;
using Norrivio.Xsb.Model;

namespace Fenvovia.Reporting.ReportModel
{
    /// <summary>Цифровая валюта (раздел 3.5).</summary>
    public class DigitalCurrency
    {
        public string CurrencyName { get; set; }

        public DateTime? PurchaseDate { get; set; }

        public DateTime? DisposeDate { get; set; }

        public decimal? TotallyAmount { get; set; }

        public string IdentityNumber { get; set; }

        public DateTime? TransactionDate { get; set; }

        public ЦифроваяВалюта ЦифроваяВалюта { get; set; }
    }
}
