/*
 * Asset holds the ownership form and the Собственность model object shared by both kinds;
 * RealAsset adds type, area, address, description and grounds, and Movable adds type, description
 * and place of registration. DeclarationInitializer splits Report.Asset into the two with OfType.
 */
using Norrivio.Xsb.Model;

namespace Fenvovia.Reporting.ReportModel
{
    /// <summary>Имущество, принадлежащее на праве собственности (разделы 3.1 и 3.2).</summary>
    public abstract class Asset
    {
        public string FormOfOwnership { get; set; }

        public Собственность Собственность { get; set; }
    }

    /// <summary>Недвижимое имущество.</summary>
    public class RealAsset : Asset
    {
        public RealAssetTypes Type { get; set; }

        public string Area { get; set; }

        public string Address { get; set; }

        public string Description { get; set; }

        public string Ground { get; set; }
    }

    /// <summary>Транспортное средство.</summary>
    public class Movable : Asset
    {
        public MovableTypes Type { get; set; }

        public string Description { get; set; }

        public string PlaceOfRegistration { get; set; }
    }
}
