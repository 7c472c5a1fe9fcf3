/*
 * Styling for one run of characters within formatted text. Start, count, weight and size are fixed
 * at construction, while decoration and style can still be changed afterwards.
 * BkFormattedText.getCacheKey adds every one of these fields to its key.
 */
using Fenvovia.Reporting.Primitives;

namespace Fenvovia.Reporting.PageModel
{
    public struct FormattedTextSettings
    {
        public int StartIndex { get { return _startIndex; } }
        public int Count { get { return _count; } }
        public BkFontWeight FontWeight { get { return _fontWeight; } }
        public double FontSize { get { return _fontSize; } }
        public BkTextDecoration? TextDecoration
        {
            get { return _textDecoration; }
            set { _textDecoration = value; }
        }
        public BkFontStyle FontStyle
        {
            get { return _fontStyle; }
            set { _fontStyle = value; }
        }

        private readonly int _startIndex;
        private readonly int _count;
        private readonly BkFontWeight _fontWeight;
        private readonly double _fontSize;
        private BkTextDecoration? _textDecoration;
        private BkFontStyle _fontStyle;

        /// <summary>
        /// A new value starts with no decoration and Normal style, so set those through their
        /// properties after construction.
        /// </summary>
        public FormattedTextSettings(int startIndex, int count, BkFontWeight fontWeight, double fontSize)
        {
            _startIndex = startIndex;
            _count = count;
            _fontWeight = fontWeight;
            _fontSize = fontSize;
            _textDecoration = null;
            _fontStyle = BkFontStyle.Normal;
        }
    }
}
