/*
 * Brush choices for drawing. The last four names share values with earlier members, so a switch
 * cannot list both a name and its alias.
 */
namespace Fenvovia.Reporting.Primitives
{
    /// <summary>Представляет способ рисования кисти.</summary>
    public enum BkBrush
    {
        None,
        White,
        Black,
        Gray,
        LightGray,
        UserColor1,
        UserColor2,
        UserColor3,
        PageNumber = Black, Name = UserColor1, DateAndVersion = UserColor2, Digit = UserColor3,
    };
}
