namespace Galrivan.Mobile.Radio.SRead
{
    using System;

    /// <summary>
    /// Request for basic historical EMIMO information
    /// Executes two basic commands:
    ///     [0xF3][0x00] or
    ///     [0xF3][0x01]
    /// </summary>
    public class EmimoRequest : TwoWayCmdListRec
    {
        /// <summary>
        /// Gets hourly request time for EMIMO DateTime(UTC).Null is for current reading.
        /// </summary>
        public DateTime? RequestedDateTimeUTC { get; internal set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="EmimoRequest"/> class.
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
        /// <param name="tag">
        /// Object to reference with the SRead Client.
        /// </param>
        public EmimoRequest(
            UInt32 endpointId,
            EndpointType endpointType,
            byte seqNum,
            DateTime? requestedDateTimeUTC,
            bool setTimeInEndpoint,
            object tag = null) : base(endpointId, endpointType, seqNum, tag)
        {
            this.RequestedDateTimeUTC = requestedDateTimeUTC;

            // The same whole-hour and not-in-future rules as the channelized request apply here.
            if (this.RequestedDateTimeUTC != null)
            {
                var dateTime = RequestedDateTimeUTC ?? DateTime.UtcNow;
                if (dateTime.Minute != 0 || dateTime.Second != 0 || dateTime.Millisecond != 0)
                {
                    throw new ArgumentException(string.Format("requested EMIMO time not at top of hour (ID: {0})", (uint)endpointId));
                }

                if (DateTime.UtcNow.CompareTo(dateTime) < 0)
                {
                    throw new ArgumentException(string.Format("requested EMIMO time cannot be in future (ID: {0})", (uint)endpointId));
                }
            }
            else if (setTimeInEndpoint)
            {
                throw new ArgumentException(string.Format("Cannot set time in endpoint unless EMIMO time is specified (ID: {0})", (uint)endpointId));
            }

            this.CmdType = TwoWayCommandType.EMIMO;
            this.SetTimeInErt = setTimeInEndpoint;
        }
    }
}
