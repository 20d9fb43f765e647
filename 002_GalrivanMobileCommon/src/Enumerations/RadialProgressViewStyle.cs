/*
 * Radial progress view size: tiny (0), small, or big.
 */
namespace Galrivan.Mobile.Common.Enumerations
{
    public enum RadialProgressViewStyle
    {
        Tiny,
        Small,
        Big
    };
}
