/*
 * Parses a 24-hourly channel-intervals response into NumOfIntervals big-endian 16-bit values
 * starting at IntervalStartIndex. CalcReadingConsumptionTime runs later with the original request.
 * It moves the requested time onto the endpoint's clock, rounds it to the nearest quarter-hour or
 * hourly boundary, and uses that only to decide whether the requested slot lies after the
 * endpoint's current time. If it does, RequestedReadingDateTime is set one interval earlier than
 * requested; otherwise it is the requested time itself.
 */
namespace Galrivan.Mobile.Radio.SRead
{
    using System;

    /// <summary>
    /// LinkZone 24-Hourly AMR interval data response
    /// Twelve 16-Bit Intervals and one partial interval, used for AMR profiling
    /// </summary>
    [CLSCompliant(false)]
    public sealed class TwentyFourHourlyChannelIntervalsResponsePacket
        :
        ChannelIntervalsResponsePacketBase
    {
        /// <summary>
        /// Gets the requested reading date and time.
        /// </summary>
        /// <value>The requested reading date time.</value>
        public DateTime RequestedReadingDateTime { get; private set; }
        /// <summary>
        /// Gets the intervals array.
        /// </summary>
        /// <value>The intervals array.</value>
        public UInt16[] Intervals { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="TwentyFourHourlyChannelIntervalsResponsePacket"/> class.
        /// </summary>
        /// <param name="data">The data.</param>
        internal TwentyFourHourlyChannelIntervalsResponsePacket(Byte[] data)
            : base(data)
        {
            // Unlike the table-read variant, every interval word here is a full interval, with no
            // partial interval first.
            Intervals = new ushort[NumOfIntervals];

            //Channel is not added to packet response

            int i = IntervalStartIndex;
            for (int x = 0; x < this.NumOfIntervals; x++)
            {
                this.Intervals[x] = T25ParsingMethods.UInt16FromBigEndianBytes(data, i); 
                i = i + 2;
            }
        }

        /// <summary>
        /// Calculates the consumption time of reading
        /// </summary>
        /// <param name="twentyFourHourlyRequest"></param>
        internal void CalcReadingConsumptionTime(TwentyFourHourlyChannelIntervalRequest twentyFourHourlyRequest)
        {
            uint ReadingDateTimeRR32 = (uint)(twentyFourHourlyRequest.RequestedDateTimeUTC.ToRelativeTimeReference32());
            uint NowRR32 = (uint)(DateTime.UtcNow.ToRelativeTimeReference32());

            // timeDelta is the number of seconds since UTC midnight, less twice cmdXmitTime.
            int timeDelta = ((DateTime.UtcNow.Hour * OneHourTotalSeconds) + (DateTime.UtcNow.Minute * 60) + DateTime.UtcNow.Second);
            int timeCpsOverOneCommand = (cmdXmitTime * 2);
            int timeDiff = (timeDelta - timeCpsOverOneCommand);
            // The difference is folded into a range of about ±12 hours by adding or removing one
            // OneDayTotalSeconds, so a value near midnight is treated as a small offset rather
            // than almost a day.
            if (timeDiff < -12 /*hours*/ * 60 * 60)
                timeDiff += OneDayTotalSeconds;
            else if (timeDiff > 12 /*hours*/ * 60 * 60)
                timeDiff -= OneDayTotalSeconds;

           
            // currentTime32 is the current relative time moved back by that difference.
            // intervalRR32 is then the requested time moved by the gap between EndpointTime32Raw
            // and currentTime32.
            uint currentTime32 = (uint)(NowRR32 - (uint)timeDiff);
            uint intervalRR32 = (uint)(this.EndpointTime32Raw - (uint)currentTime32 + (uint)ReadingDateTimeRR32);

            DateTime intervalPartialRead = ReadingDateTimeRR32.FromRelativeTimeReference32ToDateTime();

            // Minutes and seconds of the requested time give its position within the hour, which
            // is used for the rounding below.
            uint ReadingTotalSeconds = (uint)(intervalPartialRead.Minute * 60 + intervalPartialRead.Second);
            uint intervalTotalSeconds;

			if (this.DataType == IntervalDataType.SixteenBitFifteenMinute)
			{
				if (ReadingTotalSeconds < OneQuarterHourTotalSeconds)
				{
					// Offsets up to 450 seconds round back to the earlier boundary, and larger
					// ones round forward by OneQuarterHourTotalSeconds minus the offset. The later
					// branches first remove one, two or three quarters.
					if (ReadingTotalSeconds <= 450)
					{
						intervalTotalSeconds = (uint)(intervalRR32 - ReadingTotalSeconds);
					}
					else
					{
						intervalTotalSeconds = (uint)(intervalRR32 + OneQuarterHourTotalSeconds - ReadingTotalSeconds);
					}
				}
				else if (ReadingTotalSeconds < OneQuarterHourTotalSeconds * 2)
				{
					uint mod = (uint)(ReadingTotalSeconds - OneQuarterHourTotalSeconds);
					if (mod <= 450)
					{
						intervalTotalSeconds = (uint)(intervalRR32 - mod);
					}
					else
					{
						intervalTotalSeconds = (uint)(intervalRR32 + OneQuarterHourTotalSeconds - mod);
					}
				}
				else if (ReadingTotalSeconds < OneQuarterHourTotalSeconds * 3)
				{
					uint mod = (uint)(ReadingTotalSeconds - OneQuarterHourTotalSeconds * 2);
					if (mod <= 450)
					{
						intervalTotalSeconds = (uint)(intervalRR32 - mod);
					}
					else
					{
						intervalTotalSeconds = (uint)(intervalRR32 + OneQuarterHourTotalSeconds - mod);
					}
				}
				else
				{
					uint mod = (uint)(ReadingTotalSeconds - OneQuarterHourTotalSeconds * 3);
					if (mod <= 450)
					{
						intervalTotalSeconds = (uint)(intervalRR32 - mod);
					}
					else
					{
						intervalTotalSeconds = (uint)(intervalRR32 + OneQuarterHourTotalSeconds - mod);
					}
				}
			}
			else
			{
				// Hourly data rounds the same way, with 1800 seconds as the cut-over and
				// OneHourTotalSeconds as the step.
				if (ReadingTotalSeconds <= 1800)
				{
					intervalTotalSeconds = (uint)(intervalRR32 - (ReadingTotalSeconds));
				}
				else
				{
					intervalTotalSeconds = (uint)(intervalRR32 + OneHourTotalSeconds - (ReadingTotalSeconds));
				}
			}

            // A rounded slot later than the endpoint's current time cannot be read yet, so the
            // reported time steps back one interval from the requested time. intervalTotalSeconds
            // is used only for this comparison and is never reported itself.
            if (intervalTotalSeconds > this.EndpointTime32Raw) // You can not request readings from the future
            {
				if (this.DataType == IntervalDataType.SixteenBitFifteenMinute)
				{
					this.RequestedReadingDateTime = (ReadingDateTimeRR32 - OneQuarterHourTotalSeconds).FromRelativeTimeReference32ToDateTime();
				}
				else
				{
					this.RequestedReadingDateTime = (ReadingDateTimeRR32 - OneHourTotalSeconds).FromRelativeTimeReference32ToDateTime();
				}
            }
            else
            {
                this.RequestedReadingDateTime = ReadingDateTimeRR32.FromRelativeTimeReference32ToDateTime();
            }
        }
    }
}
