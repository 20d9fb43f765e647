/*
 * Decodes a channel interval response whose values are packed as three-byte big-endian numbers.
 * CalcReadingConsumptionTime works out the UTC date of the requested reading by aligning the
 * request time, the current time and the endpoint time on the relative time reference scale. It
 * uses NumOfIntervals, IntervalStartIndex, cmdXmitTime and EndpointTime32Raw from the base class.
 */
using System;
using Galrivan.Mobile.Radio.Diagnostics;

namespace Galrivan.Mobile.Radio.SRead
{
    public sealed class FortyDailyChannelIntervalsResponsePacket : ChannelIntervalsResponsePacketBase
    {
        ///<summary>
        /// UTC date and time of the requested interval read.
        /// </summary>
        public DateTime RequestedReadingDateTime { get; private set; }

        ///<summary>
        /// The interval read values described in mapping and scale factors.
        /// </summary>
        public uint[] Intervals { get; private set; }

        /// <summary>
        /// Constructor for class FortyDailyChannelIntervalsResponsePacket
        /// </summary>
        /// <param name="data"></param>
        internal FortyDailyChannelIntervalsResponsePacket(byte[] data):
        base(data)
        {
            Intervals = new uint[this.NumOfIntervals];
            int ptr = this.IntervalStartIndex;
            for (int i = 0; i < this.NumOfIntervals; i++)
            {
                // Four bytes are read starting one byte before ptr and the top byte is masked off,
                // leaving the three bytes at ptr, ptr+1 and ptr+2. For example, 01 02 03 gives
                // 0x010203.
                Intervals[i] =
                    T25ParsingMethods.UInt32FromBigEndianBytes(data, ptr - 1) & 0x00FFFFFFu;
                ptr += 3;
            }
        }

        internal void CalcReadingConsumptionTime(FortyDailyChannelIntervalRequest fortyDailyRequest)
        {
            uint req_rtr = fortyDailyRequest.RequestedDateTimeUTC.ToRelativeTimeReference32();
            uint now_rtr = DateTime.UtcNow.ToRelativeTimeReference32();
            // Seconds since UTC midnight, built from several separate UtcNow reads.
            int cmd_xmit_time = (OneHourTotalSeconds * DateTime.UtcNow.Hour) + (60 * DateTime.UtcNow.Minute) + DateTime.UtcNow.Second;
            
            // cmdXmitTime is doubled before being compared with the seconds since midnight.
            int timeDiff = cmd_xmit_time - (this.cmdXmitTime * 2);
            
            //Check if the difference in time is more then plus or minus 12 hours
            if (timeDiff < -43200)
            {
                timeDiff += OneDayTotalSeconds;
            }
            else if (timeDiff > 43200)
            {
                timeDiff -= OneDayTotalSeconds;
            }

            uint c_rtr = (uint)(now_rtr - timeDiff);

            //Advance a day while the request date time is more than 24 hours before the transceivers current time
            bool loop = true;
            while (loop)
            {
                // Adds whole days to the request until it lies within 24 hours of c_rtr; a request
                // already after c_rtr is left unchanged.
                if (((c_rtr - req_rtr) >= 86400u) && (req_rtr < c_rtr))
                {
                    req_rtr += 86400u;
                    continue;
                }
                loop = false;
            }

            // Shifts the request onto the endpoint's clock by the endpoint-minus-c_rtr offset; the
            // uint arithmetic wraps.
            uint req_endp_rtr = (this.EndpointTime32Raw - c_rtr) + req_rtr;

            DateTime req_dt = req_endp_rtr.FromRelativeTimeReference32ToDateTime();
            uint secs_into_hour = (uint)((req_dt.Minute * 60) + req_dt.Second);

            uint adjusted_endp_time;
            // Rounds to the nearest hour; exactly 30 minutes rounds down.
            if (secs_into_hour <= 1800u)
            { // add 0 
                adjusted_endp_time = req_endp_rtr - secs_into_hour;
            }
            else
            { // add 1 hour
                adjusted_endp_time = req_endp_rtr + 3600u - secs_into_hour;
            }

            // If the rounded hour is later than the endpoint's current time, the reported date is
            // moved back one day.
            if (adjusted_endp_time > this.EndpointTime32Raw)
                this.RequestedReadingDateTime = (req_rtr - 86400u).FromRelativeTimeReference32ToDateTime();
            else
                this.RequestedReadingDateTime = req_rtr.FromRelativeTimeReference32ToDateTime();
        }
    }
}
