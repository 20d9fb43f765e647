namespace Galrivan.Mobile.Radio.SRead
{
    using System;

    /// <summary>
    /// Request for CP All Intervals Read Leak Data
    /// </summary>
    public class CPAllIntervalsRequest : TableReadRequest
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CPAllIntervalsRequest"/> class.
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
        public CPAllIntervalsRequest(UInt32 endpointId,
                               EndpointType endpointType,
                               byte seqNum,
                               bool setTimeInEndpoint,
                               object tag = null) : base(endpointId, endpointType, seqNum, setTimeInEndpoint, tag)
        {
        }
    }
}
