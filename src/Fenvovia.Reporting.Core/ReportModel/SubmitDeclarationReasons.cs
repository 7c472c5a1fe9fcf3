/*
 * DeclarationCampaign is 0, so an unset Report.Reason means a declaration campaign.
 */
namespace Fenvovia.Reporting.ReportModel
{
    /// <summary>Основание подачи справки.</summary>
    public enum SubmitDeclarationReasons
    {
        DeclarationCampaign = 0,
        Award,
        Candidate,
        Other
    }
}
