/*
 * Character range used as the style-run key; two spans are equal only when both Start and Length
 * match.
 */
using System;

namespace Fenvovia.Reporting.Primitives
{
    public class BkSpan : IEquatable<BkSpan>
    {
        public int Start;
        public int Length;

        public BkSpan(int start, int length)
        {
            Start = start;
            Length = length;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as BkSpan);
        }
        public bool Equals(BkSpan other)
        {
            return other != null &&
                   Start == other.Start &&
                   Length == other.Length;
        }
        /// <summary>
        /// Equal spans give equal sums, as dictionary lookup needs, so a span must not be changed
        /// while it is a key.
        /// </summary>
        public override int GetHashCode()
        {
            return Start + Length;
        }
    }
}
