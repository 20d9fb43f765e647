using System;

namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>
    /// RequestParameter object for data request 24H
    /// </summary>
    public class TwentyFourHourlyRequest : TwoWayCmdListRec
    {
        /// <summary>
        /// Gets the requested utc date time of the hourly reading
        /// </summary>
        public DateTime RequestedDateTimeUTC { get; internal set; }

        /// <summary>
        /// Gets 24 Hourly for a two way endpoint
        /// </summary>
        /// <param name="endpointId">the endpoint Id</param>
        /// <param name="endpointType">the endpoint type</param>
        /// <param name="seqNum">the sequence number</param>
        /// <param name="requestedDateTimeUTC">the requested UTC date/time</param>
        /// <param name="setTimeInEndpoint">set the time in the endpoint or not</param>
        /// <param name="tag">the user-defined tag</param>
        public TwentyFourHourlyRequest(uint endpointId, EndpointType endpointType, byte seqNum, DateTime requestedDateTimeUTC, bool setTimeInEndpoint, object tag= null)
            : base(endpointId, endpointType, seqNum, tag)
        {
            RequestedDateTimeUTC = requestedDateTimeUTC;
            // The time must be exactly on the hour, for example 10:00:00.000. A value like
            // 10:00:00.001 throws.
            if ((RequestedDateTimeUTC.Minute != 0)
                || (RequestedDateTimeUTC.Second != 0)
                || (RequestedDateTimeUTC.Millisecond != 0))
            {
                throw new ArgumentException(string.Format("requested 24H time not at top of hour (ID: {0})", endpointId));
            }
            // Future times throw. A time equal to the current instant is accepted.
            if (DateTime.UtcNow.CompareTo(RequestedDateTimeUTC) < 0)
            {
                throw new ArgumentException(string.Format("requested 24H time cannot be in future (ID: {0})", endpointId));
            }
            CmdType = TwoWayCommandType._24H;
            SetTimeInErt = setTimeInEndpoint;
        }
    }
}
