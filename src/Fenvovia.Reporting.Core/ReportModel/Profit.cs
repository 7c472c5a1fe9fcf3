using System.Collections.Generic;
using System.Linq;
using Norrivio.Xsb.Model;

namespace Fenvovia.Reporting.ReportModel
{
    /// <summary>Сведения о доходах (раздел 1).</summary>
    public class Profit
    {
        /// <summary>
        /// Starts as an empty list so IsOtherSources and Total work on a new instance; a null list
        /// makes both throw.
        /// </summary>
        public List<ProfitSource> Source { get; set; } = new List<ProfitSource>();

        /// <summary>Есть ли иные доходы (строки под заголовком "Иные доходы").</summary>
        public bool IsOtherSources => Source.Any(x => !x.IsPrincipalSource);

        /// <summary>Итого доход за отчетный период.</summary>
        public double Total => Source.Sum(x => x.Value);
    }

    /// <summary>Одна строка раздела 1.</summary>
    public class ProfitSource
    {
        public ProfitSource(string name, double value, bool isPrincipalSource)
        {
            Name = name;
            Value = value;
            IsPrincipalSource = isPrincipalSource;
        }

        public string Name { get; set; }

        public double Value { get; set; }

        /// <summary>Строка с собственным номером (не из числа иных доходов).</summary>
        public bool IsPrincipalSource { get; set; }

        private string _shortName = string.Empty;

        /// <summary>Вид иного дохода для печати без дополнительных реквизитов (пустая строка, если его нет).</summary>
        public string ShortName
        {
            get => _shortName;
            // Null is stored as an empty string, so the getter never returns null.
            set => _shortName = value ?? string.Empty;
        }

        public Доход Доход { get; set; }
    }
}
