using System;

namespace Fenvovia.Reporting.ReportModel
{
    /// <summary>Цифровой финансовый актив или цифровое право (раздел 3.3).</summary>
    public abstract class FinanceDigitalRights
    {
        public string RightsName { get; set; }

        public DateTime? PurchaseDate { get; set; }

        public decimal? TotallyAmount { get; set; }

        public string OperatorName { get; set; }

        public string OperatorINN { get; set; }

        public string OperatorOGRN { get; set; }

        /// <summary>Сведения об операторе информационной системы: наименование, ИНН, ОГРН.</summary>
        public string OperatorDescription => DescribeOperator(OperatorName, OperatorINN, OperatorOGRN);

        /// <summary>
        /// The INN and OGRN are trimmed and given their labels. A blank number is passed as null
        /// rather than as a bare label. The name is passed untrimmed.
        /// </summary>
        internal static string DescribeOperator(string name, string inn, string ogrn)
        {
            return Extensions.JoinNotEmpty(", ", name, string.IsNullOrWhiteSpace(inn) ? null : "ИНН " + inn.Trim(), string.IsNullOrWhiteSpace(ogrn) ? null : "ОГРН " + ogrn.Trim());
        }
    }

    /// <summary>Цифровой финансовый актив.</summary>
    public class FinanceDigitalAssets : FinanceDigitalRights
    {
    }

    /// <summary>Цифровое право, включающее одновременно цифровые финансовые активы и иные цифровые права.</summary>
    public class OtherDigitalRights : FinanceDigitalRights
    {
    }
}
