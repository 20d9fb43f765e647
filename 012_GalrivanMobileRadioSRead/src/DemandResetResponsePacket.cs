/*
 * Decodes a demand reset response: tracking id, pass/fail code and validity flag, then reset time,
 * maximum demand, maximum demand time, cumulative demand and continuous demand. All fields are
 * read in fixed order from one running index. Non-secure payloads have one extra leading byte that
 * is skipped before the tracking id.
 */
using System;

namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>
    /// Represents a demand reset response packet from an endpoint.
    /// </summary>
    public sealed class DemandResetResponsePacket : ResponsePacketBase
    {
        ///<summary>
        /// Whether the response was a successful demand reset.
        /// </summary>
        public PassFailErrorCode PassFailCode { get; private set; }

        ///<summary>
        /// Tracking ID of the demand reset.
        /// </summary>
        public uint TrackingID { get; private set; }

        ///<summary>
        /// Whether the demand reset data is valid.
        /// </summary>
        public bool DataAreValid { get; private set; }

        ///<summary>
        /// UTC date and time the endpoint requested the demand reset.
        /// </summary> 
        public DateTime DemandResetDateTime { get; private set; }

        ///<summary>
        /// The max demand in watts.
        /// </summary>
        public uint MaxWatts { get; private set; }

        ///<summary>
        /// UTC date and time of the max demand.
        /// </summary>
        public DateTime MaxWattsDateTime { get; private set; }

        ///<summary>
        /// Cumulative demand in watts.
        /// </summary>
        public uint CumulativeWatts { get; private set; }

        ///<summary>
        /// Continuous cumulative demand in watts.
        /// </summary>
        public uint ContinuousWatts { get; private set; }

        ///<summary>
        /// Initializes a new instance of the DemandResetResponsePacket class.
        /// </summary>
        /// <param name="data">The array of received response packet data.</param>
        internal DemandResetResponsePacket(byte[] data)
            : base(data)
        {
            int index;
            // Secure packets start the tracking id at the payload start; non-secure packets start
            // it one byte later.
            if (this.IsSecureFormat)
            {
                index = this.PayloadStartIndex;
            }
            else
            {
                index = this.PayloadStartIndex + 1;
            }
            this.TrackingID = T25ParsingMethods.UInt32FromBigEndianBytes(data, index);
            // The index advances by 5: four bytes of tracking id plus one byte that is not read.
            index += 5;

            this.PassFailCode = (PassFailErrorCode)data[index++];

            // A zero byte means the data are invalid; any nonzero byte means they are valid.
            if (data[index++] == 0)
            {
                this.DataAreValid = false;
            }
            else
            {
                this.DataAreValid = true;
            }

            // Counting from just after the validity byte: reset time at +0, max watts at +4, max
            // watts time at +8, cumulative at +12 and continuous at +16. The data must therefore
            // extend 20 bytes past that point. Both times are 32-bit big-endian endpoint times
            // converted to UTC.
            uint msgEndpointTime32 = T25ParsingMethods.UInt32FromBigEndianBytes(data, index);
            this.DemandResetDateTime = T25ParsingMethods.UtcTimeFromEndpointTime32(msgEndpointTime32);
            index += 4;

            this.MaxWatts = T25ParsingMethods.UInt32FromBigEndianBytes(data, index);
            index += 4;

            msgEndpointTime32 = T25ParsingMethods.UInt32FromBigEndianBytes(data, index);
            this.MaxWattsDateTime = T25ParsingMethods.UtcTimeFromEndpointTime32(msgEndpointTime32);
            index += 4;

            this.CumulativeWatts = T25ParsingMethods.UInt32FromBigEndianBytes(data, index);
            index += 4;

            this.ContinuousWatts = T25ParsingMethods.UInt32FromBigEndianBytes(data, index);
        }
    }
}
