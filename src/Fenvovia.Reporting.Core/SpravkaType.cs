namespace Fenvovia.Reporting
{
    /// <summary>Тип сведений об имущественном положении.</summary>
    public enum SpravkaType
    {
        /// <summary> Основная справка.</summary>
        Основная = 0,

        /// <summary>Уточняющая справка.</summary>
        Уточняющая = 1
    }
}
