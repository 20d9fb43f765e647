namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>
    /// Leak sensor read, optionally setting the endpoint clock.
    /// </summary>
    public class OpenWayLeakSensorRequest : TwoWayCmdListRec
    {
        /// <summary>
        /// Creates a new OpenWay Leak Sensor Request for a two-way command session.
        /// </summary>
        /// <param name="endpointId">EndpointID</param>
        /// <param name="endpointType">EndpointType</param>
        /// <param name="seqNum">0 for a command that does not repeat, 1 or more for multiple commands, where they occur in sequential manner; e.g. 1,2,3, with no sequence number duplications or missing numbers</param>
        /// <param name="setTimeInEndpoint">True to use that Wall Clock time on Interrogator device to set Real-time clock in Endpoint, otherwise False</param>
        /// <param name="tag">Optionally any reference object; e.g. a Database ID, that is meaningful to the application</param>
        public OpenWayLeakSensorRequest(uint endpointId, EndpointType endpointType, byte seqNum, bool setTimeInEndpoint, object tag = null)
            :base(endpointId, endpointType, seqNum, tag)
        {
            CmdType = TwoWayCommandType.OPENWAY_LEAKSENSOR;
            SetTimeInErt = setTimeInEndpoint;
        }
    }
}
