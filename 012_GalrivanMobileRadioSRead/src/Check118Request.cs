using System;

namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>
    /// Command class for a 118 Endpoint Read Request
    /// </summary>
    public class Check118Request : TwoWayCmdListRec
    {
        /// <summary>
        /// Gets the type of command to formulate
        /// </summary>
        public Check118SubCommand SubCommandType { get; internal set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Check118Request"/> class.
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
        /// <param name="subCommand">
        /// The Type of daily information to request.
        /// </param>
        /// <param name="tag">
        /// Object to reference with the SRead Client.
        /// </param>
        public Check118Request(UInt32 endpointId,
                               EndpointType endpointType,
                               byte seqNum,
                               Check118SubCommand subCommand,
                               object tag = null)
            : base(endpointId, endpointType, seqNum, tag)
        {
            // Check118 requests never ask to set the endpoint time.
            this.SubCommandType = subCommand;
            this.CmdType = TwoWayCommandType.Check118;
            this.SetTimeInErt = false;
        }
    }
}
