namespace Fenvovia.Reporting.ReportModel
{
    /// <summary>Вид недвижимого имущества (группы раздела 3.1).</summary>
    public enum RealAssetTypes
    {
        /// <summary>
        /// Numbers are explicit, so reordering the members keeps their values.
        /// </summary>
        GroundArea = 0,
        House = 1,
        Flat = 2,
        Garage = 3,
        Other = 4
    }
}
