/*
 * Font style choices: upright or italic.
 */
namespace Fenvovia.Reporting.Primitives
{
    public enum BkFontStyle
    {
        Normal, Italic
    }
}
