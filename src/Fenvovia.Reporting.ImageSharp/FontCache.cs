/*
 * Caches fonts created through SystemFonts, keyed by name and size, and holds a lock on the shared
 * dictionary so that concurrent callers create each pair only once and then share that Font.
 */
using System.Collections.Generic;
using SixLabors.Fonts;

namespace Fenvovia.Reporting
{
    internal static class FontCache
    {
        private static readonly IDictionary<(string, float), Font> FontMap = new Dictionary<(string, float), Font>();

        public static Font GetFont(string name, float fontSize)
        {
            lock (FontMap)
            {
                if (!FontMap.TryGetValue((name, fontSize), out var font))
                {
                    font = SystemFonts.CreateFont(name, fontSize);

                    FontMap.Add((name, fontSize), font);
                }

                return font;
            }
        }
    }
}
