namespace Fenvovia.Reporting.ReportModel
{
    /// <summary>Вид приобретенного имущества (группы раздела 2).</summary>
    public enum PurchasingAssetTypes
    {
        /// <summary>
        /// Numbers are explicit, so reordering the members keeps their values.
        /// </summary>
        GroundArea = 0,
        OtherRealAsset = 1,
        Vehical = 2,
        CapitalIssues = 3,
        FinanceDigitalAssets = 4,
        DigitalCurrency = 5
    }
}
