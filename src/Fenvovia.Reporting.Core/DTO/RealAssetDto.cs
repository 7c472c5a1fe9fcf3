/*
 * Serializable DTO that adds, on top of DtoBase, a list of real assets. It also has five string
 * identifier properties, whose names are kept exactly as written.
 */
namespace Fenvovia.Reporting.DTO
{
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class RealAssetDto : DtoBase
    {
        public List<ReportModel.RealAsset> RealAsset { get; set; }

        public string ЗУId { get; set; }

        public string ЖДИДId { get; set; }

        public string КId { get; set; }

        public string ГId { get; set; }

        public string ИНИId { get; set; }
    }
}
