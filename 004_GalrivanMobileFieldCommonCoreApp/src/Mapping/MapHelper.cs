using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Mapping
{
    class MapHelper
    {

        /// <summary>
        /// Calculates the center of a polygon given an array of locations
        /// </summary>
        /// <returns>The center.</returns>
        /// <param name="locations">Locations.</param>
        public static Location CalculateCenter(IList<Location> locations)
        {

            // Plain averaging of degrees; for locations on both sides of the 180th meridian it
            // gives a center on the far side of the globe.
            double latitude = 0, longitude = 0;

            foreach (Location loc in locations)
            {
                latitude += loc.Geoposition.Latitude;
                longitude += loc.Geoposition.Longitude;
            }

            // An empty list divides 0 by 0 and gives NaN coordinates rather than an exception.
            return new Location(latitude / locations.Count, longitude / locations.Count);

        }

        /// <summary>
        /// Gets the cluster radius scaled to the given zoom level
        /// </summary>
        /// <returns>The scaled cluster radius.</returns>
        public static double GetScaledClusterRadius(float zoomLevel)
        {
            // Matches the 256 pixel tile width times 2^zoom; at zoom 0, 25 / 256 is about 0.098 of
            // the map width.
            double factor = Math.Pow(2, zoomLevel + 8);
            return 25 / factor;
        }

        /// <summary>
        /// Determines if the two points are near given the specified threshold. 
        /// </summary>
        /// <returns><c>true</c>, if the points are near, <c>false</c> otherwise.</returns>
        /// <param name="point1">Point1.</param>
        /// <param name="point2">Point2.</param>
        /// <param name="threshold">Threshold.</param>
        public static bool ArePointsNear(Point point1, Point point2, double threshold)
        {

            double x = (point1.X - point2.X); //horizontal difference
            double y = (point1.Y - point2.Y); //vertical difference

            // Squared distances are compared, which avoids a square root; a point exactly at the
            // threshold counts as near.
            return (x * x + y * y) <= (threshold * threshold);
        }

        public static Point GetMapCoordinates(Position pos)
        {
            // Latitude is clamped to about ±85.05 degrees, where Web Mercator ends; at ±90 the log
            // would be infinite.
            double sinLatitude = Math.Sin(Math.Max(Math.Min(pos.Latitude, 85.05112878), -85.05112878) * Math.PI / 180);
            // Normalized to 0..1: longitude -180 gives X 0, latitude 0 gives Y 0.5, and Y grows
            // southward.
            return new Point { X = (pos.Longitude + 180) / 360, Y = 0.5 - Math.Log((1 + sinLatitude) / (1 - sinLatitude)) / (4 * Math.PI) };
        }
    }
}
