/*
 * Start and end of the reporting period, taken as given with no check that Begin precedes End;
 * CreateReserveData reads only Begin.
 */
using System;

namespace Fenvovia.Reporting.ReportModel
{
    /// <summary>Отчетный период.</summary>
    public class ReportingPeriod
    {
        public ReportingPeriod(DateTime begin, DateTime end)
        {
            Begin = begin;
            End = end;
        }

        public DateTime Begin { get; set; }

        public DateTime End { get; set; }
    }
}
