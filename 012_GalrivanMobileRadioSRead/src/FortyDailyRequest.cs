using System;

namespace Galrivan.Mobile.Radio.SRead
{
    public class FortyDailyRequest : TwoWayCmdListRec
    {
        /// <summary>
        /// 0's for minutes, seconds and milliseconds
        /// </summary>
        public DateTime RequestedDateTimeUTC { get; internal set; }

        /// <summary>
        /// Create a new forty daily request for a two way command session
        /// </summary>
        /// <param name="endpointId">endpoint id</param>
        /// <param name="endpointType">endpoint type</param>
        /// <param name="seqNum">0 for a command that does not repeat, 1 or more for multiple commands, where they occur in sequential manner; e.g. 1,2,3, with no sequence number duplications or missing numbers</param>
        /// <param name="requestedDateTimeUTC">datetime for which the read</param>
        /// <param name="setTimeInEndpoint">True to use that Wall Clock time on Interrogator device to set Real-time clock in Endpoint, otherwise False</param>
        /// <param name="tag">Optionally any reference object; e.g. a Database ID, that is meaningful to the application</param>
        public FortyDailyRequest(uint endpointId, EndpointType endpointType, byte seqNum, DateTime requestedDateTimeUTC, bool setTimeInEndpoint, object tag = null)
            : base(endpointId, endpointType, seqNum, tag)
        {
            // Must be exactly on the hour. Only the hour survives below.
            if (requestedDateTimeUTC.Minute != 0 || requestedDateTimeUTC.Second != 0 || requestedDateTimeUTC.Millisecond != 0)
                throw new ArgumentException(String.Format("requested 40D time not at top of hour (ID: {0})", endpointId));

            DateTime n = DateTime.UtcNow;
            // The caller's date is ignored, and the time is placed on today's UTC date.
            RequestedDateTimeUTC = new DateTime(n.Year, n.Month, n.Day, requestedDateTimeUTC.Hour, 0, 0);

            // If that hour has not yet come today, the previous day's is used. For example, at
            // 03:15 a request for 22:00 becomes yesterday 22:00.
            if (RequestedDateTimeUTC > n)
                RequestedDateTimeUTC = RequestedDateTimeUTC.Subtract(new TimeSpan(1, 0, 0, 0));

            CmdType = TwoWayCommandType._40D;
            SetTimeInErt = setTimeInEndpoint;
        }
    }
}
