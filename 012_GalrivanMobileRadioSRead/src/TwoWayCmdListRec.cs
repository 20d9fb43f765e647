using System;

namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>
    /// One entry of the two-way command list handed to the radio: the endpoint it is for, the
    /// command and how it is sent. The request classes derive from it and set the command.
    /// </summary>
    [CLSCompliant(false)]
    public class TwoWayCmdListRec
    {
        /// <summary>The two-way commands; each has its command template in the radio.</summary>
        public enum TwoWayCommandType
        {
            MIMO,
            EMIMO,
            CHAN_EMIMO,
            _24H,
            _24H_Chan_Int_Hourly_1,
            _24H_Chan_Int_Hourly_2,
            _24H_Chan_Int_15Min_1,
            _24H_Chan_Int_15Min_2,
            _40D,
            _40D_CHAN1,
            _40D_CHAN2,
            TABLE_READ,
            CHAN_TBLRD,
            _20D_LeakSensor,
            OPENWAY_LEAKSENSOR,
            ReadLeakSensor100W,
            EventLog,
            TimeSync,
            READ_METER_DATA,
            READ_VALVE_STATUS,
            CP_ReadImmediate,
            CP_ReadDaily,
            SetBupPrms251,
            SetBupPrmsAndSkip,
            SetBupPrmsSkipAndLS,
            SetSkipAndGdt,
            SetCutRevPeriod,
            SetCutRevPeriodPh2,
            SetLSBupPeriod,
            Check118,
            _500S_GET_FAULT_COUNT,
            SecureProgCmd,
            Cosem,
        }

        public TwoWayCmdListRec(uint endpointId, EndpointType endpointType, byte seqNum, object tag = null)
        {
            EndpointID = endpointId;
            EndpointType = endpointType;
            ErtType = (byte)endpointType;
            SeqNum = seqNum;
            Tag = tag;
        }

        public uint EndpointID { get; private set; }

        public EndpointType EndpointType { get; private set; }

        /// <summary>The endpoint type as the type byte sent on air.</summary>
        public byte ErtType { get; private set; }

        public byte SeqNum { get; private set; }

        /// <summary>The caller's own reference (a database ID, for example).</summary>
        public object Tag { get; private set; }

        public TwoWayCommandType CmdType { get; protected set; }

        /// <summary>Set the endpoint's clock with the command.</summary>
        public bool SetTimeInErt { get; protected set; }

        /// <summary>The command bytes are supplied ready-encrypted (PreEncryptedCmd).</summary>
        public bool IsPreEncrypted { get; protected set; }

        public byte[] PreEncryptedCmd { get; protected set; }

        public bool HasAdditionalCommands { get; protected set; }

        public byte[][] AdditionalCommands { get; protected set; }
    }
}
