/*
 * Serializable DTO for gifts: it holds the list of gifts, a flag to print the address and the
 * signing date. It also has eight string identifier properties, whose names are kept exactly as
 * written, and each may be null.
 */
namespace Fenvovia.Reporting.DTO
{
    using Fenvovia.Reporting.ReportModel;
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class GiftDto : DtoBase
    {
        public bool PrintAddress { get; set; }
        public List<Gift> Gifts { get; set; }
        public DateTime SignDate { get; set; }

        public string ПЗУId { get; set; }

        public string ПИНИId { get; set; }

        public string ПТСId { get; set; }

        public string ПЦБId { get; set; }

        public string ПЦФАId { get; set; }

        public string ПЦИПId { get; set; }

        public string ПЦУПId { get; set; }

        public string ПЦВId { get; set; }
    }
}
