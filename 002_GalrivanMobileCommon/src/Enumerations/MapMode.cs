/*
 * Meter is 0 and the default; Route is implicitly 1.
 */
namespace Galrivan.Mobile.Common.Enumerations
{
    public enum MapMode
    {
        Meter = 0,
        Route
    }
}
