namespace Fenvovia.Reporting.ReportModel
{
    /// <summary>На кого заполняется справка.</summary>
    public enum Ownership
    {
        Self = 0,
        /// <summary>
        /// Wife and Husband both become the spouse cost type in the QR data.
        /// </summary>
        Wife,
        Husband,
        Child
    }
}
