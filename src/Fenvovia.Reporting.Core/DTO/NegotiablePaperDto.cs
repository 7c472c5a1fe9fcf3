/*
 * Extends ShareInBusinessDto, so it also carries the shares list, and adds negotiable papers and
 * their total cost.
 */
namespace Fenvovia.Reporting.DTO
{
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class NegotiablePaperDto : ShareInBusinessDto
    {
        public List<ReportModel.NegotiablePaper> NegotiablePaper { get; set; }

        public double TotalCost { get; set; }
    }
}
