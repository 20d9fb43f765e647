namespace Galrivan.Mobile.Radio.SRead
{
    using System;

    /// <summary>
    /// Request for CP Read Daily Request
    /// </summary>
    public class CPReadDailyRequestBase : TwoWayCmdListRec
    {
        /// <summary>
        /// Gets the number of days back to read
        /// </summary>
        public int NumberOfDaysBackFromCurrent { get; protected set; }

        /// <summary>
        /// Number of days to read
        /// </summary>
        public byte NumberOfDaysToRead { get; protected set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CPReadDailyRequestBase"/> class.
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
        /// <param name="setTimeInEndpoint">
        /// Set to true to load the current time into the endpoint.
        /// </param>
        /// <param name="tag">
        /// Tag object to be available for the SRead client.
        /// </param>
        public CPReadDailyRequestBase(
                UInt32 endpointId,
                EndpointType endpointType,
                byte seqNum,
                bool setTimeInEndpoint,
                object tag = null)
            : base(endpointId, endpointType, seqNum, tag)
        {
            // Subclasses set NumberOfDaysToRead and NumberOfDaysBackFromCurrent; this base sets
            // only the command type and the time flag.
            this.CmdType = TwoWayCommandType.CP_ReadDaily;
            this.SetTimeInErt = setTimeInEndpoint;
        }
    }
}
