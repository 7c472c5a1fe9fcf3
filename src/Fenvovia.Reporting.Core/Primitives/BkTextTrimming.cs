/*
 * Choices for how text that overflows is cut: no trimming, or an ellipsis at a character or at a
 * word.
 */
namespace Fenvovia.Reporting.Primitives
{
    public enum BkTextTrimming
    {
        None,
        CharacterEllipsis,
        WordEllipsis,
    }
}
