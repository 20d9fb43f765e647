namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>
    /// RequestParameter object for data request SetNetSkip
    /// </summary>
    public class SetNetSkipRequest : TwoWayCmdListRec
    {
        /// <summary>
        /// Is the radio set for CC Network or Mobile?
        /// </summary>
        public Endpoint100sMode TargetedMode { get; internal set; }

        /// <summary>
        /// The number of periodic network messages to skip
        /// </summary>
        public byte NetSkip { get; internal set; }
        /// <summary>
        /// The number of periodic scm messages to skip
        /// </summary>
        public byte ScmSkip { get; internal set; }

        /// <summary>
        /// Set the TOU Opps count for network and SCM messages
        /// </summary>
        /// <param name="endpointId">The endpoint id.</param>
        /// <param name="endpointType">the endpoint type</param>
        /// <param name="seqNum">the sequence number</param>
        /// <param name="targetedMode">is the endpoint set to CC Network or Mobile</param>
        /// <param name="tag">the user-defined tag</param>
        public SetNetSkipRequest(uint endpointId, EndpointType endpointType, byte seqNum, Endpoint100sMode targetedMode, object tag = null)
            : base(endpointId, endpointType, seqNum, tag)
        {
            // Track for resolution
            TargetedMode = targetedMode;

            // SCM skip is 0 in every mode; only the network skip varies.
            ScmSkip = 0;
            // CC network skips 4 messages, or 5 for Phase4 water types. Every other mode skips
            // none.
            switch (targetedMode)
            {
                case Endpoint100sMode.CCNetwork:
                    NetSkip = 4;
                    if((endpointType == EndpointType.Endpoint100WPhase4) || (endpointType == EndpointType.Endpoint100WPhase4_LEAK))
                    {
                        NetSkip = 5;
                    }
                    break;
                default:
                    NetSkip = 0;
                    break;
            }

            // The command is the same for all modes and types. Only the skip counts vary.
            CmdType = TwoWayCommandType.SetSkipAndGdt;
            SetTimeInErt = false;
        }
    }
}
