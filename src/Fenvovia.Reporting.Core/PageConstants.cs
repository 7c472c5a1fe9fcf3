namespace Fenvovia.Reporting
{
    /// <summary>
    /// The QR top bound depends on the page: 863 on the first, 803 on the last of the last section,
    /// 745 elsewhere.
    /// </summary>
    public static class PageConstants
    {
        /// <summary>
        /// Координата вершины QR-кода на первой странице.
        /// </summary>
        public const int QrCodesTopBoundFirstPage = 863;
        /// <summary>
        /// Координата вершины QR-кода, если это последняя страница последнего раздела.
        /// </summary>
        public const int QrCodesTopBoundLastSection = 803;
        /// <summary>
        /// Координата вершины QR-кода для всех остальных страниц.
        /// </summary>
        public const int QrCodesTopBoundOtherPages = 745;
    }
}
