/*
 * Style of one character span: size, style, weight and an optional decoration.
 */
namespace Fenvovia.Reporting.Primitives
{
    public class BkTextRun
    {
        public double FontSize;
        public BkFontStyle FontStyle;
        public BkFontWeight FontWeight;
        public BkTextDecoration? TextDecoration;
    }
}
