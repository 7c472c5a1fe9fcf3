/*
 * One expense row of section 2. The constructor sets the type, the optional transaction amount,
 * the money source, the grounds and the full description. ShortDescription starts empty, and the
 * Расход model object is set separately.
 */
using Norrivio.Xsb.Model;

namespace Fenvovia.Reporting.ReportModel
{
    /// <summary>Сведения о расходе (раздел 2).</summary>
    public class Purchasing
    {
        public Purchasing(PurchasingAssetTypes type, double? amountOfTransaction, string sourceOfCashResources, string grounds, string description)
        {
            Type = type;
            AmountOfTransaction = amountOfTransaction;
            SourceOfCashResources = sourceOfCashResources;
            Grounds = grounds;
            Description = description;
        }

        public PurchasingAssetTypes Type { get; set; }

        public double? AmountOfTransaction { get; set; }

        public string SourceOfCashResources { get; set; }

        public string Grounds { get; set; }

        public string Description { get; set; }

        private string _shortDescription = string.Empty;

        /// <summary>Описание без адреса (пустая строка, если его нет).</summary>
        public string ShortDescription
        {
            get => _shortDescription;
            // Null becomes an empty string, so readers never see null here.
            set => _shortDescription = value ?? string.Empty;
        }

        public Расход Расход { get; set; }
    }
}
