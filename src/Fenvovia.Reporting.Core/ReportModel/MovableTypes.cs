/*
 * Vehicle categories, with Other for any remaining kind.
 */
namespace Fenvovia.Reporting.ReportModel
{
    public enum MovableTypes
    {
        Car,
        Truck,
        MotoVehicle,
        AgriculturalVehicle,
        WaterTransport,
        AirTransport,
        Other
    }
}
