/*
 * One section 6.2 row: content, creditor or debtor, and grounds as text, two double amounts for
 * sum and size, conditions, and the СрочноеОбязательство model object.
 */
using Norrivio.Xsb.Model;

namespace Fenvovia.Reporting.ReportModel
{
    /// <summary>Срочное обязательство финансового характера (раздел 6.2).</summary>
    public class FinancialObligation
    {
        public string Content { get; set; }

        public string CreditorOrDebtor { get; set; }

        public string Grounds { get; set; }

        public double Sum { get; set; }

        public double Size { get; set; }

        public string Conditions { get; set; }

        public СрочноеОбязательство СрочноеОбязательство { get; set; }
    }
}
