/*
 * Extension methods converting distances between feet and meters with fixed factors. The factors
 * are not exact inverses: 100 ft becomes 30.48 m, which converts back to about 100.0000032 ft.
 */
namespace Galrivan.Mobile.Field.Common.CoreApplication.Extensions
{
    public static class DistanceConversionExtension
    {
        private const double feetToMetersMultiplier = 0.3048;
        private const double metersToFeetMultiplier = 3.28084;

        public static double FeetToMeters(this double dist)
        {
            return dist * feetToMetersMultiplier;
        }

        public static double MetersToFeet(this double dist)
        {
            return dist * metersToFeetMultiplier;
        }
    }
}
