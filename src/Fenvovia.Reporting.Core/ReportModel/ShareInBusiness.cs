/*
 * One section 5.1 row: optional capital, organization name and address, share and grounds as text,
 * plus the УчастиеВКоммерческихОрганизацияхИФондах model object.
 */
using Norrivio.Xsb.Model;

namespace Fenvovia.Reporting.ReportModel
{
    /// <summary>Участие в коммерческой организации или фонде (раздел 5.1).</summary>
    public class ShareInBusiness
    {
        public double? OrganizationCapital { get; set; }

        public string OrganizationName { get; set; }

        public string OrganizationAddress { get; set; }

        public string MarketShare { get; set; }

        public string Grounds { get; set; }

        public УчастиеВКоммерческихОрганизацияхИФондах УчастиеВКоммерческихОрганизацияхИФондах { get; set; }
    }
}
