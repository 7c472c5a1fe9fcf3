/*
 * Text decoration choices: none or underline.
 */
namespace Fenvovia.Reporting.Primitives
{
    public enum BkTextDecoration
    {
        None,
        Underline
    }
}
