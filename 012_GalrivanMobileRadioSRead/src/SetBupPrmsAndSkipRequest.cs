namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>
    /// Backup-transmission parameters and skip counts, chosen per mode and endpoint type. The
    /// property initializers are only the starting values that the constructor overrides.
    /// </summary>
    public class SetBupPrmsAndSkipRequest : TwoWayCmdListRec
    {
        /// <summary>
        /// Target mode of the endpoint being set.
        /// </summary>
        public Endpoint100sMode TargetedMode { get; internal set; }

        public PowerSetting Power { get; internal set; } = PowerSetting._10dBm;

        public BupType Buptype { get; internal set; } = BupType.ScmPlus;

        public byte PeriodSec { get; internal set; } = (byte)15;

        public byte NetSkip { get; internal set; } = (byte)4;

        public byte ScmSkip { get; internal set; }

        public byte? LsBupPeriodMinutes { get; internal set; }

        /// <summary>
        /// Creates a new SetBupPrms and Skip for a two-way command session.
        /// This location tuned command is pre-formatted based on the Target Mode of the endpoint.
        /// </summary>
        /// <param name="endpointId">EndpointID</param>
        /// <param name="endpointType">EndpointType</param>
        /// <param name="seqNum">0 for a command that does not repeat, 1 or more for multiple commands, where they occur in sequential manner; e.g. 1,2,3, with no sequence number duplications or missing numbers</param>
        /// <param name="targetedMode">Endpoint100sMode the command should be sent to; e.g. CC_Network vs. Drive By</param>
        /// <param name="useScmPlus">Use SCM+ backup device where possible; uses SCM is false</param>
        /// <param name="tag">Optionally any reference object; e.g. a Database ID, that is meaningful to the application</param>        
        public SetBupPrmsAndSkipRequest(uint endpointId, EndpointType endpointType, byte seqNum, Endpoint100sMode targetedMode, bool useScmPlus = true, object tag = null)
            : base(endpointId, endpointType, seqNum, tag)
        {
            TargetedMode = targetedMode;

            // A mode not listed keeps the initializer values: 10 dBm, SCM+, 15 s.
            switch (targetedMode)
            {
                case Endpoint100sMode.CCNetwork:
                    Power = PowerSetting._27dBm;
                    Buptype = BupType.FM_Nim_ScmPlus;
                    PeriodSec = (byte)60;

                    // These types in CC network mode use 24 dBm and the AM variant instead of 27
                    // dBm FM.
                    if ((endpointType == EndpointType.Endpoint500GBase) || (endpointType == EndpointType.Endpoint100GPhase2RD) || (endpointType == EndpointType.Endpoint100W) || (endpointType == EndpointType.Endpoint100W_LEAK))
                    {
                        Power = PowerSetting._24dBm;
                        Buptype = BupType.AM_Nim_ScmPlus;
                    }
                    break;
                case Endpoint100sMode.Mobile:
                    Power = PowerSetting._10dBm;
                    Buptype = BupType.ScmPlus;
                    PeriodSec = (byte)15;

                    if ((endpointType == EndpointType.Endpoint100W) || (endpointType == EndpointType.Endpoint100W_LEAK) || (endpointType == EndpointType.Endpoint100WPhase3) || (endpointType == EndpointType.Endpoint100WPhase3_LEAK))
                        PeriodSec = (byte)9;

                    if ((endpointType == EndpointType.Endpoint100WPhase4) || (endpointType == EndpointType.Endpoint100WPhase4_LEAK))
                        PeriodSec = (byte)10;

                    break;
                case Endpoint100sMode.HardToRead:
                    Power = PowerSetting._24dBm;
                    Buptype = BupType.ScmPlus;
                    PeriodSec = (byte)30;

                    break;
                case Endpoint100sMode.ParkAndRead:
                    Power = PowerSetting._24dBm;
                    Buptype = BupType.ScmPlus;
                    PeriodSec = (byte)60;

                    if ((endpointType == EndpointType.Endpoint100GPhase4) || (endpointType == EndpointType.Endpoint100WPhase4) || (endpointType == EndpointType.Endpoint100WPhase4_LEAK))
                        Power = PowerSetting._27dBm;
                    break;
            }

            // The SCM fallback is skipped for the Phase4 types, which keep their SCM+ variant even
            // when useScmPlus is false.
            if (useScmPlus == false)
            {
                if ((endpointType != EndpointType.Endpoint100GPhase4) && (endpointType != EndpointType.Endpoint100WPhase4) && (endpointType != EndpointType.Endpoint100WPhase4_LEAK))
                {
                    switch (Buptype)
                    {
                        case BupType.ScmPlus:
                            Buptype = BupType.Scm;
                            break;
                        case BupType.FM_Nim_ScmPlus:
                            Buptype = BupType.FM_Nim_Scm;
                            break;
                        case BupType.AM_Nim_ScmPlus:
                            Buptype = BupType.AM_Nim_Scm;
                            break;
                    }
                }
            }

            // Skip counts: SCM skip is always 0, and network skip is 4 or 5 in Mobile mode and 0
            // in every other mode.
            ScmSkip = 0;

            //Will default to 'CCNetwork'.
            if (targetedMode == Endpoint100sMode.Mobile)
            {
                NetSkip = (byte)4;

                if ((endpointType == EndpointType.Endpoint100WPhase4) || (endpointType == EndpointType.Endpoint100WPhase4_LEAK))
                    NetSkip = (byte)5;
            }
            else
                NetSkip = (byte)0;

            LsBupPeriodMinutes = null;
            CmdType = TwoWayCommandType.SetBupPrmsAndSkip;

            // Only leak variants in Mobile mode also get a 58-minute leak-sensor period and the
            // combined command type.
            if (targetedMode == Endpoint100sMode.Mobile)
            {
                if ((endpointType == EndpointType.Endpoint100W_LEAK) || (endpointType == EndpointType.Endpoint100WPhase3_LEAK) || (endpointType == EndpointType.Endpoint100WPhase4_LEAK))
                {
                    LsBupPeriodMinutes = 58;
                    CmdType = TwoWayCommandType.SetBupPrmsSkipAndLS;
                }
            }

            // This command never sets the endpoint clock.
            SetTimeInErt = false;
        }
    }
}
