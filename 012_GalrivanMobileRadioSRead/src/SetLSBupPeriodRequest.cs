namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>
    /// RequestParameter object for data request SetLSBupPeriod
    /// </summary>
    public class SetLSBupPeriodRequest : TwoWayCmdListRec
    {
        /// <summary>
        /// The interval in minutes to send a Leak Sensitivity message
        /// Valid values are 1-255, 255 disables LS Bup Periodic Messages
        /// </summary>
        public byte LsBupPeriodMinutes { get; internal set; }

        /// <summary>
        /// Set the period in minutes that the LS Minute BUP is sent
        /// </summary>
        /// <param name="endpointId">the endpoint Id</param>
        /// <param name="endpointType">the endpoint type</param>
        /// <param name="seqNum">the sequence number</param>
        /// <param name="lsBupPeriodMinutes">LS Bup Time</param>
        /// <param name="tag">the user-defined tag</param>
        public SetLSBupPeriodRequest(uint endpointId, EndpointType endpointType, byte seqNum, byte lsBupPeriodMinutes, object tag = null)
            : base(endpointId, endpointType, seqNum, tag)
        {
            // The value is passed through with no range check, so 255, which disables the message
            // per the property comment, reaches the command as it is.
            LsBupPeriodMinutes = lsBupPeriodMinutes;
            CmdType = TwoWayCommandType.SetLSBupPeriod;
            // This is a configuration command, so no time is set in the endpoint.
            SetTimeInErt = false;
        }
    }
}
