using System;

namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>
    /// Command class for a 500S Check Hard Fault Request
    /// </summary>
    public class CheckHardFaultRequest : TwoWayCmdListRec
    {

        /// <summary>
        /// Constructor for a Check Hard Fault Request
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
        /// <param name="tag">
        /// Object to be available for the SRead client.
        /// </param>
        public CheckHardFaultRequest(UInt32 endpointId,
                               EndpointType endpointType,
                               byte seqNum,
                               object tag = null)
            : base(endpointId, endpointType, seqNum, tag)
        {
            // Fault-count requests never ask to set the endpoint time.
            this.CmdType = TwoWayCommandType._500S_GET_FAULT_COUNT;
            this.SetTimeInErt = false;
        }
    }
}
