using System;

namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>
    /// RequestParameter object for data request TimeSync
    /// </summary>
    public class TimeSyncRequest : TwoWayCmdListRec
    {
        /// <summary>
        /// Gets Time Sync for a two way endpoint
        /// </summary>
        /// <param name="endpointId">the endpoint Id</param>
        /// <param name="endpointType">the endpoint type</param>
        /// <param name="seqNum">the sequence number</param>
        /// <param name="setTimeInEndpoint">set the time in the endpoint (MUST be true)</param>
        /// <param name="tag">the user-defined tag</param>
        public TimeSyncRequest(uint endpointId, EndpointType endpointType, byte seqNum, bool setTimeInEndpoint, object tag = null)
            : base(endpointId, endpointType, seqNum, tag)
        {
            // This check runs before anything else is set, so a false flag throws before the
            // command type is assigned.
            if (setTimeInEndpoint == false)
            {
                throw new ArgumentException(string.Format("The set-time flag must be true in a TimeSync request (ID: {0})", endpointId));
            }

            CmdType = TwoWayCommandType.TimeSync;
            // Because of the check above, this is always true here.
            SetTimeInErt = setTimeInEndpoint;
        }
    }
}
