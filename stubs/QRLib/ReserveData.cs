// Stand-in for the outside library QRLib (not served by any registry): the declaration's reserve data that the
// title page's QR codes carry (see QrCodes.cs for the content format).
using System;

namespace QRLib.Data
{
    public class ReserveData
    {
        public string Fio { get; set; }
        public DateTime Birthday { get; set; }
        public string PassportData { get; set; }
        public DateTime PassportIssueDate { get; set; }
        public DateTime AccountingPeriodStart { get; set; }
        public DateTime AccountingDate { get; set; }
        public string FamilyMemberFio { get; set; }
        public DateTime FamilyMemberBirthday { get; set; }
        public string Address { get; set; }
        public string OrganizationName { get; set; }
        public string OrganizationPost { get; set; }
        public DateTime DocSubscriptionDate { get; set; }
        public int DocPageCount { get; set; }
        public string DocDestination { get; set; }
        public string ReasonSendSparavka { get; set; }
        public string Sex { get; set; }
        public string FamilyMemberSex { get; set; }
        public string Snils { get; set; }
        public string FamilyMemberSnils { get; set; }
        public DocSpecificEnumType SpecificType { get; set; }
        public CostEnumType CostType { get; set; }
    }
}
