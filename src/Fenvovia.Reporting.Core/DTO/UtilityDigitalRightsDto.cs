/*
 * Serializable DTO whose list UtilityDigitalRightsPartFactory reads as
 * PageData.UtilityDigitalRights.
 */
namespace Fenvovia.Reporting.DTO
{
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class UtilityDigitalRightsDto : DtoBase
    {
        public List<ReportModel.UtilityDigitalRights> UtilityDigitalRights { get; set; }
    }
}
