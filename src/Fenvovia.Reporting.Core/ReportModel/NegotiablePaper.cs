/*
 * One section 5.2 row: paper type and issuer as text, an optional nominal value, amount and total
 * cost, and the ЦеннаяБумага model object.
 */
using Norrivio.Xsb.Model;

namespace Fenvovia.Reporting.ReportModel
{
    /// <summary>Иная ценная бумага (раздел 5.2).</summary>
    public class NegotiablePaper
    {
        public string Type { get; set; }

        public double? NominalValue { get; set; }

        public double? TotalAmount { get; set; }

        public string Issuer { get; set; }

        public double? TotalCost { get; set; }

        public ЦеннаяБумага ЦеннаяБумага { get; set; }
    }
}
