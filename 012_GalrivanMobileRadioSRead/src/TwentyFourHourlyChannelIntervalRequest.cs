using System;

namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>
    /// RequestParameter object for data request 24H Channel Interval
    /// </summary>
    public class TwentyFourHourlyChannelIntervalRequest : TwoWayCmdListRec
    {
        /// <summary>
        /// Gets the requested utc date time of the interval reading
        /// </summary>
        public DateTime RequestedDateTimeUTC { get; internal set; }

        /// <summary>
        /// Gets 24 Hourly Channel Interval for a two way endpoint
        /// </summary>
        /// <param name="endpointId">the endpoint Id</param>
        /// <param name="endpointType">the endpoint type</param>
        /// <param name="seqNum">the sequence number</param>
        /// <param name="requestedDateTimeUTC">the requested UTC date/time</param>
        /// <param name="setTimeInEndpoint">set the time in the endpoint or not</param>
        /// <param name="intervalType">The type of intervals to read. Valid values are 0 for hourly and 2 for 15 minute readings.</param>
        /// <param name="channel">The channel to read. Must be 1 or 2. </param>
        /// <param name="tag">the user-defined tag</param>
        public TwentyFourHourlyChannelIntervalRequest(uint endpointId, EndpointType endpointType, byte seqNum, DateTime requestedDateTimeUTC, bool setTimeInEndpoint, byte channel, byte intervalType, object tag = null)
            : base(endpointId, endpointType, seqNum, tag)
        {
            RequestedDateTimeUTC = requestedDateTimeUTC;
            // This rejects future times only. A time exactly equal to now passes.
            if (DateTime.UtcNow.CompareTo(RequestedDateTimeUTC) < 0)
            {
                throw new ArgumentException(string.Format("requested 24H Channel Interval time cannot be in future (ID: {0})", endpointId));
            }


            switch (intervalType)
            {
                case 0:
                case 2:
                    if ((channel != 1) && (channel != 2))
                    {
                        throw new ArgumentException(string.Format("requested 24H Channel Interval can only use channel 1 or 2 (ID: {0})", endpointId));
                    }
                    if (intervalType == 0)
                    {
                        // Hourly requests must fall on the hour.
                        if (RequestedDateTimeUTC.Minute != 0)
                        {
                            throw new ArgumentException(string.Format("requested 24H Channel Hourly Interval time must have minute set to 0 (ID: {0})", endpointId));
                        }
                    }
                    // The && operators bind tighter than ||, so nonzero seconds or milliseconds
                    // throw for both interval types. The quarter-hour minute check applies only to
                    // type 2.
                    if ((intervalType == 2) && (RequestedDateTimeUTC.Minute != 0) && (RequestedDateTimeUTC.Minute != 15) && (RequestedDateTimeUTC.Minute != 30) && (RequestedDateTimeUTC.Minute != 45) ||   //non zero (greater than threshold) and not a multiple of 15
                        (RequestedDateTimeUTC.Second != 0) || (RequestedDateTimeUTC.Millisecond != 0))
                    {
                        throw new ArgumentException(string.Format("requested 24H Channel 15 minute Interval time must be at set to a quarter of an hour (ID: {0})", endpointId));
                    }
                    // The outer check has already limited channel to 1 or 2, so exactly one branch
                    // sets CmdType.
                    if (channel == 1)
                    {
                        CmdType = ((intervalType == 0) ? TwoWayCommandType._24H_Chan_Int_Hourly_1 : TwoWayCommandType._24H_Chan_Int_15Min_1);
                    }
                    else if (channel == 2)
                    {
                        CmdType = ((intervalType == 0) ? TwoWayCommandType._24H_Chan_Int_Hourly_2 : TwoWayCommandType._24H_Chan_Int_15Min_2);
                    }
                    SetTimeInErt = setTimeInEndpoint;
                    break;
                default:
                    throw new ArgumentException(string.Format("requested 24H Channel Interval can only handle hourly or quarter hourly interval requests (ID: {0})", endpointId));
            }
        }
    }
}
