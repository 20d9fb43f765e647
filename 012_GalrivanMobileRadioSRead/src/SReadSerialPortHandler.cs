/*
 * Drives a serial or BLE link to a radio receiver board: ConnectReceiver configures and opens the
 * platform driver, the driver's data callback runs RxDataProcessor, and commands go out through
 * SendBytesToReceiver. Received bytes are either SLIP-unwrapped into packets or, in pass-through
 * receive mode, queued raw in PassThruBuffer for WaitForPassThruByte. Unwrapped ACK/NAK packets
 * land in AckNakPackets, and SendCmdAwaitOneResponse pairs a command with its reply by clearing
 * that queue, sending, then polling it through WaitForAck under RadioCmdLockObj. Data packets are
 * reshaped into a common layout, filtered by packet type and raised through PacketReceived and
 * UnfilteredPacketReceived. After the port opens, the first ACK or NAK ends the reset phase, and
 * GetSReadFmwVersions can then query the board's version numbers and identity strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Galrivan.Mobile.Radio.Diagnostics;

namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>
    /// This class handles the actual serial communication with the SRead Hand Held radio board or System
    /// Council SRead-only Mobile Collector or Option Card radio board.
    /// It handles
    ///     - starting the serial port
    ///     - identifying the version of the Board
    ///     - sending commands with and validating ack/nak responses 
    /// </summary>

    internal class SReadSerialPortHandler
    {
        #region Class Constants 

        // Application Layer Messages 
        private const byte ACK = 0x06;
        private const byte NAK = 0x15;
        private const byte SYN = 0x16;
        /// <summary>
        /// Caps AckNakPackets at ten entries, dropping the oldest on overflow, and WaitForAck also
        /// reuses it as its poll interval in milliseconds.
        /// </summary>
        public const int MAX_ACKNAK_QUEUE = 10;

        #endregion

        #region Members
        /// <summary>
        /// Created in the constructor with this handler; RxDataProcessor feeds it one byte at a
        /// time and reads PacketBegan and PacketLength to tell bytes outside a frame from the start
        /// of a new one, and the reset branch calls ResetSlipPacket to drop a partly built frame.
        /// </summary>
        private SlipProtocol SlipProcessor;
        /// <summary>
        /// Platform driver obtained in the constructor; Dispose sets it to null, after which
        /// IsOpen, LastRxTime and connectionState report closed or default values.
        /// </summary>
        private ISerialPort CommPort;
        /// <summary>
        /// Stamped with UtcNow in RxDataProcessor for each packet that reaches the packet-type
        /// stage, whether or not that packet is then forwarded.
        /// </summary>
        public DateTime LastHeartBeat;                               // last time a heartbeat msg was received - used for knowing
                                                                     // if reset is going to be needed

        public bool IsMCReceiver = false;                            // true if this is a MC3 snap-in receiver
        /// <summary>
        /// Tags used when mirroring bytes to MC3Log; ConnectReceiver resets them to the primary
        /// sources and switches them to the right or left sources by port name.
        /// </summary>
        private MC3LogSource MC3LogSourceFromRcvr = MC3LogSource.MsgFromPrimary;
        private MC3LogSource MC3LogSourceToRcvr = MC3LogSource.MsgToPrimary;
        /// <summary>
        /// ConnectReceiver sets 1 for ports treated as having a battery; otherwise ParseRedBootMsg
        /// clears it to 0 and sets 1 only when the flash end address is large enough, so a smaller
        /// board stays at 0.
        /// </summary>
        public byte BoardType = 0;                                   // 0 = unknown, 1 = 347 board, 2 = 320
        /// <summary>
        /// Stays false until ParseRedBootMsg succeeds, so RxDataProcessor keeps attempting a parse
        /// at each new frame start on MC receivers; ConnectReceiver sets it true up front for
        /// battery ports.
        /// </summary>
        private bool RedBootParsed = false;                          // true once we've determined the CPU type
        private CommunicationType commType = CommunicationType.RS232;

        /// <summary>
        /// The constructor starts at Unknown, ConnectReceiver sets Resetting just before opening,
        /// and RxDataProcessor moves it to ResetOK or ResetFailed on the first ACK or NAK that
        /// follows.
        /// </summary>
        public enum ResetState { Unknown, Resetting, RedBootCaptured, ResetOK, ResetFailed }


        /// <summary>
        /// Kept so a callback assigned through the BLE setters is stored here as well as handed to
        /// CommPort when one exists.
        /// </summary>
        private Action<string, string> bleDeviceDiscovered;
        private Action bleScanStopped;
        private Action<bool> bleDisconnnected;

        /// <summary>
        /// For primary/left receivers only.  
        /// </summary>
        public Queue<MC3OperatingStatus> MC3OperatingStatusQueue;
        /// <summary>
        /// RxDataProcessor locks this while adding operating-status packets; ConnectReceiver
        /// creates it only if no object is set yet, so an object assigned from outside is kept
        /// across reconnects.
        /// </summary>
        public object MC3OperatingStatusQueueLockObj;

        #endregion
        #region Properties

        /// <summary>
        /// Gets the communication type for the driver.
        /// </summary>
        /// <value>The type of the communication.</value>
        public CommunicationType CommType
        {
            get { return commType; }
        }

        /// <summary>
        /// Gets or sets the Baud Rate
        /// </summary>
        public int BaudRate
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the SRead Firmware Version used during the connection to the SRead
        /// Should only be checked after a successful connection using GetSReadFwVersion.
        /// </summary>
        public string ImiFmwVersion
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the SRead IMR serial number.  After a connect, call this to make sure
        /// the serial reader is known to CE.NET
        /// Should only be checked after a successful connection using GetSReadFwVersion.
        /// Check for Serial Number = <null> to see if the SRead Is an older model IMI
        /// and thus not IMR capable
        /// </summary>
        public string ImrSerialNumber
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the SRead IMR Model Number.  After a connect, this output is helpful for (naught) logging.
        /// Should only be checked after a successful connection using GetSReadFwVersion.
        /// Check for Serial Number = <null> to see if the SRead Is an older model IMI
        /// and thus not IMR capable
        /// </summary>
        public string ImrModelNumber
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the ARMV ersion
        /// </summary>
        public UInt32 ARMVersion
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the DSP Version
        /// </summary>
        public UInt32 DSPVersion
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the FPGA Version
        /// </summary>
        public UInt16 FPGAVersion
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the Transmitor Version
        /// </summary>
        public UInt16 TransmitterVersion
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the PSoC Version
        /// </summary>
        public UInt16 PSoCVersion
        {
            get;
            private set;
        }

        /// <summary>
        /// While it is Resetting, RxDataProcessor consumes the first ACK or NAK as the reset reply
        /// and does not queue it for command callers.
        /// </summary>
        internal ResetState ReceiverResetState { get; set; }

        public string PortName
        {
            get { return _PortName; }
            set { _PortName = value; }
        }
        private string _PortName = "COM0";

        public bool IsOpen
        {
            get
            {
                // SendBytesToReceiver and ConnectReceiver gate on this, so after Dispose or a
                // close, writes are skipped without any error.
                return CommPort != null && CommPort.IsOpen;
            }
        }

      
        /// <summary>
        /// Set to Primary by the constructor and ConnectReceiver, then to MC3Right or MC3Left for
        /// two matched port names; it is passed with each packet raised to the callbacks and
        /// decides whether operating-status packets are queued.
        /// </summary>
        public ReceiverPosition receiverPosition { get; set; }

        /// <summary>
        /// Gets or sets the last received message time.  This will be used to determine whether or not a reset is required.
        /// </summary>
        /// <value>The last msg time.</value>
        public DateTime LastRxTime
        {
            get
            {
                // The value lives on the driver, so with no driver the getter returns
                // default(DateTime) and the setter does nothing.
                if (CommPort == null)
                {
                    return default(DateTime);
                }
                return CommPort.LastRxTime;
            }
            set
            {
                if (CommPort != null)
                {
                    CommPort.LastRxTime = value;
                }
            }


        }

        /// <summary>
        /// Set by ConnectReceiver to true for battery ports and by ParseRedBootMsg from the boot
        /// text and the flash size.
        /// </summary>
        public bool TwoWaySupported { get; protected set; }

        /// <summary>
        /// Gets the connection state.  Not meaningful for local connection, only
        /// used with BLE connection
        /// </summary>
        /// <value>The connection state.</value>
        public ConnectionState connectionState
        {
            get
            {
                // Reports Disconnected when no driver exists; otherwise the driver's own state is
                // passed through.
                if (CommPort == null)
                {
                    return ConnectionState.Disconnected;
                }
                return CommPort.connection_state;
            }
        }

        internal byte? BatteryLevel
        {
            get { return CommPort.BatteryLevel; }
        }

        public Action<string, string> BLEDeviceDiscovered
        {
            set
            {
                // The callback is stored and, if a driver exists, forwarded to it at once; the
                // other BLE setters follow the same pattern.
                bleDeviceDiscovered = value;
                if (CommPort != null)
                {
                    CommPort.BLEDeviceDiscovered = bleDeviceDiscovered;
                }
            }
        }

        public Action BLEScanStopped
        {
            set
            {
                bleScanStopped = value;
                if (CommPort != null)
                {
                    CommPort.BLEScanStopped = bleScanStopped;
                }
            }
        }

        /// <summary>
        /// Raised from RxDataProcessor with the reshaped packet for the read-all reply and for
        /// packets whose type passes the send-to-app filter.
        /// </summary>
        public Action<byte[],ReceiverPosition> PacketReceived
        {
            get;
            set;
        }


        /// <summary>
        /// Like PacketReceived, but includes all received bundles that pass checksum,
        /// including pktcodes not typically processed by MC3 receiver RFController.
        /// USED BY MC3 apps
        /// </summary>
        public Action<byte[], ReceiverPosition> UnfilteredPacketReceived { get; set; }

        public Action<bool> BLEDisconnected
        {
            set
            {
                bleDisconnnected = value;
                if (CommPort != null)
                {
                    CommPort.BLEDisconnected = bleDisconnnected;
                }
            }
        }

        /// <summary>
        /// Starts true and is recomputed by ConnectReceiver from the port name; false marks a
        /// receiver whose board is identified from boot text and that may be an MC receiver.
        /// </summary>
        public bool HasBattery { get; private set; } = true;
        #endregion
        #region Data

        // serial framing
        public enum SerialFramingProtocolState
        {
            /// <summary>
            /// The Tx half tells SendBytesToReceiver whether to SLIP-wrap outgoing bytes; the Rx
            /// half tells RxDataProcessor whether to unwrap packets or queue raw bytes into
            /// PassThruBuffer.
            /// </summary>
            TxSlipFraming_RxPassThrough = 0,
            TxPassThrough_RxSlipFraming = 1,
            TxSlipFraming_RxSlipFraming = 2,
            TxPassThrough_RxPassThrough = 3
        }

        // application layer ack/nak
        internal Queue<byte[]> AckNakPackets = new Queue<byte[]>();
        /// <summary>
        /// Starts with both directions framed; BeginPassThruRx and BeginPassThruTx each switch one
        /// half to pass-through while keeping the other half.
        /// </summary>
        internal SerialFramingProtocolState SerialFramingMode = SerialFramingProtocolState.TxSlipFraming_RxSlipFraming;
        // adding buffer for passthru
        internal Queue<byte> PassThruBuffer = new Queue<byte>();

        // for SP46xx support, receiver needs to know if CE.NET is sending T25 data
        // for battery version, also needs to know if CE.NET is sending T25 data
        public bool SendT25pkts = true;

        /// <summary>
        /// Prefix for log sources; ConnectReceiver switches it to a right or left variant for those
        /// receivers and does not set it back on later connects.
        /// </summary>
        public string LogSourcePrefix = "SerialPortHandler";
        /// <summary>
        /// Set by ConnectReceiver to Primary, Right or Left together with the receiver position.
        /// </summary>
        internal string MC3ReceiverName = "Primary";


        // list of unslipped rcvd bytes (used for flash-compare post-CWXR address recognition)
        List<byte> UnslippedData = new List<byte>();

        // byte array locks for preventing overlapping commands and responses.
        object RxDataProcessorLock = new object();

        // lock for sending command bytes to the radio
        object SendBytesLockObj = new object();

        // lock for sending commands to the radio and receiving an ACK/NAK
        // since responses are asynchronous.
        object RadioCmdLockObj = new object();

        #endregion

        #region Constructor
        /// <summary>
        /// specified constructor for this object.
        /// </summary>
        public SReadSerialPortHandler(CommunicationType commtype)
        {
            // Defaults are set before the driver check; if the platform returns no driver the
            // constructor throws NotSupportedException and the callbacks below are never wired.
            this.commType = commtype;
            this.SlipProcessor = new SlipProtocol(this);
            SerialFramingMode = SerialFramingProtocolState.TxSlipFraming_RxSlipFraming;
            PassThruBuffer = new Queue<byte>();
            BaudRate = 115200;
            Platform platform = PlatformHost.Platform;
            this.CommPort = platform.GetSReadDriver(commtype);
            receiverPosition = ReceiverPosition.Primary;
            IsMCReceiver = false;
            ReceiverResetState = ResetState.Unknown;
            ImiFmwVersion = "0.0";
            ARMVersion = 0;
            DSPVersion = 0;
            FPGAVersion = 0;
            TransmitterVersion = 0;
            PSoCVersion = 0;

            if (this.CommPort == null)
            {
                throw new NotSupportedException(PlatformHost.Platform.PlatformId.ToString() + " does not support SRead Driver");
            }

            // Wiring the driver's callbacks makes RxDataProcessor run whenever the driver reports
            // data; driver errors reach Comm_ErrorReceived, which only logs them.
            this.CommPort.DataReceived = new Action<object>(this.RxDataProcessor);
            this.CommPort.ErrorReceived = new Action<object, SerialPortError>(this.Comm_ErrorReceived);

        }
        #endregion

        #region BTLE Specific Methods


        public void StartBLEScan(string macAddress, int duration)
        {
            // Forwards straight to the driver with no open-port check.
            CommPort.StartBLEScan(macAddress, duration);
        }

        public void StopBLEScan()
        {
            CommPort.StopBLEScan();
        }
        #endregion

        #region PublicMethods

        /// <summary>
        /// Informs class that next received serial bytes will be pass-thru bytes rather than
        /// slip-framed msgs
        /// </summary>
        public void BeginPassThruRx()
        {
            // Clearing first drops stale bytes so WaitForPassThruByte sees only bytes from after
            // the switch; the Rx half becomes pass-through, the Tx half is kept, and a mode
            // already receiving raw is left as it is.
            lock (PassThruBuffer) { PassThruBuffer.Clear(); }
            if (SerialFramingMode == SerialFramingProtocolState.TxPassThrough_RxSlipFraming)
            {
                SerialFramingMode = SerialFramingProtocolState.TxPassThrough_RxPassThrough;
            }
            else if (SerialFramingMode == SerialFramingProtocolState.TxSlipFraming_RxSlipFraming)
            {
                SerialFramingMode = SerialFramingProtocolState.TxSlipFraming_RxPassThrough;
            }
        }

        /// <summary>
        /// Informs class that next serial bytes transmitted will be pass-thru bytes rather than
        /// slip-framed msgs
        /// </summary>
        public void BeginPassThruTx()
        {
            // Switches only the Tx half to pass-through, so SendBytesToReceiver stops
            // SLIP-wrapping; the receive half is untouched and an already raw Tx mode is left as
            // it is.
            if (SerialFramingMode == SerialFramingProtocolState.TxSlipFraming_RxPassThrough)
            {
                SerialFramingMode = SerialFramingProtocolState.TxPassThrough_RxPassThrough;
            }
            else if (SerialFramingMode == SerialFramingProtocolState.TxSlipFraming_RxSlipFraming)
            {
                SerialFramingMode = SerialFramingProtocolState.TxPassThrough_RxSlipFraming;
            }
        }
        internal bool ClearIMRBuffer()
        {
            // Passes straight to the driver and returns its result.
            return CommPort.ClearIMRBuffer();
        }

        /// <summary>
        /// Gets the firmware version from the SRead Hardware.
        /// Also, gets the model number and serial number of the SRead.  This is mostly for IMR support
        /// By asking for the model and serial # here, we make sure the SRead is "known" by CE.NET
        /// If the model number / serial # queries fail, then IMR operation isn't supported so the 
        /// SRead must be an imi board.
        /// </summary>
        internal void GetSReadFmwVersions()
        {
            // The last byte of the ARM query is rewritten to 3, 4, 5 and 6 below to request the
            // DSP, FPGA, transmitter and PSoC versions in turn, and the last byte of the
            // serial-number query is set to 3 and then 4 for the serial and model number.
            byte[] ARMVerCmd = { (byte)'H', 2, 1, 2 };
            byte[] ImiVersionCmd = { (byte)'P', 0x81, 0 };
            byte[] ImrSerialNumberCmd = { (byte)'P', 0x8A, 1, 0 };
            byte[] Response;
            // err gates the chain: each later block checks it, so a failure skips the blocks that
            // follow, with the exceptions noted at the PSoC and IMI blocks.
            string err = "";
            // The version strings start as zeros so the MC3 summary log has text even for stages
            // that were skipped or failed.
            string armverstr = "0.0.0.0";
            string dspverstr = "0.0.0.0";
            string fpgaverstr = "0.0";
            string txverstr = "0.0";
            string psocverstr = "0.0";

            // Numeric versions are zeroed first, so any stage that fails or is skipped reports 0;
            // the IMI version and IMR strings are not reset here and keep earlier values when
            // their query fails.
            ARMVersion = 0;
            DSPVersion = 0;
            FPGAVersion = 0;
            TransmitterVersion = 0;
            PSoCVersion = 0;

            if (err == "")
            {
                // Each query has its own try block, so an exception becomes an error message and
                // never leaves the method.
                try
                {
                    Response = SendCmdAwaitOneResponse(ARMVerCmd, 1000, true);
                    // an ack without data is ignored and the command is sent again
                    if ((Response != null) && (Response[0] == ACK) && (Response[1] == 0))
                    {
                        // The resend is made once; the reply of the second attempt is used as it
                        // comes.
                        Response = SendCmdAwaitOneResponse(ARMVerCmd, 1000, true);
                    }
                    if (Response != null)
                    {
                        if (Response[0] == ACK)
                        {
                            armverstr = Response[3].ToString() + "." + Response[4].ToString("d2");
                            ARMVersion |= (UInt32)Response[3] << 24;
                            ARMVersion |= (UInt32)Response[4] << 16;
                            if (Response.Length >= 7)
                            {
                                armverstr += "." + Response[5].ToString("d2") + "." + Response[6].ToString("d2");
                                ARMVersion |= (UInt32)Response[5] << 8;
                                ARMVersion |= Response[6];
                            }
                            Log.Information(LogSourcePrefix + "_GetVersions", "ARM version: " + armverstr, true);
                        }
                        else
                        {
                            err = "Rcvd NAK to ARM version command; response: " + Response.ToHexString(false);
                        }
                    }
                    else
                    {
                        err = "Null response from ARM version command";
                    }
                }
                catch (Exception ex)
                {
                    err = "exception reading ARM version: " + ex.Message;
                }

            }


            if (err == "")
            {
                try
                {
                    // Reusing the ARM query with its last byte set to 3 requests the DSP version,
                    // which is parsed the same way as the ARM reply.
                    ARMVerCmd[3] = 3;
                    Response = SendCmdAwaitOneResponse(ARMVerCmd, 1000, true);
                    if (Response != null)
                    {
                        if (Response[0] == ACK)
                        {
                            dspverstr = Response[3].ToString() + "." + Response[4].ToString("d2");
                            this.DSPVersion |= (UInt32)Response[3] << 24;
                            this.DSPVersion |= (UInt32)Response[4] << 16;
                            if (Response.Length >= 7)
                            {
                                dspverstr += "." + Response[5].ToString("d2") + "." + Response[6].ToString("d2");
                                this.DSPVersion |= (UInt32)Response[5] << 8;
                                this.DSPVersion |= Response[6];
                            }
                            Log.Information(LogSourcePrefix + "_GetVersions", "DSP version: " + dspverstr, true);
                        }
                        else
                        {
                            err = "Rcvd NAK to DSP version command; response: " + Response.ToHexString(false);
                        }
                    }
                    else
                    {
                        err = "Null response from DSP version command";
                    }
                }
                catch (Exception ex)
                {
                    err = "exception reading DSP version: " + ex.Message;
                }
            }


            if (err == "")
            {
                try
                {
                    ARMVerCmd[3] = 4;
                    Response = SendCmdAwaitOneResponse(ARMVerCmd, 1000, true);
                    if (Response != null)
                    {
                        if (Response[0] == ACK)
                        {
                            fpgaverstr = Response[3].ToString() + "." + Response[4].ToString("d2");
                            // The numeric value comes from bytes 3 and 4 through
                            // UInt16FromBigEndianBytes, while the text shows the second byte
                            // padded to two digits, e.g. bytes 1 and 7 give 1.07.
                            this.FPGAVersion = T25ParsingMethods.UInt16FromBigEndianBytes(Response, 3);
                            Log.Information(LogSourcePrefix + "_GetVersions", "FPGA version: " + fpgaverstr, true);
                        }
                        else
                        {
                            err = "Rcvd NAK to FPGA version command; response: " + Response.ToHexString(false);
                        }
                    }
                    else
                    {
                        err = "Null response from FPGA version command";
                    }
                }
                catch (Exception ex)
                {
                    err = "exception reading FPGA version: " + ex.Message;
                }
            }


            if (err == "")
            {
                // Transmitter and PSoC versions are read only for the primary receiver of an MC
                // unit; in all other setups both stay at 0.
                if (this.IsMCReceiver && this.receiverPosition == ReceiverPosition.Primary)
                {
                    try
                    {
                        ARMVerCmd[3] = 5;
                        Response = SendCmdAwaitOneResponse(ARMVerCmd, 1000, true);
                        if (Response != null)
                        {
                            if (Response[0] == ACK)
                            {
                                txverstr = Response[3].ToString() + "." + Response[4].ToString("d2");
                                this.TransmitterVersion = T25ParsingMethods.UInt16FromBigEndianBytes(Response, 3);
                                Log.Information(LogSourcePrefix + "_GetVersions", "Transmitter version: " + txverstr, true);
                            }
                            else
                            {
                                err = "Rcvd NAK to transmitter version command; response: " + Response.ToHexString(false);
                            }
                        }
                        else
                        {
                            err = "Null response from transmitter version command";
                        }
                    }
                    catch (Exception ex)
                    {
                        err = "exception reading transmitter version: " + ex.Message;
                    }

                    // A missing transmitter reply does not stop the PSoC query, but a NAK or
                    // exception does; if the PSoC query then succeeds, err still holds the
                    // transmitter message and it is logged at the end.
                    if ((err == "") || (err == "Null response from transmitter version command"))
                    {
                        try
                        {
                            ARMVerCmd[3] = 6;
                            Response = SendCmdAwaitOneResponse(ARMVerCmd, 1000, true);
                            if (Response != null)
                            {
                                if (Response[0] == ACK)
                                {
                                    psocverstr = Response[3].ToString() + "." + Response[4].ToString("d2");
                                    this.PSoCVersion = T25ParsingMethods.UInt16FromBigEndianBytes(Response, 3);
                                    Log.Information(LogSourcePrefix + "_GetVersions", "PSoC version: " + psocverstr, true);
                                }
                                else
                                {
                                    err = "Rcvd NAK to PSoC version command; response: " + Response.ToHexString(false);
                                }
                            }
                            else
                            {
                                err = "Null response from PSoC version command";
                            }
                        }
                        catch (Exception ex)
                        {
                            err = "exception reading PSoC version: " + ex.Message;
                        }
                    }
                }
            }


            // MC receivers skip this block. Inside it the three queries run one after another
            // without checking err, so a failed IMI query still lets the serial and model queries
            // run, and a later failure overwrites the earlier message.
            if (err == "" && this.IsMCReceiver == false)
            {
                try
                {
                    Response = SendCmdAwaitOneResponse(ImiVersionCmd, 1000, true);
                    if (Response != null)
                    {
                        if (Response[0] == ACK)
                        {
                            // Only bytes 2 and 3 form the version, e.g. 3 and 5 give 3.05.
                            this.ImiFmwVersion = Response[2].ToString() + "." + Response[3].ToString("d2");
                            Log.Information(LogSourcePrefix + "_GetVersions", "IMI version: " + this.ImiFmwVersion, true);

                        }
                        else
                        {
                            err = "Rcvd NAK to IMI version command; response: " + Response.ToHexString(false);
                        }
                    }
                    else
                    {
                        err = "Null response from IMI version command";
                    }
                }
                catch (Exception ex)
                {
                    err = "exception reading IMI version: " + ex.Message;
                }



                try
                {
                    ImrSerialNumberCmd[3] = 3;
                    Response = SendCmdAwaitOneResponse(ImrSerialNumberCmd, 1000, true);
                    if (Response != null)
                    {
                        // A valid serial reply is exactly ten bytes: ACK, a length of 8, then
                        // eight bytes each cast to a char to build the string.
                        if ((Response[0] == ACK) && (Response[1] == 8) && (Response.Length == 10))
                        {
                            this.ImrSerialNumber = "";
                            for (int i = 2; i <= 9; i++)
                            {
                                this.ImrSerialNumber += ((char)Response[i]).ToString();
                            }
                            Log.Information(LogSourcePrefix + "_GetVersions", "IMR serial number: " + this.ImrSerialNumber, true);
                        }
                        else
                        {
                            err = "Rcvd NAK to IMR Serial Number, response: " + Response.ToHexString(false);
                        }
                    }
                    else
                    {
                        err = "Null response from IMR Serial Number";
                    }
                }
                catch (Exception ex)
                {
                    err = "exception reading IMR serial number: " + ex.Message;
                }


                try
                {
                    ImrSerialNumberCmd[3] = 4;
                    Response = SendCmdAwaitOneResponse(ImrSerialNumberCmd, 1000, true);
                    if (Response != null)
                    {
                        // The model reply must be at least 14 bytes, carry its own length minus
                        // two in byte 1 and start its text with I, M, R; the model string is every
                        // byte from index 2 on, so a 14-byte reply gives a 12-character model that
                        // includes that prefix.
                        if ((Response.Length >= 14) && (Response[0] == ACK) &&
                            (Response[1] == (Response.Length - 2)) &&
                            (Response[2] == 'I') && (Response[3] == 'M') && (Response[4] == 'R'))
                        {
                            this.ImrModelNumber = "";
                            for (int i = 2; i < Response.Length; i++)
                            {
                                this.ImrModelNumber += ((char)Response[i]).ToString();
                            }
                            Log.Information(LogSourcePrefix + "_GetVersions", "IMR model number: " + this.ImrModelNumber, true);
                        }
                        else
                        {
                            err = "Rcvd NAK to IMR Model Number, response: " + Response.ToHexString(false);
                        }
                    }
                    else
                    {
                        err = "Null response from IMR Model Number";
                    }
                }
                catch (Exception ex)
                {
                    err = "exception reading IMR model number: " + ex.Message;
                }
            }

            // Only the last recorded error is logged; for MC receivers it also goes to MC3Log.
            if (err != "")
            {
                Log.Error(LogSourcePrefix + "_GetVersions", err, false);
                if (IsMCReceiver)
                {
                    MC3Log.WriteMC3LogMessage(MC3LogSource.ErrorMsg, err);
                }
            }

            // The MC3 summary is written whether or not a stage failed, using the zero strings for
            // any stage that did not succeed.
            if (IsMCReceiver)
            {
                if (this.receiverPosition == ReceiverPosition.Primary)
                {
                    MC3Log.WriteMC3LogMessage(MC3LogSource.InfoMsg, "Primary receiver firmware versions:  ARM " + armverstr + "  DSP " + dspverstr +
                        "  FPGA " + fpgaverstr + "  TX " + txverstr + "  PSoC " + psocverstr + "  DL Enabled: 1");
                }
                else
                {
                    MC3Log.WriteMC3LogMessage(MC3LogSource.InfoMsg, "Receiver " + ((int)this.receiverPosition).ToString() + " firmware versions:  ARM " + armverstr + "  DSP " + dspverstr +
                        "  FPGA " + fpgaverstr + "  DL Enabled: 1");
                }
            }
        }

        
        internal void SetSReadInterfaceMode(bool isIMRModeOn)
        {
            // The flag becomes the character 1 or 0 placed in the IMRmode command; the LegacyMode
            // command always carries the character 0.
            char b = (isIMRModeOn) ? '1' : '0';

            byte[] preCWTR_RFModeCmd = { (byte)'H', 14, 14, 3, 2, (byte)'I', (byte)'M', (byte)'R', (byte)'m', (byte)'o', (byte)'d', (byte)'e', 0, (byte)b, 0, 0 };
            byte[] preCWTR_LegacyCmd = { (byte)'H', 17, 14, 3, 2, (byte)'L', (byte)'e', (byte)'g', (byte)'a', (byte)'c', (byte)'y', (byte)'M', (byte)'o', (byte)'d', (byte)'e', 0, (byte)'0', 0, 0 };
            try
            {
                //Send Cmd to Radio and wait for a response. The response is validated 
                //and then a message is generated.
                byte[] Response_RFMode = SendCmdAwaitOneResponse(preCWTR_RFModeCmd, 1000, true);
                byte[] Response_LegacyMode = SendCmdAwaitOneResponse(preCWTR_LegacyCmd, 1000, true);

                // Success needs an ACK to both commands; a null reply from either makes the
                // conditional index null, which compares unequal to ACK and logs failure.
                // Exceptions are logged and not rethrown.
                if (Response_RFMode?[0] == (byte)ACK && Response_LegacyMode?[0] == (byte)ACK)
                {
                    Log.Information("SetSReadInterfaceMode", "ok", false);
                }
                else
                {
                    Log.Error("SetSReadInterfaceMode", "failed", true);
                }
            }
            catch (Exception ex)
            {
                Log.Error("SetSReadInterfaceMode exception", ex.Message, true);
            }
        }

        /// <summary>
        /// Handles incoming messages from SRead
        /// </summary>
        /// <param name="sender"></param>
        private void RxDataProcessor(Object sender)
        {

            // must not have multiple calls to RXDataProcessor active at the same time
            // otherwise can find ack/nak response that is then enqueued BEFORE the response
            // to the SendCmdAwaitOneResponse command from the app.

            lock (RxDataProcessorLock)
            {
                // Any exception while parsing ends this call's loop and is logged; bytes still
                // waiting in the port stay there for the next data callback.
                try
                {

                    // if passthru mode, read any data in from the com port and enqueue it
                    if ((SerialFramingMode == SerialFramingProtocolState.TxPassThrough_RxPassThrough) ||
                        (SerialFramingMode == SerialFramingProtocolState.TxSlipFraming_RxPassThrough))
                    {
                        // In pass-through receive mode each available byte is queued raw under the
                        // buffer's lock, since WaitForPassThruByte dequeues from the same buffer,
                        // and no SLIP processing happens.
                        while ((CommPort != null) && CommPort.IsOpen && (CommPort.BytesToRead > 0))
                        {
                            int RetByte = CommPort.ReadByte();
                            if (RetByte >= 0)
                            {
                                byte newChar = (byte)RetByte;
                                lock (PassThruBuffer) { PassThruBuffer.Enqueue(newChar); }
                            }
                        }
                        // Returning here leaves the SLIP state and the boot-text capture untouched
                        // while raw bytes are being received.
                        return;
                    }



                    // process msg data in slip mode
                    while ((CommPort != null) && (CommPort.IsOpen) && (CommPort.BytesToRead > 0))
                    {
                        byte newByte;

                        // A negative ReadByte result is skipped; the loop still ends once
                        // BytesToRead reaches zero.
                        int RetByte = CommPort.ReadByte();
                        if (RetByte >= 0)
                        {
                            newByte = (byte)RetByte;
                        }
                        else
                        {
                            continue;
                        }


                        // The code treats a null or empty result as no finished packet yet, and
                        // any non-empty array as one complete unwrapped packet.
                        byte[] UnslippedByte = SlipProcessor.ProcessByte(newByte);
                        if ((UnslippedByte == null) || (UnslippedByte.Length < 1))
                        {
                            // Bytes outside any frame are kept as possible boot-loader text for
                            // ParseRedBootMsg.
                            if (!SlipProcessor.PacketBegan)
                            {
                                // The text buffer is capped at 8192 bytes by dropping the oldest
                                // byte before each add, so a long stream keeps only its most
                                // recent tail.
                                if (UnslippedData.Count >= 8192)
                                {
                                    UnslippedData.RemoveAt(0);
                                }
                                UnslippedData.Add(newByte);
                            }
                            else if (SlipProcessor.PacketLength == 1)
                            {
                                // When a new frame has just started, the collected text is parsed
                                // for MC receivers until a parse succeeds, and the buffer is
                                // cleared either way so each parse sees only bytes since the
                                // previous frame.
                                if ((this.RedBootParsed == false) && (IsMCReceiver == true))
                                {
                                    ParseRedBootMsg();
                                }
                                UnslippedData.Clear();
                            }
                            continue;
                        }


                        // The SYN message goes only to the unfiltered callback and the logs; it
                        // matches none of the branches below, so it is not processed further.
                        if ((UnslippedByte[0] == SYN) && (UnslippedByte[1] == 0x01) && (UnslippedByte[2] == 0x40))
                        {   // startup SYN msg?
                            UnfilteredPacketReceived?.Invoke(UnslippedByte, receiverPosition);
                            Log.Information(LogSourcePrefix + "_RxDataProcessor", () => string.Format("syn rcvd: {0}", UnslippedByte.ToHexString(false)), false);
                            if (IsMCReceiver)
                            {
                                MC3Log.WriteMC3LogBytes(MC3LogSourceFromRcvr, UnslippedByte);
                            }
                        }
                        // This ACK-led reply is raised to both callbacks as it stands and, because
                        // of the else, is never queued as a command response.
                        if ((UnslippedByte[0] == ACK) && (UnslippedByte[1] == 0x06) && (UnslippedByte[2] == 0x52) && (UnslippedByte[3] == 0x0E))
                        {   // response to Read All Data Command?
                            Log.Information(LogSourcePrefix + "_RxDataProcessor", () => string.Format("Read Cycle completed: {0}", UnslippedByte.ToHexString(false)), false);
                            UnfilteredPacketReceived?.Invoke(UnslippedByte, receiverPosition);
                            PacketReceived?.Invoke(UnslippedByte, receiverPosition);
                        }
                        else if ((UnslippedByte[0] == ACK) || (UnslippedByte[0] == NAK))
                        {   // ack/nak pkt to rcvd cmd?

                            // While a reset is pending, the first ACK or NAK decides the outcome
                            // and is not queued, so a command waiting now would not receive it.
                            if (ReceiverResetState == ResetState.Resetting)
                            {
                                if (UnslippedByte[0] == ACK)
                                {
                                    this.ReceiverResetState = ResetState.ResetOK;
                                    Log.Information(LogSourcePrefix + "_RxDataProcessor", "startup ack: " + UnslippedByte.ToHexString(false));
                                    if (this.IsMCReceiver)
                                    {
                                        if (this.receiverPosition == ReceiverPosition.Primary)
                                        {
                                            MC3Log.WriteMC3LogMessage(MC3LogSource.InfoMsg, "Primary receiver reset");
                                        }
                                        else if (this.receiverPosition == ReceiverPosition.MC3Right)
                                        {
                                            MC3Log.WriteMC3LogMessage(MC3LogSource.InfoMsg, "Right receiver reset"); }
                                            else if (this.receiverPosition == ReceiverPosition.MC3Left)
                                            {
                                                MC3Log.WriteMC3LogMessage(MC3LogSource.InfoMsg, "Left receiver reset");
                                            }
                                    }
                                }
                                else
                                {
                                    ReceiverResetState = ResetState.ResetFailed;
                                    Log.Error(LogSourcePrefix + "_RxDataProcessor", "startup NAK: " + UnslippedByte.ToHexString(false));
                                }
                                // After the reset reply the modem lines are set, any half-built
                                // SLIP frame and unread input are discarded, and the firmware text
                                // is taken from the driver; continue skips the rest of this
                                // packet.
                                CommPort.DtrEnable = false;
                                CommPort.RtsEnable = true;
                                SlipProcessor.ResetSlipPacket();
                                CommPort.DiscardInBuffer();
                                ImiFmwVersion = CommPort.FirmwareRevision;
                                continue;
                            }

                            try
                            {
                                UnfilteredPacketReceived?.Invoke(UnslippedByte, receiverPosition);
                                // The packet goes to the unfiltered callback first and then into
                                // the queue that WaitForAck polls.
                                lock (AckNakPackets) { AckNakPackets.Enqueue(UnslippedByte); }
                                Log.Information(LogSourcePrefix + "_RxDataProcessor", () => string.Format("ack/nak rcvd: {0}", UnslippedByte.ToHexString(false)), false);
                                if (IsMCReceiver)
                                {
                                    MC3Log.WriteMC3LogBytes(MC3LogSourceFromRcvr, UnslippedByte);
                                }
                                //Trim the queue if necessary to prevent a memory leak
                                lock (AckNakPackets)
                                {
                                    // One entry is dropped per add once the count exceeds the cap,
                                    // so the queue settles at ten items and keeps the newest.
                                    if (AckNakPackets.Count > MAX_ACKNAK_QUEUE)
                                    {
                                        AckNakPackets.Dequeue();
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Log.Error(LogSourcePrefix + "_RxDataProcessor", ex, "Exception queueing ack/nak response", false);
                            }
                        }

                        // Packets are reshaped to a common layout: 0x68 in byte 0, a length byte
                        // equal to total length minus two, a packet type in byte 2 and then the
                        // payload; packets with other first bytes, including ACK and NAK, get no
                        // reshaped form and stop here.
                        byte[] UnslippedAdjustedByte = null;
                        if (UnslippedByte[0] == 0x65)
                        {   // legacy msg rcvd?
                            // packet cmd type and length are not inserted; CE.NET wraps Radio Messages,
                            // so the SRead component does not include packet type and length in rcvd
                            // packets for Legacy Read or CWXR cmd
                            UnslippedAdjustedByte = new byte[UnslippedByte.Length + 1];
                            // Example: a 10-byte legacy packet becomes 11 bytes: 68, 09, 80, then
                            // the original bytes 2 through 9; original bytes 0 and 1 are replaced
                            // by the three header bytes.
                            UnslippedAdjustedByte[0] = 0x68;
                            UnslippedAdjustedByte[1] = (byte)(UnslippedAdjustedByte.Length - 2);
                            UnslippedAdjustedByte[2] = 0x80;
                            Array.Copy(UnslippedByte, 2, UnslippedAdjustedByte, 3, UnslippedAdjustedByte.Length - 3);
                        }
                        else if (UnslippedByte[0] == 0x69)
                        {   // data bundle rcvd?
                            // Bundle subtype 0x1E maps to packet type 138 (0x8A), and 0x1D maps to
                            // 130 (0x82) only while SendT25pkts is true; any other subtype, or
                            // 0x1D with the flag false, gets no reshaped form and the packet is
                            // dropped.
                            byte rcvdBundlecmd = UnslippedByte[2];
                            byte adjustedBundlePktCmdType = 0;
                            if (rcvdBundlecmd == 0x1E)
                            {
                                adjustedBundlePktCmdType = 138;
                            }
                            else if ((rcvdBundlecmd == 0x1D) && (SendT25pkts == true))
                            {
                                adjustedBundlePktCmdType = 130;
                            }
                            if (adjustedBundlePktCmdType != 0)
                            {
                                // packet type and length are not inserted here; the radio message wrapper will be wrapped by CE.Net
                                //  adjusting data bundle msg or dl scan data pkt to look like a Read Cycle pkt (0x80)
                                UnslippedAdjustedByte = new byte[UnslippedByte.Length + 1];
                                UnslippedAdjustedByte[0] = 0x68;
                                UnslippedAdjustedByte[1] = (byte)(UnslippedAdjustedByte.Length - 2);
                                UnslippedAdjustedByte[2] = adjustedBundlePktCmdType;
                                Array.Copy(UnslippedByte, 2, UnslippedAdjustedByte, 3, UnslippedAdjustedByte.Length - 3);
                             }
                        }
                        else if (UnslippedByte[0] == 0x68)
                        {    // Read cycle msg?
                             // already converted
                            UnslippedAdjustedByte = UnslippedByte;
                        }
                        else if (UnslippedByte[0] == 0x48)
                        {   // pass-thru (such as PnP) msg

                            // don't read bundle or interpret the message
                            UnslippedAdjustedByte = UnslippedByte;

                        }

                        if (UnslippedAdjustedByte != null)
                        {
                            bool shouldSendToApp = false;

                            // A length byte of 3 is logged as an ARM error message; the packet
                            // still goes through the type filter below.
                            if (UnslippedAdjustedByte[1] == 3)
                            {
                                Log.Error(LogSourcePrefix + "_RxDataProcessor", () => string.Format("Received ARM error msg: {0}", UnslippedByte.ToHexString(false)), false);
                            }

                            byte pktType;
                            // Pass-through packets carry their type one byte later, in byte 3; the
                            // reshaped packets carry it in byte 2.
                            if (UnslippedAdjustedByte[0] == 0x48)
                            {
                                pktType = UnslippedAdjustedByte[3];
                            }
                            else
                            {
                                pktType = UnslippedAdjustedByte[2];
                            }
                            // LastHeartBeat is refreshed for each packet that reaches this point,
                            // whether or not its type is forwarded.
                            LastHeartBeat = DateTime.UtcNow;
                            // SP_46XX support - receiver printing policy
                            // battery-powered MC3 version needs the same handling.
                            if ((pktType == 0x80) || ((pktType == 0x82) && (SendT25pkts == true)) ||
                                ((pktType == 0x98) && (SendT25pkts == true)) ||
                                ((pktType == 0x9C) && (SendT25pkts == true)) ||
                                (pktType == 0x8A) ||
                                (pktType == 0x94) ||
                                (pktType == 0x9A) ||
                                (pktType == 0xAA) ||
                                (pktType == 0xAB) ||
                                (pktType == 0xAC) ||
                                (pktType == 0xA5) ||
                                (pktType == 0xA7) ||
                                (pktType == 0xA9))
                            {
                                // Types 0x82, 0x98 and 0x9C pass only while SendT25pkts is true,
                                // which ConnectReceiver clears for non-primary receivers; the
                                // other listed types pass unconditionally and any unlisted type is
                                // not raised to the app.
                                shouldSendToApp = true;
                            }


                            if (IsMCReceiver)
                            {
                                // For MC receivers each reshaped packet except type 0x88 is
                                // mirrored to MC3Log.
                                if (pktType != 0x88)    // don't log heartbeat msgs from MC VDQ snapin receivers
                                {
                                    MC3Log.WriteMC3LogBytes(MC3LogSourceFromRcvr, UnslippedAdjustedByte);
                                }
                                // Type 9 packets on the primary receiver are also queued as
                                // MC3OperatingStatus items once ConnectReceiver has created the
                                // queue.
                                if ((pktType == 9) && (MC3OperatingStatusQueue != null) && (receiverPosition == ReceiverPosition.Primary))
                                {
                                    lock (MC3OperatingStatusQueueLockObj)
                                    {
                                        MC3OperatingStatusQueue.Enqueue(new MC3OperatingStatus(UnslippedAdjustedByte, receiverPosition));
                                    }
                                }
                            }
                            if (shouldSendToApp)
                            {
                                // The unfiltered callback gets the packet as unwrapped, while
                                // PacketReceived gets the reshaped form.
                                UnfilteredPacketReceived?.Invoke(UnslippedByte, receiverPosition);
                                PacketReceived?.Invoke(UnslippedAdjustedByte, receiverPosition);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(LogSourcePrefix + "_RxDataProcessor", ex, "Exception parsing rcvd msg", false);
                }
            }
        }


        /// <summary>
        /// sends a command to the SRead reader.
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="permitRadioMessageLog"></param>
        public void SendBytesToReceiver(byte[] buffer, bool permitRadioMessageLog = true)
        {
            // Nothing is sent and no error is raised when the port is closed or the driver is
            // gone.
            if (IsOpen == true)
            {

                // must not have multiple concurrent SendBytesToReceiver because otherwise can
                // get mixed up bytes in the io handler
                lock (SendBytesLockObj)
                {

                    if (permitRadioMessageLog)
                    {
                        Log.Verbose(LogSourcePrefix + "_SendCommand", () =>
                        {
                            string hex = buffer.ToHexString(false);
                            // The hex text is cut to 99 characters, and ... is appended once the
                            // buffer exceeds 33 bytes.
                            return string.Format("Sending cmd: {0}{1}", hex.Substring(0, Math.Min(99, hex.Length)), buffer.Length > 33 ? "..." : "");
                        }, false);
                    }
                    else
                    {
                        // With radio logging turned off, the message shows only the first four
                        // bytes, byte 0 as a character and byte 2 in hex.
                        Log.Verbose(LogSourcePrefix + "_SendCommand", () => string.Format("Sending cmd: {0} {1} {2} {3}", (char)buffer[0], buffer[1], string.Format("{0:X}", buffer[2]), buffer[3]), false);
                    }





                    // SLIP wrapping is applied only while the Tx half is framed, and MC3Log
                    // records the bytes before wrapping; in Tx pass-through mode the bytes go out
                    // unchanged and are not written to MC3Log.
                    if ((SerialFramingMode == SerialFramingProtocolState.TxSlipFraming_RxPassThrough) ||
                        (SerialFramingMode == SerialFramingProtocolState.TxSlipFraming_RxSlipFraming))
                    {
                        if (IsMCReceiver)
                        {
                            MC3Log.WriteMC3LogBytes(MC3LogSourceToRcvr, buffer);
                        }
                        buffer = SlipProtocol.SlipWrap(buffer);
                    }

                    // The write happens inside the send lock, so bytes from concurrent callers do
                    // not interleave on the port.
                    CommPort.Write(buffer, 0, buffer.Length);


                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="Cmd"></param>
        /// <param name="TimeoutMs"></param>
        /// <param name="permitRadioMessageLog"></param>
        /// <returns></returns>
        internal byte[] SendCmdAwaitOneResponse(byte[] Cmd, int TimeoutMs, bool permitRadioMessageLog = true)
        {
            // RadioCmdLockObj pairs each command with one reply: while one caller waits, another
            // cannot clear the queue or send a command through this method.
            lock (RadioCmdLockObj)
            {
                // Clearing before sending drops stale or unsolicited ACK/NAK packets, so the first
                // one dequeued afterwards is taken as this command's reply.
                lock (AckNakPackets) { AckNakPackets.Clear(); }
                SendBytesToReceiver(Cmd, permitRadioMessageLog);
                // Returns null when no ACK or NAK arrives within TimeoutMs; the callers in this
                // class check for null before indexing the reply.
                byte[] RetPacket = WaitForAck(TimeoutMs);
                if (permitRadioMessageLog)
                {
                    Log.Information(LogSourcePrefix + "_SendCommand", () => string.Format("Receive rsp: {0}", RetPacket.ToHexString(false)), true);
                }



                return RetPacket;
            }
        }


        /// <summary>
        /// A sleep method that rocks instead of just "Thread.Sleep(500);"
        /// </summary>
        public void MySleep(Int32 ms)
        {
            // Blocks the calling thread for ms milliseconds by waiting on an event that nothing
            // signals, then disposes the event.
            ManualResetEvent manResetEvent = new ManualResetEvent(false);
            ManualResetEvent[] manResetEvents = { manResetEvent };
            manResetEvent.WaitOne((Int32)(ms));
            manResetEvent.Dispose();
        }

        /// <summary>
        /// This method implements retries for waiting for a response.
        /// </summary>
        /// <param name="TimeoutMs"></param>
        /// <returns></returns>
        internal byte[] WaitForAck(int TimeoutMs)
        {
            // Polls the queue every 10 ms, reusing MAX_ACKNAK_QUEUE as the interval, until an ACK
            // or NAK is dequeued or the time runs out, and returns null on timeout; dequeued
            // packets that are neither are discarded.
            byte[] RspMsg = null;
            int StartTickCount = Environment.TickCount;

            //Timeout for now... Might increase the timeout if it is
            //taking a long time to bring the radio in and out of retry mode.
            while ((RspMsg == null) && (StartTickCount + TimeoutMs > Environment.TickCount))
            {
                MySleep(MAX_ACKNAK_QUEUE);
                // AckNakPackets is filled on the receive thread, so the count check and the
                // dequeue here are made under the queue's lock.
                byte[] pkt = null;
                lock (AckNakPackets)
                {
                    if (AckNakPackets.Count > 0)
                    {
                        pkt = AckNakPackets.Dequeue();
                    }
                }
                if (pkt != null)
                {
                    if (pkt.Length == 0)
                    {
                        continue;
                    }
                    if ((pkt[0] == ACK) || (pkt[0] == NAK))
                    {
                        RspMsg = pkt;
                    }
                }

            }
            return RspMsg;

        }

        internal byte? WaitForPassThruByte(int timeoutMs)
        {
            // Polls every 2 ms until a pass-through byte is queued or TimeoutOccurred reports
            // expiry, then dequeues one byte under the lock; returns null when the buffer is still
            // empty.
            int StartTickCount = Environment.TickCount;

            while (PassThruBuffer.Count == 0)
            {
                if (TimeoutOccurred(StartTickCount, timeoutMs))
                {
                    break;
                }
                MySleep(2);
            }
            byte rcvdByte;
            lock (PassThruBuffer)
            {
                // The count is checked again under the lock because the wait loop read it without
                // locking.
                if (PassThruBuffer.Count == 0)
                {
                    return null;
                }

                rcvdByte = PassThruBuffer.Dequeue();
            }
            Log.Verbose(LogSourcePrefix + "_WaitForPassThruByte", "received " + rcvdByte.ToString("x2"));
            return rcvdByte;

        }

        bool TimeoutOccurred(int StartingTickCount, int TimeoutMs)
        {
            // The deadline is start plus timeout; e.g. start 1000 and timeout 500 give 1500, and
            // the check turns true once the tick count passes 1500.
            Int32 TargetTimeoutTickCount = StartingTickCount + TimeoutMs;
            Boolean TickCountCeilingCrossed = false;

            // A deadline smaller than the start means the int sum wrapped; e.g. start int.MaxValue
            // - 100 with timeout 500 gives a deadline of int.MinValue + 399.
            if (TargetTimeoutTickCount < StartingTickCount)
            {
                TickCountCeilingCrossed = true;
            }

            int CurrentTickCount = Environment.TickCount;
            if (TickCountCeilingCrossed == true)
            {
                // In the wrapped case the tick count must itself have wrapped below the start and
                // then passed the deadline.
                if ((CurrentTickCount < StartingTickCount) && (CurrentTickCount > TargetTimeoutTickCount))
                {
                    return true;
                }
            }
            else
            {
                if (CurrentTickCount > TargetTimeoutTickCount)
                {
                    return true;
                }
                // Without a wrapped deadline, a tick count that has dropped below the start,
                // because Environment.TickCount wrapped during the wait, also counts as expired.
                if (CurrentTickCount < StartingTickCount)
                {
                    return true;
                }
            }

            return false;
        }

        #endregion

        #region Convenience and Interface Oriented Methods

        /// <summary>
        /// Same test as IsOpen.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                return (CommPort != null) && CommPort.IsOpen;
            }
        }

        /// <summary>
        /// Closes the port but keeps the driver, so ConnectReceiver can open it again.
        /// </summary>
        public void DisconnectReceiver()
        {
            ClosePort();

        }

        /// <summary>
        /// Closes, disposes and drops the driver; afterwards IsOpen is false, so sends are skipped.
        /// </summary>
        public void Dispose()
        {
            ClosePort();
            if (CommPort != null)
            {
                CommPort.Dispose();
                CommPort = null;
            }
        }

        private void ClosePort()
        {

            if (CommPort == null)
            {
                return;
            }

            // Close errors are logged and swallowed so Dispose still goes on to dispose the
            // driver.
            if (CommPort.IsOpen == true)
            {
                try
                {

                    CommPort.Close();
                }
                catch (Exception ex)
                {
                    Log.Error(LogSourcePrefix + "_Disconnect", ex, "exception closing port: " + ex.Message, false);
                }
            }

        }

        #endregion

        // parses the message received by a 347 CF board during the BOOTLOADER command
        private void ParseRedBootMsg()
        {
            // Reads the boot-loader text collected in UnslippedData, sets TwoWaySupported from it
            // and sizes the flash from the ending address to pick BoardType; RedBootParsed is set
            // only when no error remains, so a failed parse is tried again at the next frame
            // start.
            bool Error = false;
            UInt32 FlashEndingAddress = 0;

            TwoWaySupported = false;

            BoardType = 0;

            // The bytes are decoded as UTF-8 and lower-cased so the hex pattern and the jffs2
            // check match regardless of case.
            string MessageReceived = System.Text.Encoding.UTF8.GetString(UnslippedData.ToArray(), 0, UnslippedData.Count);
            MessageReceived = MessageReceived.ToLower();
            TwoWaySupported = MessageReceived.Contains("jffs2");

            // check for presence of something like "0x40000000 - 0x42000000, 31872 "
            Regex r = new Regex("0x(\\d+)(\\W*)-(\\W*)0x([0-9a-f]+), (\\d+) ");


            if (MessageReceived.Length < 30)
            {
                Error = true;
                Log.Error(LogSourcePrefix + "_ParseRedbootMsg", "RedBoot msg too short");
            }

            // Group 4 holds the hex digits of the ending address; e.g. 0x40000000 - 0x42000000,
            // 31872 yields 42000000, parsed as 0x42000000.
            Match m = r.Match(MessageReceived);
            if (m.Groups.Count != 6)
            {
                Error = true;
                Log.Error(LogSourcePrefix + "_ParseRedbootMsg", "Failed to parse RedBoot");
            }
            else
            {
                Error = !(UInt32.TryParse(m.Groups[4].Value, System.Globalization.NumberStyles.HexNumber, null, out FlashEndingAddress));
                if (Error)
                {
                    Log.Error(LogSourcePrefix + "_ParseRedbootMsg", "Failed to parse hex value");
                }

            }

            // An ending address at or below 0x10000000 is an error and clears TwoWaySupported.
            if ((!Error) && (FlashEndingAddress <= 0x10000000))
            {
                Error = true;
                TwoWaySupported = false;   // 320 board does not have flash memory, at least not enough to store 2-way firmware
                Log.Error(LogSourcePrefix + "_ParseRedbootMsg", "Flash ending address too small in RedBoot info");
            }

            if (!Error)
            {
                // The size is end + 1 - 0x10000000; e.g. 0x42000000 gives 0x32000001, at least
                // 0x2000000, so BoardType becomes 1, while an end of 0x101FFFFF gives 0x200000,
                // below the limit, so BoardType stays 0 and a 320 board is logged.
                FlashEndingAddress = FlashEndingAddress + 1 - 0x10000000;
                if (FlashEndingAddress >= 0x2000000)
                {
                    BoardType = 1;
                    Log.Information(LogSourcePrefix + "_ParseRedbootMsg", "347 board detected for rcvr " + this.receiverPosition.ToString());
                }
                else
                {
                    Log.Information(LogSourcePrefix + "_ParseRedbootMsg", "320 board detected for rcvr " + this.receiverPosition.ToString());
                }
            }

            if (!Error)
            {
                this.RedBootParsed = true;
            }
        }

        #region Event Handler

        private void Comm_ErrorReceived(object sender, SerialPortError e)
        {
            // Only logs; the error value passed by the driver is not inspected.
            Log.Error(LogSourcePrefix + "_CommErrorRcvd", "Received error from comm object");
        }

        #endregion

        #region Connect Receiver
        /// <summary>
        /// Runs only when the port is closed: it resets the per-receiver settings, classifies the
        /// receiver from the port name, marks the reset as pending and then opens the port; calling
        /// it while open changes nothing.
        /// </summary>
        public void ConnectReceiver(string CommPortID)
        {

            if (IsOpen == false)
            {
                _PortName = CommPortID;

                // Timeouts and baud rate are applied before opening; BaudRate is 115200 from the
                // constructor unless a caller changed it.
                CommPort.ReadTimeout = 5000;
                CommPort.PortName = PortName;
                CommPort.BaudRate = BaudRate;
                CommPort.WriteTimeout = 1000;
                // Clearing here drops replies left from a previous connection.
                AckNakPackets.Clear();
                HasBattery = true;
                IsMCReceiver = false;
                receiverPosition = ReceiverPosition.Primary;
                MC3LogSourceFromRcvr = MC3LogSource.MsgFromPrimary;
                MC3LogSourceToRcvr = MC3LogSource.MsgToPrimary;
                MC3ReceiverName = "Primary";
                SendT25pkts = true;
                // restricted to the SRHH main - CE.NET needs to keep sending cwxr until it confirms 900 MHz MC3 port is ready
                if (commType == CommunicationType.RS232)
                {
                    // On RS-232, three port-name prefixes mark a receiver without a battery; all
                    // other ports, including every non-RS-232 link, keep HasBattery true.
                    if (CommPortID.StartsWith("SRHH Main") || CommPortID.StartsWith("HHSR Main") || CommPortID.StartsWith("Super Raptor"))
                    {
                        this.HasBattery = false;
                    }

                }
                if (this.HasBattery == false)
                {
                    // Of those, the third prefix marks an MC receiver; two exact names select the
                    // right and left positions, and any other name with that prefix stays primary.
                    if (CommPortID.StartsWith("Super Raptor"))
                    {
                        this.IsMCReceiver = true;
                        if (PortName == "Super Raptor2")
                        {
                            this.receiverPosition = ReceiverPosition.MC3Right;
                            this.MC3LogSourceFromRcvr = MC3LogSource.MsgFromRight;
                            this.MC3LogSourceToRcvr = MC3LogSource.MsgToRight;
                            this.MC3ReceiverName = "Right";
                            LogSourcePrefix = "RightSerialPortHandler";
                            MC3Log.WriteMC3LogMessage(MC3LogSource.InfoMsg, "Opening comm port for right receiver");
                        }
                        else if (PortName == "Super Raptor3")
                        {
                            this.receiverPosition = ReceiverPosition.MC3Left;
                            this.MC3LogSourceFromRcvr = MC3LogSource.MsgFromLeft;
                            this.MC3LogSourceToRcvr = MC3LogSource.MsgToLeft;
                            this.MC3ReceiverName = "Left";
                            LogSourcePrefix = "LeftSerialPortHandler";
                            MC3Log.WriteMC3LogMessage(MC3LogSource.InfoMsg, "Opening comm port for left receiver");
                        }
                        else
                        {
                            // primary receiver already set accordingly by above code.
                            MC3Log.WriteMC3LogMessage(MC3LogSource.InfoMsg, "Opening comm port for primary receiver");
                        }
                    }

                }
                else
                {
                    // Battery receivers skip boot-text parsing: board type 1 and two-way support
                    // are assumed.
                    this.RedBootParsed = true;
                    this.BoardType = 1;
                    this.TwoWaySupported = true;
                }
                // Only the MC primary gets a fresh operating-status queue, replacing any earlier
                // one.
                if ((IsMCReceiver) && (receiverPosition == ReceiverPosition.Primary))
                {
                    this.MC3OperatingStatusQueue = new Queue<MC3OperatingStatus>();
                    if (MC3OperatingStatusQueueLockObj == null)
                    {
                        MC3OperatingStatusQueueLockObj = new object();
                    }
                }

                // Non-primary receivers do not forward the packet types gated by SendT25pkts.
                if (this.receiverPosition != ReceiverPosition.Primary)
                {
                    this.SendT25pkts = false;
                }



                // Resetting is set before Open so the first ACK or NAK arriving after the port
                // opens is taken as the reset reply and not as a command response.
                this.ReceiverResetState = ResetState.Resetting;

                CommPort.Open();

            }
        }
        #endregion
        #region ChoiceConnect
        /// <summary>
        /// On Android with a port name starting IMR or USB, opens the port if needed, waits for an
        /// initial reply, then sends the device-type query and casts byte 3 of the ACK to
        /// RadioType; on other platforms or ports, or on any error, it returns Unknown.
        /// </summary>
        internal RadioType GetRadioType(Platform platform, String port)
        {
            RadioType PipDevice = RadioType.Unknown; //correct for Auto Detect COMM
            bool startRad = false;
            try
            {
                if (platform.PlatformId == PlatformId.Android)
                {
                    if ((port.StartsWith("IMR")) || (port.StartsWith("USB")))
                    {
                        // Opening here goes straight to the driver, bypassing ConnectReceiver, so
                        // the position, reset state and MC settings from any previous connect stay
                        // as they are; startRad records that this method opened the port.
                        if (this.IsOpen == false)
                        {
                            startRad = true;
                            CommPort.PortName = port;
                            CommPort.ReadTimeout = 5000;
                            CommPort.BaudRate = BaudRate;
                            CommPort.WriteTimeout = 1000;
                            CommPort.Open();
                        }
                        byte[] ImiDeviceTypeCmd = { (byte)'H', 2, 1, 8 };

                        // response is stored in AckNakPackets
                        if (port.StartsWith("IMR"))
                        {
                            // The result is discarded; this only waits up to 20000 ms on IMR
                            // ports, or 1000 ms otherwise, for a first ACK or NAK, and
                            // SendCmdAwaitOneResponse clears the queue before sending anyway.
                            WaitForAck(20000);
                        }
                        else
                        {
                            WaitForAck(1000);
                        }
                        byte[] ImiDeviceTypeResponse = SendCmdAwaitOneResponse(ImiDeviceTypeCmd, 1000);

                        if (ImiDeviceTypeResponse == null)
                        {
                            // A missing or NAK reply throws, which the catch below turns into a
                            // logged error and an Unknown result.
                            throw new InvalidOperationException(string.Format("Error getting board type for Radio {0}", this.PortName));
                        }

                        if (ImiDeviceTypeResponse[0] != ACK)
                        {
                            throw new InvalidOperationException(string.Format("NAK getting board type for Radio {0}", this.PortName));
                        }
                        PipDevice = (RadioType)ImiDeviceTypeResponse[3];
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error("ChoiceConnectRadio", ex.Message);
            }
            finally
            {
                // The port is closed again only if this method opened it, so a connection the
                // caller already had open stays open.
                if (startRad)
                {
                    ClosePort();
                }
            }
            return PipDevice;
        }
        #endregion

    }
}
