/*
 * Shares formatted-text objects through one static instance, keyed first by the text and then by
 * brush, alignment, weight, size and wrap width, so repeated measuring and drawing reuse one
 * object. Access is serialized by locking the outer dictionary, and entries are only ever added,
 * never removed.
 */
using System.Collections.Generic;
using Fenvovia.Reporting.Primitives;

namespace Fenvovia.Reporting.PageModel
{
    public class FTextCache
    {
        public static readonly FTextCache Instance = new FTextCache();

        private readonly IDictionary<string, IDictionary<string, CacheItem>> _cache = new Dictionary<string, IDictionary<string, CacheItem>>();

        public BkFormattedText GetFormattedText(string text, double fontSize, BkFontWeight fontWeight, double maxTextWidth, BkBrush brush, BkTextAlignment alignment)
        {
            lock (_cache)
            {
                IDictionary<string, CacheItem> itemsByKey;
                if (!_cache.TryGetValue(text, out itemsByKey))
                {
                    itemsByKey = new Dictionary<string, CacheItem>();
                    _cache.Add(text, itemsByKey);
                }
                // Size and width are rounded to two decimals in the key, so 10.001 and 10.004
                // share one entry.
                string key = $"{brush}|{alignment}|{fontWeight}|{fontSize:F2}|{maxTextWidth:F2}";
                CacheItem item;
                if (!itemsByKey.TryGetValue(key, out item))
                {
                    // Point sizes are scaled by 96/72 into device units, so 10 becomes about
                    // 13.33.
                    BkFormattedText bkFormattedText = new BkFormattedText(text, fontSize * 96.0 / 72.0, brush);
                    // A width of zero or less leaves wrapping off.
                    if (maxTextWidth > 0.0)
                    {
                        bkFormattedText.MaxTextWidth = maxTextWidth;
                    }
                    bkFormattedText.SetFontWeight(fontWeight);
                    bkFormattedText.Trimming = BkTextTrimming.None;
                    bkFormattedText.TextAlignment = alignment;
                    item = new CacheItem(bkFormattedText);
                    itemsByKey.Add(key, item);
                }
                item.Increment();
                // The same instance goes to every caller with this key, so a change made to it
                // shows up for all of them.
                return item.FormattedText;
            }
        }

        private class CacheItem
        {
            public int Count { get; private set; }

            public BkFormattedText FormattedText { get; }

            public CacheItem(BkFormattedText formattedText)
            {
                FormattedText = formattedText;
            }

            public void Increment()
            {
                Count++;
            }
        }
    }
}
