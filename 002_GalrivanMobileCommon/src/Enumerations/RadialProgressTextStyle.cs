/*
 * Radial progress label style: a plain number or a percentage.
 */
namespace Galrivan.Mobile.Common.Enumerations
{
    public enum RadialProgressTextStyle
    {
        Number,
        Percentage
    };
}
