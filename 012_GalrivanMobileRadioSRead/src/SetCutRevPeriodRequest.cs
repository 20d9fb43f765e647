namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>
    /// RequestParameter object for data request SetCutRevPeriod
    /// </summary>
    public class SetCutRevPeriodRequest : TwoWayCmdListRec
    {
        /// <summary>
        /// Is the radio set for CC Network or Mobile?
        /// </summary>
        public Endpoint100sMode TargetedMode { get; internal set; }

        /// <summary>
        /// The count to use for forward reading mode
        /// </summary>
        public ushort CutPeriod { get; internal set; }
        /// <summary>
        /// The count to use for reverse reading mode
        /// </summary>
        public ushort ReversePeriod { get; internal set; }

        /// <summary>
        /// Set the count of BURSTS for the endpoint to cut over into/during reverse reading mode
        /// </summary>
        /// <param name="endpointId">The endpoint id.</param>
        /// <param name="endpointType">the endpoint type</param>
        /// <param name="seqNum">the sequence number</param>
        /// <param name="targetedMode">is the endpoint set to CC Network or Mobile</param>
        /// <param name="tag">the user-defined tag</param>
        public SetCutRevPeriodRequest(uint endpointId, EndpointType endpointType, byte seqNum, Endpoint100sMode targetedMode, object tag = null)
            : base(endpointId, endpointType, seqNum, tag)
        {
            // Track for resolution
            TargetedMode = targetedMode;

            // CC network uses 0x18 (24) bursts for both counts. Every other mode, including ones
            // added later, falls to 0x3C0 (960).
            switch (targetedMode)
            {
                case Endpoint100sMode.CCNetwork:
                    CutPeriod = 0x18;
                    ReversePeriod = 0x18;
                    break;
                default:
                    CutPeriod = 0x3C0;
                    ReversePeriod = 0x3C0;
                    break;
            }
            // Only the two 100W types get the Ph2 command variant, even though the counts are the
            // same for all types.
            if (endpointType == EndpointType.Endpoint100W || endpointType == EndpointType.Endpoint100W_LEAK)
            {
                CmdType = TwoWayCommandType.SetCutRevPeriodPh2;
            }
            else
            {
                CmdType = TwoWayCommandType.SetCutRevPeriod;
            }
            SetTimeInErt = false;
        }
    }
}
