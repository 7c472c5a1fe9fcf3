/*
 * Kinds of identity document, with Other for any remaining kind.
 */
namespace Fenvovia.Reporting.ReportModel
{
    public enum IdentityTypes
    {
        Passport,
        BirthCertificate,
        ForeignDocument,
        Other
    }
}
