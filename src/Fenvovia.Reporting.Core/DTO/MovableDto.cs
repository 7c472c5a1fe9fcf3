/*
 * Serializable DTO that adds, on top of DtoBase, a list of movable property entries. It also has
 * seven string identifier properties, whose names are kept exactly as written.
 */
namespace Fenvovia.Reporting.DTO
{
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class MovableDto : DtoBase
    {
        public List<ReportModel.Movable> Movable { get; set; }

        public string ЛАId { get; set; }

        public string ГАId { get; set; }

        public string МСId { get; set; }

        public string СТId { get; set; }

        public string ВодТId { get; set; }

        public string ВозТId { get; set; }

        public string ИТСId { get; set; }
    }
}
