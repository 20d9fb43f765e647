/*
 * Builds a SetBupPrms251 two-way command whose power, BUP type and period are chosen from the
 * targeted mode and the endpoint type. The property initializers hold the Mobile settings (10 dBm,
 * ScmPlus, 15 seconds); the constructor's mode switch overwrites them, a nested switch or check
 * refines them for particular endpoint types, and a last step can swap an SCM+ type for its plain
 * SCM form. CmdType and SetTimeInErt are assigned at the very end, after all of these choices.
 */
namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>
    /// RequestParameter object for data request SetBupPrms
    /// </summary>
    public class SetBupPrmsRequest : TwoWayCmdListRec
    {
        /// <summary>
        /// The power setting
        /// </summary>
        public PowerSetting Power { get; internal set; } = PowerSetting._10dBm;

        /// <summary>
        /// Communication type, e.g. R/FSK/Scm/SCM+
        /// </summary>
        public BupType Buptype { get; internal set; } = BupType.ScmPlus;

        /// <summary>
        /// The interval in seconds to send a message.
        /// Valid values are 1-255, 255 disables Periodic BUP Messages
        /// </summary>
        public byte PeriodSec { get; internal set; } = 15;

        /// <summary>
        /// Is the radio set for CC Network or Mobile?
        /// </summary>
        public Endpoint100sMode TargetedMode { get; internal set; }

        /// <summary>
        /// Set the power levels
        /// </summary>
        /// <param name="endpointId">the endpoint Id</param>
        /// <param name="endpointType">the endpoint type</param>
        /// <param name="seqNum">the sequence number</param>
        /// <param name="targetedMode">the targeted mode</param>
        /// <param name="useScmPlus">should scm+ be used instead of scm for any protocol?</param>
        /// <param name="tag">the user-defined tag</param>
        public SetBupPrmsRequest(uint endpointId, EndpointType endpointType, byte seqNum, Endpoint100sMode targetedMode, bool useScmPlus = true, object tag = null)
            : base(endpointId, endpointType, seqNum, tag)
        {
            // Track for resolution
            TargetedMode = targetedMode;

            // An Endpoint100sMode value with no case here leaves the initializer defaults in
            // place, and the useScmPlus step below still runs on them.
            switch (targetedMode)
            {
                case Endpoint100sMode.CCNetwork:
                    Power = PowerSetting._27dBm;
                    Buptype = BupType.FM_Nim_ScmPlus;
                    PeriodSec = 60;
                    // The outer assignments are the CCNetwork default; these four endpoint types
                    // keep PeriodSec 60 but drop to 24 dBm and AM_Nim_ScmPlus.
                    switch (endpointType)
                    {
                        case EndpointType.Endpoint500GBase:
                        case EndpointType.Endpoint100GPhase2RD:
                        case EndpointType.Endpoint100W:
                        case EndpointType.Endpoint100W_LEAK:
                            Power = PowerSetting._24dBm;
                            Buptype = BupType.AM_Nim_ScmPlus;
                            break;
                    }
                    break;
                case Endpoint100sMode.Mobile:
                    Power = PowerSetting._10dBm;
                    Buptype = BupType.ScmPlus;
                    PeriodSec = 15;
                    // The Mobile period is 15 seconds by default, 9 for the 100W and 100W Phase 3
                    // types with or without _LEAK, and 10 for the Phase 4 water types checked just
                    // below.
                    switch (endpointType)
                    {
                        case EndpointType.Endpoint100W:
                        case EndpointType.Endpoint100W_LEAK:
                        case EndpointType.Endpoint100WPhase3:
                        case EndpointType.Endpoint100WPhase3_LEAK:
                            PeriodSec = 9;
                            break;
                    }
                    if (endpointType == EndpointType.Endpoint100WPhase4 || endpointType == EndpointType.Endpoint100WPhase4_LEAK)
                    {
                        PeriodSec = 10;
                    }
                    break;
                case Endpoint100sMode.HardToRead:
                    Power = PowerSetting._24dBm;
                    Buptype = BupType.ScmPlus;
                    PeriodSec = 30;
                    break;
                // ParkAndRead uses the same 24 dBm and ScmPlus as HardToRead but a 60-second
                // period, and the three Phase 4 types listed here are raised to 27 dBm.
                case Endpoint100sMode.ParkAndRead:
                    Power = PowerSetting._24dBm;
                    Buptype = BupType.ScmPlus;
                    PeriodSec = 60;
                    switch (endpointType)
                    {
                        case EndpointType.Endpoint100GPhase4:
                        case EndpointType.Endpoint100WPhase4:
                        case EndpointType.Endpoint100WPhase4_LEAK:
                            Power = PowerSetting._27dBm;
                            break;
                    }
                    break;
            }

            // When useScmPlus is false, each SCM+ type is swapped for its SCM counterpart, e.g.
            // CCNetwork on an Endpoint500GBase turns AM_Nim_ScmPlus into AM_Nim_Scm; the three
            // Phase 4 types are left out and keep SCM+.
            if(useScmPlus == false)
            {
                if((endpointType != EndpointType.Endpoint100GPhase4) && (endpointType != EndpointType.Endpoint100WPhase4) && (endpointType != EndpointType.Endpoint100WPhase4_LEAK))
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

            // SetTimeInErt is always false here; unlike the table read requests, this constructor
            // takes no parameter that asks for a time set.
            CmdType = TwoWayCommandType.SetBupPrms251;
            SetTimeInErt = false;
        }
    }
}
