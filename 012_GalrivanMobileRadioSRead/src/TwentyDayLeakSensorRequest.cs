namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>
    /// RequestParameter object for data request 20D_LeakSensor (Table Read Day Intervals)
    /// </summary>
    public class TwentyDayLeakSensorRequest : TwoWayCmdListRec
    {
        /// <summary>
        /// Gets 20D_LeakSensor for a two way endpoint
        /// </summary>
        /// <param name="endpointId">the endpoint Id</param>
        /// <param name="endpointType">the endpoint type</param>
        /// <param name="seqNum">the sequence number</param>
        /// <param name="setTimeInEndpoint">set the time in the endpoint or not</param>
        /// <param name="tag">the user-defined tag</param>
        public TwentyDayLeakSensorRequest(uint endpointId, EndpointType endpointType, byte seqNum, bool setTimeInEndpoint, object tag = null)
            : base(endpointId, endpointType, seqNum, tag)
        {
            // Only the command type and the time flag are set. The leak sensor day read carries no
            // extra parameters.
            CmdType = TwoWayCommandType._20D_LeakSensor;
            SetTimeInErt = setTimeInEndpoint;
        }
    }
}
