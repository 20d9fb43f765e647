/*
 * Decodes an EMIMO response: requested reading, closest good reading, its hour offset and a tamper
 * word, at offsets that differ between secure and non-secure layouts. The constructor only
 * extracts these raw fields. CalcEmimoConsumptionTimes must be called afterwards with the
 * originating EmimoRequest to fill RequestedReadingDateTime and ClosestGoodReadingDateTime, which
 * keep their default values until then. That method uses the endpoint time and command transmit
 * time held by the base class.
 */
using System;
using Galrivan.Mobile.Radio.Diagnostics;

namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>
    /// This class defines an EMIMO response from an endpoint. 
    /// </summary>
    public sealed class EmimoResponsePacket : ResponsePacketBase
    {
        /// <summary>
        /// Both sentinel values are at or above DigitErrorReading, which is the test the
        /// constructor uses to keep them in hex.
        /// </summary>
        public const uint InvalidReading = 0xFFFFFFFF;
        public const uint DigitErrorReading = 0xFFFFFFFE;

        /// <summary>
        /// The endpoint type byte is tested as its top three bits and its low five bits separately.
        /// </summary>
        private const byte EndpointTypeHighBitsMask = 0xE0;
        private const byte EndpointTypeLowBitsMask = 0x1F;
        private const byte PresentationStartingEPType = 0xA0;
        private const byte GcrEndpointType = 27;

        /// <summary>
        /// This field configures the Closest Good Reading in watts.
        /// </summary>
        public uint ClosestGoodReading { get; private set; }

        /// <summary>
        /// This field configures the Closest Good Reading date and time.
        /// </summary>
        public DateTime ClosestGoodReadingDateTime { get; private set; }

        /// <summary>
        /// This field configures the Requested Reading in watts.
        /// </summary>
        public string RequestedReading { get; private set; }
        
        /// <summary>
        /// This field configures the Requested Reading date and time.
        /// </summary>
        public DateTime RequestedReadingDateTime { get; private set; }

        /// <summary>
        /// This field configures the demand reset tamper flag.
        /// </summary>
        public ushort TamperWord { get; private set; }

        public ushort HourOffsetOfClosestGoodReading { get; private set; }

        //The index of the Closest Good Reading
        private int ClosestGoodReadIndex => this.PayloadStartIndex + (this.IsSecureFormat ? 8 : 6);
        /// <summary>
        /// Offsets from the payload start. Non-secure layout: requested reading at 0, endpoint time
        /// at 4, closest good reading at 6, hour offset at 10, tamper at 12. Secure layout: tamper
        /// at 0, hour offset at 2, requested reading at 4, closest good reading at 8.
        /// </summary>
        private int ClosestGoodReadHourOffsetIndex => this.PayloadStartIndex + (this.IsSecureFormat ? 2 : 10);
        private int RequestedReadIndex => this.PayloadStartIndex + (this.IsSecureFormat ? 4 : 0);
        private int TamperIndex => this.PayloadStartIndex + (this.IsSecureFormat ? 0 : 12);
        private int EnpointTimeIndex => this.PayloadStartIndex + (this.IsSecureFormat ? -6 : 4); //The index of the endpoint time

        /// <summary>
        /// Constructor for class EmimoResponsePacket
        /// </summary>
        /// <param name="data"></param>
        internal EmimoResponsePacket(byte[] data)
            : base(data)
        {
            // The 16-bit endpoint time is read only for the non-secure layout; secure packets use
            // EndpointTime32Raw instead.
            if (!this.IsSecureFormat)
                EndpointTime16Raw = T25ParsingMethods.UInt16FromBigEndianBytes(data, this.EnpointTimeIndex);

            // Types whose top three bits are below 0xA0 and whose low five bits are not 27 always
            // get a hex reading. For example, 0x45 has top bits 0x40 and low bits 5, so it is
            // shown as hex. Type 0x1B has low bits 27, so it takes the other branch.
            if ((this.EndpointType & EndpointTypeHighBitsMask) < PresentationStartingEPType
                && ((this.EndpointType & EndpointTypeLowBitsMask) != GcrEndpointType))
            {
                this.RequestedReading = String.Format("{0:X}", T25ParsingMethods.UInt32FromBigEndianBytes(data, this.RequestedReadIndex));
            }
            else 
            {
                // In this branch, the two sentinel values are shown as hex ("FFFFFFFF",
                // "FFFFFFFE") and every other value as decimal; for example, 1234 becomes "1234".
                if (T25ParsingMethods.UInt32FromBigEndianBytes(data, this.RequestedReadIndex) >= DigitErrorReading)
                    this.RequestedReading = String.Format("{0:X}", T25ParsingMethods.UInt32FromBigEndianBytes(data, this.RequestedReadIndex)); //if hex value
                else this.RequestedReading = T25ParsingMethods.UInt32FromBigEndianBytes(data, this.RequestedReadIndex).ToString(); //else decimal value
            }
            
            this.ClosestGoodReading = T25ParsingMethods.UInt32FromBigEndianBytes(data, this.ClosestGoodReadIndex);
            this.HourOffsetOfClosestGoodReading = T25ParsingMethods.UInt16FromBigEndianBytes(data, this.ClosestGoodReadHourOffsetIndex);
            this.TamperWord = T25ParsingMethods.UInt16FromBigEndianBytes(data, this.TamperIndex);          
        }

        internal void CalcEmimoConsumptionTimes(EmimoRequest emimo_rqst)
        {
            // One UtcNow reading anchors every result; if a time conversion throws, the value
            // falls back to this instant after logging.
            DateTime now = DateTime.UtcNow;
            DateTime endpoint_time = now;
            DateTime cmd_xmit_time_dates = now;

            try
            {

                if (this.IsSecureFormat)
                    endpoint_time = T25ParsingMethods.UtcTimeFromEndpointTime32(this.EndpointTime32Raw);
                else
                    endpoint_time = T25ParsingMethods.UtcTimeFromEndpointTime16(this.EndpointTime16Raw);
                
            }
            catch
            {
                Log.Error(nameof(EmimoResponsePacket), "Invalid endpoint time in EMIMO response");
            }

            try
            {
                cmd_xmit_time_dates = T25ParsingMethods.UtcTimeFromEndpointTime16(this.cmdXmitTime);
            }
            catch
            {
                Log.Error(nameof(EmimoResponsePacket), "Invalid cmd transmit time in EMIMO response");
            }

            ushort hr_dates;
            // With no requested time, the hour count defaults to 1.
            if (emimo_rqst.RequestedDateTimeUTC == null)
            {
                hr_dates = 1;
            }
            else
            {
                hr_dates = TwoWayCmdListCompiler.ConvertRqstTimeToOffset(emimo_rqst.RequestedDateTimeUTC ?? DateTime.UtcNow, cmd_xmit_time_dates);
                // A result of 65535 is logged as a future request and replaced by 1.
                if (hr_dates == 65535)
                {
                    hr_dates = 1;
                    Log.Error(nameof(EmimoResponsePacket), $"Requested time is in future (ID: {this.EndpointID})");
                }
            }

            //get offset hours correctly
            ushort hr_cnt = hr_dates;

            // The endpoint's seconds past the hour, from 0 to 3599.
            int endp_time_sec = (endpoint_time.Minute * 60) + endpoint_time.Second;

            // When SetTimeInErt is set, the minutes and seconds of the endpoint time and the
            // transmit time are compared. A gap of 30 minutes or more shifts the hour count by
            // one: a later endpoint time lowers it (never below 0), and a later transmit time
            // raises it. For example, an endpoint at :50:00 (3000 s) and a transmit at :10:00 (600
            // s) differ by 2400, so the count drops by one.
            if (emimo_rqst.SetTimeInErt)
            {
                int cmx_xmit_time = cmd_xmit_time_dates.Minute * 60 + cmd_xmit_time_dates.Second;
                if (endp_time_sec > cmx_xmit_time)
                {
                    if (endp_time_sec - cmx_xmit_time >= 1800 && hr_cnt > 0)
                    {
                        hr_cnt--;
                    }
                }
                else
                {
                    if ((cmx_xmit_time - endp_time_sec) >= 1800)
                    {
                        hr_cnt++;
                    }
                }
            }

            // For example, hr_cnt 3 and endp_time_sec 600 give 600 + 7200 = 7800 seconds back from
            // now. An hr_cnt of 0 makes the offset negative, which moves the time forward.
            var data_time_sec = endp_time_sec + (hr_cnt - 1) * 3600;

            //Calc requested time dates
            DateTime now2 = now.AddSeconds(data_time_sec * (-1));
            // Rounds to the nearest hour: minute 30 or later rounds up, then the minutes and
            // seconds are cut off.
            if (now2.Minute >= 30)
            {
                now2 = now2.AddHours(1);
            }

            DateTime req_dates = new DateTime(now2.Year, now2.Month, now2.Day, now2.Hour, 0, 0);

            this.RequestedReadingDateTime = req_dates;

            //Calc closest dates
            if (this.HourOffsetOfClosestGoodReading == 65535)
            {
                this.ClosestGoodReading = EmimoResponsePacket.InvalidReading;
                this.ClosestGoodReadingDateTime = new DateTime(now.Year, now.Month, now.Day, now.Hour, 0, 0);
            }
            else
            {
                // Otherwise the closest time is the requested time shifted by hr_cnt minus the
                // offset; for example, hr_cnt 3 and offset 5 give 2 hours earlier.
                int diff_minus_offset = hr_cnt - this.HourOffsetOfClosestGoodReading;
                this.ClosestGoodReadingDateTime = this.RequestedReadingDateTime.AddHours(diff_minus_offset);
            }

        }
    }
}
