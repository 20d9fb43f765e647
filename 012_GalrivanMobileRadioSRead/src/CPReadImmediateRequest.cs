using System;

namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>
    /// Request for CP Read Immediate
    /// </summary>
    public class CPReadImmediateRequest : TwoWayCmdListRec
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CPReadImmediateRequest"/> class.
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
        public CPReadImmediateRequest(
            UInt32 endpointId,
            EndpointType endpointType,
            byte seqNum,
            bool setTimeInEndpoint,
            object tag = null) : base(endpointId, endpointType, seqNum, tag)
        {
            // Needs no date or count; only the time-set flag is carried.
            this.CmdType = TwoWayCommandType.CP_ReadImmediate;
            this.SetTimeInErt = setTimeInEndpoint;
        }
    }
}
