/*
 * NorthUp (0) is the default; HeadingUp is 1.
 */
namespace Galrivan.Mobile.Common.Enumerations
{
    public enum MapOrientation
    {
        NorthUp = 0,
        HeadingUp = 1
    }
}
