/*
 * Undefined is implicitly 9, after BottomLeft = 8; 0 matches no member.
 */
namespace Galrivan.Mobile.Common.Enumerations
{
    public enum ExifOrientation
    {
        TopLeft = 1,
        BottomRight = 3,
        TopRight = 6,
        BottomLeft = 8,
        Undefined
    }
}
