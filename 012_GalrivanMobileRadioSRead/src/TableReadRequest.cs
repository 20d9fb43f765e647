namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>
    /// RequestParameter object for data request TableRead
    /// </summary>
    public class TableReadRequest : TwoWayCmdListRec
    {
        /// <summary>
        /// Gets Standard Table Read for a two way endpoint
        /// </summary>
        /// <param name="endpointId">the endpoint Id</param>
        /// <param name="endpointType">the endpoint type</param>
        /// <param name="seqNum">the sequence number</param>
        /// <param name="setTimeInEndpoint">set the time in the endpoint or not</param>
        /// <param name="tag">the user-defined tag</param>
        public TableReadRequest(uint endpointId, EndpointType endpointType, byte seqNum, bool setTimeInEndpoint, object tag = null)
            : base(endpointId, endpointType, seqNum, tag)
        {
            // Only the command type and the time flag are set. The request carries no further
            // parameters.
            CmdType = TwoWayCommandType.TABLE_READ;
            SetTimeInErt = setTimeInEndpoint;
        }
    }
}
