/*
 * Builds the app's geolocation Position from an RMC NMEA sentence. Latitude and longitude go from
 * degree-minute form to decimal degrees, then take a sign from their hemisphere, and speed,
 * heading and fix time are copied across.
 */
using Galrivan.Mobile.Radio.SRead.NMEASentences;
using Galrivan.Mobile.Field.Common.CoreApplication.Services.Geolocation;
using System;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Extensions
{
    public static class RMCExtensions
    {
        public static Position ToGalrivanPosition(this RMC source)
        {
            var targetResult = new Position();
            targetResult.Latitude = source.LatitudeDegrees.ToDecimalDegrees();
            // The magnitude is unsigned, so the hemisphere sets the sign: 4807.038 with South
            // becomes about -48.1173.
            if (source.LatitudeDirection == Direction.South)
            {
                targetResult.Latitude = targetResult.Latitude * -1;
            }

            targetResult.Longitude = source.LongitudeDegrees.ToDecimalDegrees();
            // West longitudes become negative, and East stays positive.
            if (source.LongitudeDirection == Direction.West)
            {
                targetResult.Longitude = targetResult.Longitude * -1;
            }

            targetResult.Speed = source.SpeedInMph;
            targetResult.Heading = source.HeadingInDegrees;
            // FixDateTimeUTC is nullable, and .Value throws InvalidOperationException when it
            // holds no value.
            targetResult.Timestamp = new DateTimeOffset(source.FixDateTimeUTC.Value);

            //RMC does not provide alitude and accuracy information.
            targetResult.Altitude = null;
            targetResult.Accuracy = null;

            return targetResult;
        }
    }
}
