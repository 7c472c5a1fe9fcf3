/*
 * Serializable DTO whose list ShareInBusinessPartFactory reads as PageData.ShareInBusiness.
 */
namespace Fenvovia.Reporting.DTO
{
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class ShareInBusinessDto : DtoBase
    {
        public List<ReportModel.ShareInBusiness> ShareInBusiness { get; set; }
    }
}
