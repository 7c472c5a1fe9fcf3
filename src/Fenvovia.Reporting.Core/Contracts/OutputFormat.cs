namespace Fenvovia.Reporting.Contracts
{
    public enum OutputFormat
    {
        Png,
        Image = Png,
        Tiff
    }
}
