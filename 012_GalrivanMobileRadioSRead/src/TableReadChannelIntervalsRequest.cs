using System;

namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>
    /// RequestParameter object for data request 24H Channel Interval
    /// </summary>
    public class TableReadChannelIntervalsRequest : TwoWayCmdListRec
    {
        /// <summary>
        /// The number of intervals requested.
        /// </summary>
        internal uint NumberOfIntervals;

        /// <summary>
        /// The channel and intervals to read.
        /// </summary>
        public byte ChannelAndInterval { get; internal set; }

        /// <summary>
        /// Gets 24 Hourly Channel Interval for a two way endpoint
        /// </summary>
        /// <param name="endpointId">the endpoint Id</param>
        /// <param name="endpointType">the endpoint type</param>
        /// <param name="seqNum">the sequence number</param>
        /// <param name="setTimeInEndpoint">set the time in the endpoint or not</param>
        /// <param name="intervalType">The type of intervals to read. Valid values are 0 for hourly and 2 for 15 minute readings.</param>
        /// <param name="channel">The channel to read. Must be 1 or 2. </param>
        /// <param name="tag">the user-defined tag</param>
        public TableReadChannelIntervalsRequest(uint endpointId, EndpointType endpointType, byte seqNum, bool setTimeInEndpoint, byte channel, byte intervalType, object tag = null)
            : base(endpointId, endpointType, seqNum, tag)
        {
            // Interval types other than 0 and 2 fall through to the default and throw.
            switch (intervalType)
            {
                case 0:
                case 2:
                    if ((channel != 1) && (channel != 2))
                    {
                        throw new ArgumentException(string.Format("requested 24H Channel Interval can only use channel 1 or 2 (ID: {0})", endpointId));
                    }
                    // The interval type goes in the high nibble and the channel in the low nibble.
                    // For example, type 2 with channel 1 gives 0x21.
                    ChannelAndInterval = (byte)(intervalType << 4);
                    ChannelAndInterval += channel;
                    if (intervalType == 0)
                    {
                        // The count is 24 per day times 40 days, which is 960.
                        NumberOfIntervals = 960; //24h * 40 days
                    }
                    else if (intervalType == 2)
                    {
                        // The count is 96 per day times 40 days, which is 3840.
                        NumberOfIntervals = 3840; // 15 minute
                    }
                    else
                    {
                        // This branch cannot be reached, because the outer case admits only 0 and
                        // 2.
                        throw new ArgumentException(string.Format("requested Table Read ReadChanIntervals interval can only be 0:Hourly or 2:15 minutes(ID: {0})", endpointId));
                    }
                    CmdType = TwoWayCommandType.CHAN_TBLRD;
                    SetTimeInErt = setTimeInEndpoint;
                    break;
                default:
                    throw new ArgumentException(string.Format("requested 24H Channel Interval can only handle hourly or quarter hourly interval requests (ID: {0})", endpointId));
            }

        }
    }
}
