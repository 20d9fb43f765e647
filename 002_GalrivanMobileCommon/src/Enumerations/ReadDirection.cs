/*
 * Meter read direction; NotUsed (0) is the default, then left-to-right and right-to-left.
 */
namespace Galrivan.Mobile.Common.Enumerations
{
    public enum ReadDirection
    {
        NotUsed,
        LeftToRight,
        RightToLeft
    };
}
