/*
 * Holds a string with per-span style runs and a wrap width, and measures it through a drawing
 * context, caching the size until a width or style change clears it. Before measuring, every word
 * wider than the wrap width gets a zero-width space after each character but the last. A double
 * quote that follows non-whitespace gets one appended. Each insertion widens or shifts the runs so
 * that they keep covering the same characters. Setting a style on a span splits, trims or drops
 * the runs it overlaps. getCacheKey hashes all the formatting inputs into a key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Fenvovia.Reporting.Contracts;
using Fenvovia.Reporting.PageModel;

namespace Fenvovia.Reporting.Primitives
{
    public class BkFormattedText : IFormattedText
    {
        /// <summary>
        /// Words found too wide, keyed by their start index in _text; DoStuffWordsWithSpaces
        /// empties this set as it inserts.
        /// </summary>
        private SortedDictionary<int, WordToStuff> _wordsToStuff;
        /// <summary>
        /// Cached measured size; a value of zero means the text has not been measured yet.
        /// </summary>
        private double _width;
        private double _height;
        private double _maxTextWidth;
        /// <summary>
        /// Set once stuffing has run and cleared together with the cache, so a width or style
        /// change makes the next measurement stuff again.
        /// </summary>
        private bool _longWordsStuffed;
        private string _text;

        /// <summary>
        /// Sadrzi sav tekst za text box i njegove stilove (FontWeight, FontSize, FontStyle, TextDecoration)
        /// Bold Italic Underlined Text => [ "Bold Italic Underlined" => [ FontWeight.Bold, FontStyle.Italic, TextDecoration.Underline ],
        ///                                                               "" => [] ]
        /// </summary>
        public Dictionary<BkSpan, BkTextRun> TextRuns { get { return _textRuns; } }
        /// <summary>
        /// Keys compare by exact start and length, so a lookup finds a run only by its full span.
        /// </summary>
        private Dictionary<BkSpan, BkTextRun> _textRuns = new Dictionary<BkSpan, BkTextRun>();

        public BkBrush Brush { get; }
        public string Text { get { return _text; } }
        public double FontSize { get; }
        public BkFontWeight FontWeight { get; private set; }
        public double MaxTextWidth
        {
            get { return _maxTextWidth; }
            // A new wrap width changes both the wrapping and which words need stuffing, so the
            // cache and the stuffed flag are reset.
            set
            {
                _maxTextWidth = value;
                InvalidateMetrics();
            }
        }
        public BkTextTrimming Trimming { get; set; }
        public BkTextAlignment TextAlignment { get; set; }

        private class WordToStuff
        {
            public int WordStart { get; set; }
            public string Word { get; set; }

            public WordToStuff(int wordStart, string word)
            {
                WordStart = wordStart;
                Word = word;
            }
        }

        /// <summary>
        /// Runs start empty, so every character takes FontSize and FontWeight until a span style is
        /// set.
        /// </summary>
        public BkFormattedText(string text, double fontSize, BkBrush brush)
        {
            _text = text;
            FontSize = fontSize;
            Brush = brush;
            InvalidateMetrics();
            _wordsToStuff = new SortedDictionary<int, WordToStuff>();
        }
        private void InvalidateMetrics()
        {
            _width = 0; _height = 0;
            _longWordsStuffed = false;
        }
        public double Width(IDrawingContext drawingContext)
        {
            if (_width != 0) return _width;
            return MeasureText(drawingContext).Width;
        }
        public double Height(IDrawingContext drawingContext)
        {
            if (_height != 0) return _height;
            return MeasureText(drawingContext).Height;
        }

        #region TextRuns

        /// <summary>
        /// A run is reused only on an exact span match; any other span goes through CreateTextRun,
        /// which reshapes the runs it overlaps.
        /// </summary>
        private BkTextRun FindOrCreateTextRun(BkSpan span)
        {
            if (_textRuns.ContainsKey(span)) return _textRuns[span];
            return CreateTextRun(span.Start, span.Length);
        }
        /// <summary>
        /// Clears room for the new span, then adds it as a run. Example: with a bold run (0, 10)
        /// and a new span at 3 with count 4, the bold run becomes (0, 3) and (7, 3), and the new
        /// run (3, 4) starts bold because the old run enclosed it.
        /// </summary>
        private BkTextRun CreateTextRun(int startIndex, int count)
        {
            // A run set inside a longer one starts from that run's style.
            var outer = _textRuns.FirstOrDefault(entry => entry.Key.Start <= startIndex && entry.Key.Start + entry.Key.Length >= startIndex + count).Value;
            // Loops over a copy, because the body adds entries to _textRuns and removes entries
            // from it.
            foreach (var entry in _textRuns.ToDictionary(entry => entry.Key, entry => entry.Value))
            {
                var entryStart = entry.Key.Start; var entryEnd = entry.Key.Start + entry.Key.Length - 1;
                if (entryStart < startIndex && entryEnd >= startIndex) //ajme, zabri se u sredinu
                {
                    _textRuns.Add(new BkSpan(entry.Key.Start, startIndex - entryStart), entry.Value);
                    _textRuns.Remove(entry.Key);
                    if (entryEnd > (startIndex + count) - 1)
                    {
                        _textRuns.Add(new BkSpan((startIndex + count), entryEnd - (startIndex + count) + 1), entry.Value);
                    }
                }
                else if (entryStart >= startIndex && entryEnd <= (startIndex + count) - 1) //obrise se
                {
                    // A run that lies wholly inside the new span is dropped.
                    _textRuns.Remove(entry.Key);
                }
                else if (entryStart >= startIndex && entryStart <= (startIndex + count) - 1 && entryEnd > (startIndex + count) - 1) //pomjeri se
                {
                    // A run that starts inside the new span and ends after it now begins right
                    // after the span, keeping its end.
                    _textRuns.Add(new BkSpan((startIndex + count), entryEnd - (startIndex + count) + 1), entry.Value);
                    _textRuns.Remove(entry.Key);
                }
            }

            // With no enclosing run, the style falls back to Normal, the whole-text weight and
            // size, and no decoration.
            var run = new BkTextRun()
            {
                FontStyle = outer?.FontStyle ?? BkFontStyle.Normal,
                FontWeight = outer?.FontWeight ?? FontWeight,
                FontSize = outer?.FontSize ?? FontSize,
                TextDecoration = outer?.TextDecoration
            };
            _textRuns.Add(new BkSpan(startIndex, count), run);
            return run;
        }
        /// <summary>
        /// Does nothing when stuffing has already run, when the text is empty or when there is no
        /// positive wrap width. Only words longer than getLongWordMinLen characters are measured.
        /// </summary>
        public void StuffLongWordsWithSpaces(IDrawingContext drawingContext)
        {
            if (_longWordsStuffed || _text == "" || _maxTextWidth <= 0) return;
            long longWordMinLen = getLongWordMinLen(drawingContext);
            var wordStart = 0;
            var currWord = "";

            for (var i = 0; i < _text.Length; i++) // check dugih rijeci (razmak poslije C poremeti formatiranje teksta:TextRuns, Text, išta --> zato stuffing)
            {
                // A zero-width space counts as a separator, so characters already split by
                // stuffing are checked one at a time rather than as the original word.
                if (_text[i] == ' ' || _text[i] == '\n' || _text[i] == '\r' || _text[i] == '\t' || _text[i] == '\u200B')
                {
                    if (currWord.Length > longWordMinLen) checkWordLengthAndPlanStuffing(currWord, wordStart, drawingContext);
                    wordStart = i + 1;
                    currWord = "";
                }
                else if (i == _text.Length - 1) //ZAVRSNO SLOVO
                {
                    // No separator follows the final character, so the last word is checked here.
                    currWord += _text[i];
                    if (currWord.Length > longWordMinLen) checkWordLengthAndPlanStuffing(currWord, wordStart, drawingContext);
                }
                else
                {
                    currWord += _text[i];
                }
            }
            // Insertion waits until the scan ends so that the recorded word starts stay valid
            // while scanning.
            DoStuffWordsWithSpaces();
            AddZeroWidthSpacesToClosingQuotes();

            _longWordsStuffed = true;
        }
        /// <summary>
        /// Measures the word on its own, copying the size, weight and style of each overlapping
        /// run, clipped to the word. For example, a run (2, 10) over a word at 5 with length 4
        /// gives rStart 0 and rLen 4. The temporary text has no wrap width, so measuring it does
        /// not stuff it.
        /// </summary>
        private void checkWordLengthAndPlanStuffing(string word, int wordStart, IDrawingContext drawingContext)
        {
            var tempBkText = new BkFormattedText(word, FontSize, BkBrush.Black);
            tempBkText.FontWeight = FontWeight;
            foreach (var textRun in _textRuns)
            {
                if (textRun.Key.Start < (wordStart + word.Length) && (textRun.Key.Start + textRun.Key.Length) > wordStart)
                {
                    var rStart = textRun.Key.Start - wordStart; if (rStart < 0) rStart = 0;
                    var rLen = textRun.Key.Length; if (rStart + rLen > word.Length) rLen = word.Length - rStart;
                    tempBkText.SetFontSize(textRun.Value.FontSize, rStart, rLen);
                    tempBkText.SetFontWeight(textRun.Value.FontWeight, rStart, rLen);
                    tempBkText.SetFontStyle(textRun.Value.FontStyle, rStart, rLen);
                }
            }
            if (tempBkText.MeasureText(drawingContext).Width > _maxTextWidth)
            {
                _wordsToStuff.Add(wordStart, new WordToStuff(wordStart, word));
            }
        }
        /// <summary>
        /// Each pass takes the lowest word start and inserts a zero-width space after every
        /// character but the last. For "abc" at 0, j = 0 inserts at 1 and j = 1 inserts at 3,
        /// giving a, space, b, space, c; each earlier insertion adds one character, hence j * 2.
        /// </summary>
        private void DoStuffWordsWithSpaces()
        {
            var wordsCount = _wordsToStuff.Count;
            for (var i = 0; i < wordsCount; i++)
            {
                var wordToStuffEnumerator = _wordsToStuff.GetEnumerator();
                wordToStuffEnumerator.MoveNext();
                var wordToStuff = wordToStuffEnumerator.Current;
                var word = wordToStuff.Value.Word;
                for (var j = 0; j < word.Length - 1; j++)
                {
                    _text = _text.Substring(0, wordToStuff.Value.WordStart + j * 2 + 1) + "\u200B" +
                        _text.Substring(wordToStuff.Value.WordStart + j * 2 + 1);

                    // Runs covering the character before the insertion grow by one, and runs
                    // starting after it shift by one, so each run still covers the same
                    // characters.
                    var newTextRuns = new Dictionary<BkSpan, BkTextRun>();
                    foreach (var textRun in _textRuns)
                    {
                        if (textRun.Key.Start <= wordToStuff.Value.WordStart + j * 2)
                        {
                            if (textRun.Key.Start + textRun.Key.Length <= wordToStuff.Value.WordStart + j * 2)
                            {
                                newTextRuns.Add(textRun.Key, textRun.Value);
                            }
                            else
                            {
                                newTextRuns.Add(new BkSpan(textRun.Key.Start, textRun.Key.Length + 1), textRun.Value);
                            }
                        }
                        else
                        {
                            newTextRuns.Add(new BkSpan(textRun.Key.Start + 1, textRun.Key.Length), textRun.Value);
                        }
                    }
                    _textRuns = newTextRuns;
                    // The word just handled is dropped, and the other starts move up by one for
                    // each insertion, so the set is empty at the end.
                    var newWordsToStuff = new SortedDictionary<int, WordToStuff>();
                    foreach (var entry in _wordsToStuff)
                    {
                        if (entry.Key != wordToStuff.Key) newWordsToStuff.Add(entry.Key + 1, new WordToStuff(entry.Key + 1, entry.Value.Word));
                    }

                    _wordsToStuff = newWordsToStuff;
                }
            }
        }
        /// <summary>
        /// Appends a zero-width space after each double quote that follows a non-whitespace
        /// character, unless one already follows. In say "hi", only the second quote gets one,
        /// because the first follows a space.
        /// </summary>
        private void AddZeroWidthSpacesToClosingQuotes()
        {
            if (!_text.Contains("\"")) return;
            var sb = new StringBuilder(_text.Length + 2);
            string preceedingChar = null;
            for (var i = 0; i < _text.Length; i++)
            {
                sb.Append(_text[i]);
                if (_text[i] == '"' && !preceedingChar.IsNullOrWhiteSpace() && (i + 1 == _text.Length || _text[i + 1] != '\u200B'))
                {
                    sb.Append("\u200B");
                    var newTextRuns = new Dictionary<BkSpan, BkTextRun>();
                    foreach (var textRun in _textRuns)
                    {
                        // Once both characters are appended, sb.Length - 2 is the quote's index,
                        // and the runs are adjusted around it as in word stuffing.
                        if (textRun.Key.Start <= sb.Length - 2)
                        {
                            if (textRun.Key.Start + textRun.Key.Length <= sb.Length - 2)
                            {
                                newTextRuns.Add(textRun.Key, textRun.Value);
                            }
                            else
                            {
                                newTextRuns.Add(new BkSpan(textRun.Key.Start, textRun.Key.Length + 1), textRun.Value);
                            }
                        }
                        else
                        {
                            newTextRuns.Add(new BkSpan(textRun.Key.Start + 1, textRun.Key.Length), textRun.Value);
                        }
                    }
                    _textRuns = newTextRuns;
                }
                preceedingChar = _text[i].ToString();
            }
            _text = sb.ToString();
        }
        /// <summary>
        /// Sets the whole-text weight, which is used for text outside any run and for runs created
        /// later; existing runs keep their own weight.
        /// </summary>
        public void SetFontWeight(BkFontWeight fontWeight)
        {
            FontWeight = fontWeight;
            InvalidateMetrics();
        }
        /// <summary>
        /// Each span setter reuses an exact-span run or carves out a new one, then drops the cached
        /// size.
        /// </summary>
        public void SetFontWeight(BkFontWeight fontWeight, int startIndex, int count)
        {
            var span = new BkSpan(startIndex, count);
            var run = FindOrCreateTextRun(span);

            run.FontWeight = fontWeight;
            InvalidateMetrics();
        }
        public void SetFontSize(double fontSize, int startIndex, int count)
        {
            var span = new BkSpan(startIndex, count);
            var run = FindOrCreateTextRun(span);

            run.FontSize = fontSize;
            InvalidateMetrics();
        }
        public void SetFontStyle(BkFontStyle fontStyle, int startIndex, int count)
        {
            var span = new BkSpan(startIndex, count);
            var run = FindOrCreateTextRun(span);

            run.FontStyle = fontStyle;
            InvalidateMetrics();
        }
        internal void SetTextDecorations(BkTextDecoration? decoration, int startIndex, int count)
        {
            var span = new BkSpan(startIndex, count);
            var run = FindOrCreateTextRun(span);

            run.TextDecoration = decoration;
            InvalidateMetrics();
        }
        #endregion

        /// <summary>
        /// Stuffing runs first because inserted characters change the layout; a cached size is
        /// returned when either dimension is nonzero.
        /// </summary>
        public ISize MeasureText(IDrawingContext drawingContext)
        {
            StuffLongWordsWithSpaces(drawingContext);

            if (_width != 0 || _height != 0) return new BkSize(_width, _height);
            var measuredSize = drawingContext.MeasureText(this);
            _width = measuredSize.Width; _height = measuredSize.Height;
            return measuredSize;
        }

        private double getMaxFontSize()
        {
            var maxFs = FontSize;
            foreach (var entry in _textRuns)
            {
                maxFs = Math.Max(maxFs, entry.Value.FontSize);
            }
            return maxFs;
        }
        /// <summary>
        /// Counts how many bold italic M's at the largest run font size fit the wrap width, rounded
        /// down. For example, a width of 100 with M 12 wide gives 8, so only words of 9 or more
        /// characters get measured.
        /// </summary>
        private int getLongWordMinLen(IDrawingContext drawingContext)
        {
            var tempBkText = new BkFormattedText($"M", getMaxFontSize(), BkBrush.Black);
            tempBkText.SetFontWeight(BkFontWeight.Bold, 0, 1);
            tempBkText.SetFontStyle(BkFontStyle.Italic, 0, 1);
            var oneLetterSize = tempBkText.MeasureText(drawingContext);
            return (int)Math.Floor(_maxTextWidth / oneLetterSize.Width);
        }
        /// <summary>
        /// Joins the text (null becomes empty), size, weight, width, brush, alignment and each
        /// setting with '|' and returns the MD5 of its UTF-8 bytes as 32 uppercase hex digits. A
        /// decoration is appended only when it is set.
        /// </summary>
        public static string getCacheKey(string text, double fontSize, BkFontWeight fontWeight, double maxTextWidth, BkBrush brush, BkTextAlignment alignment,
            FormattedTextSettings[] settings)
        {
            using var md5 = System.Security.Cryptography.MD5.Create();
            var keySb = new StringBuilder();
            keySb.Append(string.IsNullOrEmpty(text) ? "" : text); keySb.Append("|");
            keySb.Append(fontSize); keySb.Append("|");
            keySb.Append(fontWeight); keySb.Append("|");
            keySb.Append(maxTextWidth); keySb.Append("|");
            keySb.Append(brush); keySb.Append("|");
            keySb.Append(alignment);
            if (settings != null)
            {
                foreach (var setting in settings)
                {
                    keySb.Append("|");
                    keySb.Append(setting.StartIndex); keySb.Append('|');
                    keySb.Append(setting.Count); keySb.Append("|");
                    keySb.Append(setting.FontSize); keySb.Append("|");
                    keySb.Append(setting.FontStyle); keySb.Append("|");
                    keySb.Append(setting.FontWeight); keySb.Append("|"); if (setting.TextDecoration != null) keySb.Append(setting.TextDecoration);
                }
            }

            var inputBytes = System.Text.Encoding.UTF8.GetBytes(keySb.ToString());
            var hash = md5.ComputeHash(inputBytes);
            var sb = new StringBuilder();
            for (var i = 0; i < hash.Length; i++)
            {
                sb.Append(hash[i].ToString("X2"));
            }
            return sb.ToString();
        }
        /// <summary>
        /// Measures a single M at the base font size, ignoring weight and runs.
        /// </summary>
        public ISize GetOneLetterSize(IDrawingContext drawingCtx)
        {
            var tempBkText = new BkFormattedText($"M", FontSize, BkBrush.Gray);
            return tempBkText.MeasureText(drawingCtx);
        }
        public double Dpi()
        {
            return 96;
        }
    }
}
