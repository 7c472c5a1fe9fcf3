/*
 * Holds one process-wide IFactorySettings set through Use; Instance stays null until Use is
 * called, and each later call replaces it.
 */
using Fenvovia.Reporting.Contracts;

namespace Fenvovia.Reporting
{
    /// <summary>
    /// Предоставляет данные о версии библиотеки
    /// </summary>
    public static class FactorySettings
    {
        public static IFactorySettings Instance { get; private set; }
        public static void Use(IFactorySettings factorySettings)
        {
            Instance = factorySettings;
        }
    }
}
