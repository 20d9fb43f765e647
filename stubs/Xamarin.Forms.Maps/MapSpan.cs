// Stand-in for Xamarin.Forms.Maps' MapSpan: the region a map shows, as a centre and its height and
// width in degrees.
using System;

namespace Xamarin.Forms.Maps
{
    public sealed class MapSpan
    {
        /// <summary>
        /// Mean radius of the earth in metres, for converting distances to degrees.
        /// </summary>
        private const double EarthRadiusMeters = 6371000.0;

        public MapSpan(Position center, double latitudeDegrees, double longitudeDegrees)
        {
            Center = center;
            LatitudeDegrees = Math.Min(Math.Max(latitudeDegrees, 0.0), 90.0);
            LongitudeDegrees = Math.Min(Math.Max(longitudeDegrees, 0.0), 180.0);
        }

        public Position Center { get; }

        public double LatitudeDegrees { get; }

        public double LongitudeDegrees { get; }

        /// <summary>
        /// The square region around center whose half side is radius.
        /// </summary>
        public static MapSpan FromCenterAndRadius(Position center, Distance radius)
        {
            var latitudeDegrees = radius.Meters / EarthRadiusMeters * 180.0 / Math.PI;
            var circleOfLatitude = EarthRadiusMeters * Math.Cos(center.Latitude * Math.PI / 180.0);
            var longitudeDegrees = radius.Meters / circleOfLatitude * 180.0 / Math.PI;
            return new MapSpan(center, 2 * latitudeDegrees, 2 * longitudeDegrees);
        }
    }
}
