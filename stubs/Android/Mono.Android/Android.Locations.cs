// Stand-in for Mono.Android's Android.Locations: the phone's GPS. Its fix comes from the environment variable
// PHONE_GPS ("latitude,longitude[,altitude[,accuracy]]"); without it the GPS is switched off.
using System;
using System.Globalization;

namespace Android.Locations
{
    public class Location : Java.Lang.Object
    {
        public Location(string provider) { Provider = provider; }
        public string Provider { get; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Altitude { get; set; }
        public float Accuracy { get; set; }
        /// <summary>UTC time of the fix in ms since 1970.</summary>
        public long Time { get; set; }
    }

    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";

        static string Setting => Environment.GetEnvironmentVariable("PHONE_GPS");

        public bool IsProviderEnabled(string provider) => provider == GpsProvider && !string.IsNullOrWhiteSpace(Setting);

        public Location GetLastKnownLocation(string provider)
        {
            if (!IsProviderEnabled(provider)) return null;
            var parts = Setting.Split(',');
            double Part(int i, double fallback) => parts.Length > i ? double.Parse(parts[i], CultureInfo.InvariantCulture) : fallback;
            return new Location(provider)
            {
                Latitude = Part(0, 0),
                Longitude = Part(1, 0),
                Altitude = Part(2, 0),
                Accuracy = (float)Part(3, 5),
                Time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
            };
        }
    }
}
