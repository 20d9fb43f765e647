namespace Galrivan.Mobile.Radio.SRead
{
    using System;

    /// <summary>
    /// Request for basic historical Channelized EMIMO (CEMIMO) information
    /// Executes two basic commands:
    ///     [0xF3][0x20] or
    ///     [0xF3][0x21]
    /// </summary>
    public class ChannelizedEmimoRequest : TwoWayCmdListRec
    {
        /// <summary>
        /// Gets hourly request time for CEMIMO DateTime(UTC).Null is for current reading.
        /// </summary>
        public DateTime? RequestedDateTimeUTC { get; internal set; }

        /// <summary>
        /// Gets the channel to read for the CEMIMO command. 
        /// </summary>
        public byte Channel { get; internal set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelizedEmimoRequest"/> class.
        /// </summary>
        /// <param name="endpointId">
        /// 7 ASCII digit endpoint ID for the target endpoint.
        /// </param>
        /// <param name="endpointType">
        /// Endpoint Type value for the target endpoint.
        /// </param>
        /// <param name="seqNum">
        /// Request Sequence Number can be any value from 0 to 255.
        /// </param>
        /// <param name="requestedDateTimeUTC">
        /// The requested date time UTC. Null is for current reading.
        /// </param>
        /// <param name="setTimeInEndpoint">
        /// Set to true to load the current time into the endpoint.
        /// </param>
        /// <param name="channel">
        /// The channel to read.
        /// </param>
        /// <param name="tag">
        /// Object to be available for the SRead client.
        /// </param>
        public ChannelizedEmimoRequest(
            UInt32 endpointId,
            EndpointType endpointType,
            byte seqNum,
            DateTime? requestedDateTimeUTC,
            bool setTimeInEndpoint,
            byte channel,
            object tag = null) : base(endpointId, endpointType, seqNum, tag)
        {
            this.RequestedDateTimeUTC = requestedDateTimeUTC;

            // Null means the current reading and skips both time checks.
            if (this.RequestedDateTimeUTC != null)
            {
                // Here the value is never null, so the fallback to UtcNow is never taken.
                var dateTime = RequestedDateTimeUTC ?? DateTime.UtcNow;
                // Only whole-hour times pass, e.g. 14:00:00.000 passes and 14:00:00.001 fails.
                // Ticks below a millisecond are not checked.
                if (dateTime.Minute != 0 || dateTime.Second != 0 || dateTime.Millisecond != 0)
                {
                    throw new ArgumentException(string.Format("requested ChannelizedEMIMO time not at top of hour (ID: {0})", (uint)endpointId));
                }

                // Compares by raw ticks, so the DateTimeKind of the argument is not taken into
                // account.
                if (DateTime.UtcNow.CompareTo(dateTime) < 0)
                {
                    throw new ArgumentException(string.Format("requested ChannelizedEMIMO time cannot be in future (ID: {0})", (uint)endpointId));
                }
            }

            // Only channels 1 and 2 are accepted; 0 is rejected.
            if (channel != 1 && channel != 2)
            {
                throw new ArgumentException(string.Format("requested ChannelizedEMIMO channel must be 1 or 2 (ID: {0})", (uint)endpointId));
            }

            this.Channel = channel;
            this.CmdType = TwoWayCommandType.CHAN_EMIMO;
            this.SetTimeInErt = setTimeInEndpoint;
        }
    }
}
