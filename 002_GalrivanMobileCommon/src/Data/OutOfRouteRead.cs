/*
 * Holds one read as plain auto-properties with no base class or change notification: an endpoint
 * id, the read as text and as raw packet bytes, read time, two tamper counters, meter category,
 * type bytes, user name and device id.
 */
using Galrivan.Mobile.Common.Enumerations;
using System;

namespace Galrivan.Mobile.Common.Data
{
    public class OutOfRouteRead
    {
        public UInt32 EndpointId { get; set; }
        public string RawRead { get; set; }
        public byte[] RawPacketData { get; set; }
        public DateTime ReadDateTime { get; set; }
        public byte TamperCount1 { get; set; }
        public byte TamperCount2 { get; set; }
        public MeterCategoryType MeterCategory { get; set; }
        public byte PacketType { get; set; }
        public byte EndpointType { get; set; }
        public string UserName { get; set; }
        /// <summary>
        /// Null here, and in EndpointDateTime, Latitude and Longitude, means no value was set.
        /// </summary>
        public Byte? ExtendedEndpointTypeReceived { get; set; }
        public DateTime? EndpointDateTime { get; set; }

        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
        public string DeviceID { get; set; }
    }
}
