namespace Fenvovia.Reporting.ReportModel
{
    /// <summary>Имущество, отчужденное в результате безвозмездной сделки (раздел 7).</summary>
    public class Gift
    {
        public GiftAssetTypes Type { get; set; }

        /// <summary>
        /// Description starts as null while ShortDescription starts as an empty string, so checks
        /// for no value differ.
        /// </summary>
        public string Description { get; set; }

        /// <summary>Описание без адреса.</summary>
        public string ShortDescription { get; set; } = string.Empty;

        /// <summary>Приобретатель имущества (права) по сделке.</summary>
        public string Receiver { get; set; }

        /// <summary>Основание отчуждения имущества (права).</summary>
        public string Grounds { get; set; }
    }
}
