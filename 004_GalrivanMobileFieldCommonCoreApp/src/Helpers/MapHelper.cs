/*
 * Computes great-circle distances between map pins in statute miles, using the spherical law of
 * cosines. GetGreatestDistanceBetweenCenterPinAndOtherPinsInMiles calls GetDistanceInMiles from
 * one center pin to each other pin and keeps the largest result. LatLon is a plain value pair that
 * carries coordinates in degrees.
 */
using System;
using Xamarin.Forms.Maps;
using System.Collections.Generic;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    public struct LatLon
    {
        public double Latitude;
        public double Longitude;

        public LatLon(double latitude, double longtitude)
        {
            this.Latitude = latitude;
            this.Longitude = longtitude;
        }
    }

    public static class MapHelper
    {
        /// <summary>
        /// Returns 0.0 when otherPins is empty or every pin sits on the center. Only the distance
        /// is returned, not which pin produced it.
        /// </summary>
        public static double GetGreatestDistanceBetweenCenterPinAndOtherPinsInMiles(Pin centerPin, IEnumerable<Pin> otherPins)
        {
            double greatestLengthInMiles = 0.0;
            var centerLatLon = new LatLon(centerPin.Position.Latitude, centerPin.Position.Longitude);

            foreach(var pin in otherPins)
            {
                var otherPinLatLon = new LatLon(pin.Position.Latitude, pin.Position.Longitude);
                var distanceInMiles = GetDistanceInMiles(centerLatLon, otherPinLatLon);
                if(distanceInMiles > greatestLengthInMiles)
                {
                    greatestLengthInMiles = distanceInMiles;
                }
            }

            return greatestLengthInMiles;
        }

        public static double GetDistanceInMiles(LatLon point1, LatLon point2)
        {
            double theta = point1.Longitude - point2.Longitude;
            // The cosine sum is clamped to [-1, 1] because rounding can push it just outside that
            // range for identical or antipodal points, where Acos would return NaN.
            var distanceInMiles = Math.Acos(Math.Max(-1.0, Math.Min(1.0,
                Math.Sin(DegreesToRadians(point1.Latitude)) * 
                Math.Sin(DegreesToRadians(point2.Latitude)) + 
                Math.Cos(DegreesToRadians(point1.Latitude)) * 
                Math.Cos(DegreesToRadians(point2.Latitude)) * Math.Cos(DegreesToRadians(theta)))));
            
            distanceInMiles = RadiansToDegrees(distanceInMiles);
            // The central angle in degrees becomes nautical miles at 60 per degree, then statute
            // miles. For example, 1 degree gives 60 * 1.1515 = 69.09 miles.
            distanceInMiles = distanceInMiles * 60.0 * 1.1515;  //Miles

            return distanceInMiles;
        }

        private static double DegreesToRadians(double deg) 
        {
            return (deg * Math.PI / 180.0);
        }

        private static double RadiansToDegrees(double rad) 
        {
            return ( rad / Math.PI * 180.0);
        }

    }
}
