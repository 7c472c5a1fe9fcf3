/*
 * One section 3.4 row: rights name, optional purchase and dispose dates, an optional decimal
 * investment volume, and operator details. OperatorDescription reuses
 * FinanceDigitalRights.DescribeOperator, so the operator prints in the same form as in section
 * 3.3.
 */
using System;
using Norrivio.Xsb.Model;

namespace Fenvovia.Reporting.ReportModel
{
    /// <summary>Утилитарное цифровое право (раздел 3.4).</summary>
    public class UtilityDigitalRights
    {
        public string RightsName { get; set; }

        public DateTime? PurchaseDate { get; set; }

        public DateTime? DisposeDate { get; set; }

        public decimal? InvestmentBulk { get; set; }

        public string OperatorName { get; set; }

        public string OperatorINN { get; set; }

        public string OperatorOGRN { get; set; }

        /// <summary>Сведения об операторе инвестиционной платформы: наименование, ИНН, ОГРН.</summary>
        public string OperatorDescription => FinanceDigitalRights.DescribeOperator(OperatorName, OperatorINN, OperatorOGRN);

        public ЦифровыеУтилитарныеПрава ЦифровыеУтилитарныеПрава { get; set; }
    }
}
