/*
 * Serializable DTO that adds a list of real asset obligations to DtoBase.
 */
namespace Fenvovia.Reporting.DTO
{
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class RealAssetObligationDto : DtoBase
    {
        public List<ReportModel.RealAssetObligation> RealAssetObligation { get; set; }
    }
}
