namespace Fenvovia.Reporting.ReportModel
{
    /// <summary>Имущество которое можно подарить.</summary>
    public enum GiftAssetTypes
    {
        /// <summary>Земельный участок.</summary>
        GroundArea = 0,

        /// <summary>Другой объект недвижимости.</summary>
        OtherRealAsset = 1,

        /// <summary>Автомобиль, иное транспортное средство.</summary>
        Vehical = 2,

        /// <summary>Ценные бумаги.</summary>
        CapitalIssues = 3,

        /// <summary>Цифровые финансовые активы</summary>
        FinanceDigitalAssets = 4,

        /// <summary>Иные цифровые права</summary>
        OtherDigitalRights = 5,

        /// <summary>Утилитарные цифровые права</summary>
        UtilityDigitalRights = 6,

        /// <summary>Цифровая валюта.</summary>
        DigitalCurrency = 7,
    }
}
