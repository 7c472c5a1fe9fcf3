namespace Fenvovia.Reporting.Primitives
{
    /// <summary>Определяет возможный выбор весового изображения шрифта.</summary>
    public enum BkFontWeight
    {
        /// <summary>
        /// The values are explicit, with Normal as the zero value.
        /// </summary>
        Normal = 0,
        Bold = 1
    }
}
