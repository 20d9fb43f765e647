using System;

namespace Galrivan.Mobile.Radio.SRead
{
    public class FortyDailyChannelIntervalRequest : TwoWayCmdListRec
    {
        /// <summary>
        /// 0's for minutes, seconds and milliseconds
        /// </summary>
        public DateTime RequestedDateTimeUTC { get; internal set; }

        /// <summary>
        /// Create a new forty day channel interval request for a two way command session
        /// </summary>
        /// <param name="endpointId">endpoint id</param>
        /// <param name="endpointType">endpoint type</param>
        /// <param name="seqNum">0 for a command that does not repeat, 1 or more for multiple commands, where they occur in sequential manner; e.g. 1,2,3, with no sequence number duplications or missing numbers</param>
        /// <param name="requestedDateTimeUTC">datetime for which the read</param>
        /// <param name="setTimeInEndpoint">True to use that Wall Clock time on Interrogator device to set Real-time clock in Endpoint, otherwise False</param>
        /// <param name="tag">Optionally any reference object; e.g. a Database ID, that is meaningful to the application</param>
        public FortyDailyChannelIntervalRequest(uint endpointId, EndpointType endpointType, byte seqNum, DateTime requestedDateTimeUTC, bool setTimeInEndpoint, byte channel, object tag = null)
            :base(endpointId, endpointType, seqNum, tag)
        {
            // Only channels 1 and 2 exist. Anything else is rejected before the command type is
            // chosen.
            if (channel != 1 && channel != 2)
                throw new ArgumentException(String.Format("requested 40D Channel Interval can only use channel 1 or 2 (ID: {0})", endpointId));

            // Only the hour is kept, so minutes, seconds and milliseconds must be zero.
            if (requestedDateTimeUTC.Minute != 0 || requestedDateTimeUTC.Second != 0 || requestedDateTimeUTC.Millisecond != 0)
                throw new ArgumentException(String.Format("requested 40D interval time not at top of hour (ID: {0})", endpointId));

            DateTime n = DateTime.UtcNow;
            // The caller's date is discarded and replaced by today's UTC date at the requested
            // hour. The result has Kind Unspecified.
            RequestedDateTimeUTC = new DateTime(n.Year, n.Month, n.Day, requestedDateTimeUTC.Hour, 0, 0);

            // A future hour means yesterday's. For example, at 10:30 a request for 14:00 becomes
            // 14:00 the previous day.
            if (RequestedDateTimeUTC > n)
                RequestedDateTimeUTC = RequestedDateTimeUTC.Subtract(new TimeSpan(1, 0, 0, 0));

            if(channel == 1)
                CmdType = TwoWayCommandType._40D_CHAN1;
            else if (channel == 2)
                CmdType = TwoWayCommandType._40D_CHAN2;


            SetTimeInErt = setTimeInEndpoint;
        }
    }
}
