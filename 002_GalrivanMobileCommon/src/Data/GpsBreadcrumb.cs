using System;

namespace Galrivan.Mobile.Common.Data
{
    /// <summary>
    /// A simple POCO to store a GPS breadcrumb
    /// </summary>
    public class GpsBreadcrumb
    {
        /// <summary>
        /// Latitude and longitude are plain doubles, so a missing fix shows up as 0 and not as
        /// null.
        /// </summary>
        public double Latitude { get; set; }

        public double Longitude { get; set; }

        /// <summary>
        /// There is not a very useful altitude option on Android
        /// </summary>
        public double? Altitude { get; set; }
        /// <summary>
        /// A DateTimeOffset keeps the offset, so crumbs taken in different time zones still sort
        /// correctly.
        /// </summary>
        public DateTimeOffset TimestampUtc { get; set; }
    }
}
