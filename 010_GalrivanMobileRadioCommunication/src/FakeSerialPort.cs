/*
 * Simulates a radio serial link in memory for tests. Write takes the host's SLIP-framed commands,
 * unescapes them, checks each command's length byte and passes it to a handler that queues canned
 * replies. Replies go through SendData, which SLIP-escapes them into a locked read buffer and
 * raises DataReceived; the host then drains that buffer with Read or ReadByte. Readings, check
 * responses and program responses are scripted beforehand through the static Add methods into
 * lists that every instance shares. An R 0x22 command starts a background loop that releases
 * readings by delay until an R 0x07 command or Close, while certain # commands release check and
 * program responses per endpoint.
 */
namespace Galrivan.Mobile.Radio.Communication.SRead.Simulator
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Galrivan.Mobile.Radio;
    using Galrivan.Mobile.Radio.Communication.SRead.CheckProgram;
    using Galrivan.Mobile.Radio.Communication.SRead.Endpoints;
    using Galrivan.Mobile.Radio.Communication.SRead.Simulator.PnapiExtensions;
    using Galrivan.Mobile.Radio.Diagnostics;
    using Galrivan.Mobile.Radio.SRead;

    /// <summary>
    /// Implements ISerialPort without hardware. Most scenario state (queued packets, cancel flags,
    /// wakeup and read flags) is static, so a test has to script it before the port is opened, and
    /// one test's leftovers stay until ClearExpectedReadings is called.
    /// </summary>
    public class FakeSerialPort : ISerialPort
    {
        #region Private Types

        /// <summary>
        /// Holds a scripted reading plus its release bookkeeping. Delay is measured in milliseconds
        /// from the start of the reading loop, and Sent keeps the loop from releasing the packet
        /// twice.
        /// </summary>
        private class FakeSReadPacket
        {
            public FakeSReadPacket(SReadPacket packet, int delay, Byte tone = 0x07)
            {
                Packet = packet;
                Delay = delay;
                // AddExpectedReading's default passes 0x07 here and AddExpectedResponse passes 0;
                // the byte is converted by the getWakeupTone extension.
                Tone = tone.getWakeupTone();
            }

            public SReadPacket Packet { get; private set; }

            public int Delay { get; private set; }

            public bool Sent { get; set; }

            /// <summary>
            /// A two-way response: it goes out only once the host has asked its endpoint for it
            /// (Asked), as an endpoint answers only the command the radio sends it.
            /// </summary>
            public bool AwaitsRequest { get; set; }

            /// <summary>
            /// Set by ProcessRDCommand when the host asks for this response, and cleared again by
            /// the reading loop once the packet has gone out, so each request releases the packet
            /// at most once.
            /// </summary>
            public bool Asked { get; set; }

            public WakeupTone Tone { get; set; }

            public static implicit operator SReadPacket(FakeSReadPacket fake)
            {
                return fake.Packet;
            }

            /// <summary>
            /// Wraps the packet data between two 0xC0 END bytes. SendData later escapes only the
            /// bytes between the first and last, so these delimiters stay intact.
            /// </summary>
            public List<byte> ToByteList()
            {
                List<byte> list = Packet.Data.ToList();
                list.Insert(0, (byte)0xc0);
                list.Add((byte)0xc0);
                return list;
            }
        }

        /// <summary>
        /// Scripted reply to a check request. Sent records whether the SCM reading that precedes
        /// the first reply has already been queued, which changes the reply delay that
        /// ProcessAXCommand computes.
        /// </summary>
        private class FakeCheckResponse
        {
            public FakeCheckResponse(CheckResponse response, CheckProgramCode result, int delay)
            {
                Packet = response;
                Delay = delay;
                Result = result;
            }

            public CheckResponse Packet { get; private set; }

            public int Delay { get; private set; }

            public bool Sent { get; set; }

            public CheckProgramCode Result { get; set; }

            public static implicit operator CheckResponse(FakeCheckResponse fake)
            {
                return fake.Packet;
            }
        }

        /// <summary>
        /// Scripted reply to a program request. Sent is used by ProcessAXCommand in the same way as
        /// for check responses.
        /// </summary>
        private class FakeProgramResponse
        {
            public FakeProgramResponse(ProgramResponse response, CheckProgramCode result, int delay)
            {
                Packet = response;
                Delay = delay;
                Result = result;
            }

            public ProgramResponse Packet { get; private set; }

            public int Delay { get; private set; }

            public bool Sent { get; set; }

            public CheckProgramCode Result { get; set; }

            public static implicit operator ProgramResponse(FakeProgramResponse fake)
            {
                return fake.Packet;
            }
        }

        #endregion

        #region Private Variables

        /// <summary>
        /// Bytes waiting for the host. SendData replaces the list with a new concatenated one, and
        /// Read and ReadByte remove bytes from the front; both happen only under RxBufferLock
        /// because replies arrive from background tasks.
        /// </summary>
        private List<byte> ReadBuffer = new List<byte>();

        /// <summary>
        /// Guards ReadBuffer and BytesToRead together, so the count always matches the list length
        /// seen by readers.
        /// </summary>
        private object RxBufferLock = new object();

        /// <summary>
        /// While true, Write skips SLIP decoding and the open check, and treats each buffer as a
        /// raw block handled by ProcessPassThruBytes.
        /// </summary>
        protected bool passThruMode;

        /// <summary>
        /// Set by the first 133-byte block in pass-thru mode. 1024-byte blocks and the end byte are
        /// accepted only after it is set.
        /// </summary>
        protected bool zeroBlockReceived;

        protected RadioType RadioType = RadioType.MC3;

        /// <summary>
        /// Readings released by the reading loop, in insertion order, shared by all instances.
        /// </summary>
        private static List<FakeSReadPacket> PacketsToRead = new List<FakeSReadPacket>();

        private static List<FakeCheckResponse> CheckResponsesToRead = new List<FakeCheckResponse>();

        private static List<FakeProgramResponse> ProgramResponsesToRead = new List<FakeProgramResponse>();

        /// <summary>
        /// Set by R 0x07 and cleared by R 0x22. The reading loop polls it every 2 ms to decide when
        /// to stop.
        /// </summary>
        private static bool R22CancelRequested = false;

        /// <summary>
        /// SLIP framing bytes: END delimits a frame, and inside a frame END and ESC are sent as ESC
        /// followed by ESC_END or ESC_ESC.
        /// </summary>
        private const byte SLIP_END = 0xC0;
        private const byte SLIP_ESC = 0xDB;
        private const byte SLIP_ESC_END = 0xDC;
        private const byte SLIP_ESC_ESC = 0xDD;

        #endregion

        #region Public Properties

        /// <summary>
        /// Open blocks the calling thread for this many milliseconds before it connects.
        /// </summary>
        public static int OpenDelayMilliSec { get; set; } = 0;

        public static bool SimulateBLEDisconnect { get; set; } = false;

        /// <summary>
        /// Set once the reading loop exits, and set directly by R 0x07.
        /// </summary>
        public static bool R22Canceled { get; private set; }

        /// <summary>
        /// Updated by a valid H 0x0C command with the carrier frequency and tone, and marked
        /// enabled.
        /// </summary>
        public static SReadRadio.WakeupTransmitterConfiguration WakeupConfig { get; set; } = new SReadRadio.WakeupTransmitterConfiguration();

        public virtual Action<string, string> BLEDeviceDiscovered { get; set; }

        public virtual Action<bool> BLEDisconnected { get; set; }

        public virtual Action BLEScanStopped { get; set; }

        public byte? BatteryLevel
        {
            get;
            private set;
        }

        public int BaudRate
        {
            get;
            set;
        }

        /// <summary>
        /// Count of unread bytes in ReadBuffer, kept in step with the list under RxBufferLock.
        /// </summary>
        public int BytesToRead { get; protected set; }

        public ConnectionState connection_state { get; protected set; }

        public Action<object> DataReceived
        {
            get;
            set;
        }

        public bool DtrEnable
        {
            get;
            set;
        }

        public Action<object, SerialPortError> ErrorReceived
        {
            get;
            set;
        }

        public string FirmwareRevision { get; protected set; }

        public bool IsOpen { get; protected set; }

        public string ModelNumber
        {
            get;
            private set;
        }

        public string PortName
        {
            get;
            set;
        }

        public int ReadBufferSize
        {
            get;
            set;
        }

        public int ReadTimeout
        {
            get;
            set;
        }

        public int ReceivedBytesThreshold
        {
            get;
            set;
        }

        public bool RtsEnable
        {
            get;
            set;
        }

        public string SerialNumber
        {
            get;
            private set;
        }

        /// <summary>
        /// When true, Open sends the multi-line startup text before its ACK frame, so the host
        /// reads that text first.
        /// </summary>
        public static bool TwoWaySupported { get; set; } = true;

        private static bool m_WakeupTxIsOn = false;

        public static bool WakeupTxIsOn
        {
            get
            {
                return m_WakeupTxIsOn;
            }

            // Raises WakeupTxTurnedOn or WakeupTxTurnedOff only when the value actually changes,
            // with a null sender because the events are static; setting the same value twice fires
            // nothing.
            protected set
            {
                if (m_WakeupTxIsOn == value)
                {
                    //No Change
                    return;
                }

                m_WakeupTxIsOn = value;
                if (m_WakeupTxIsOn)
                {
                    WakeupTxTurnedOn?.Invoke(null, EventArgs.Empty);
                    return;
                }

                WakeupTxTurnedOff?.Invoke(null, EventArgs.Empty);
            }
        }

        private static bool m_ReadIsOn = false;

        /// <summary>
        /// Same change-only event logic as WakeupTxIsOn. R 0x22 sets it, and R 0x07 and H 0x06
        /// clear it.
        /// </summary>
        public static bool ReadIsOn
        {
            get
            {
                return m_ReadIsOn;
            }

            private set
            {
                if (m_ReadIsOn == value)
                {
                    //No Change
                    return;
                }

                m_ReadIsOn = value;
                if (m_ReadIsOn)
                {
                    ReadTurnedOn?.Invoke(null, EventArgs.Empty);
                    return;
                }

                ReadTurnedOff?.Invoke(null, EventArgs.Empty);
            }
        }

        public int WriteTimeout
        {
            get;
            set;
        }

        #endregion

        #region Public Events

        public static event EventHandler WakeupTxTurnedOn;

        public static event EventHandler WakeupTxTurnedOff;

        public static event EventHandler ReadTurnedOn;

        public static event EventHandler ReadTurnedOff;

        #endregion

        #region Public Static Methods

        /// <summary>
        /// With allowDuplicates false, the packet is dropped when any queued packet has the same
        /// EndpointType and endpoint id, whether or not that packet was already sent.
        /// </summary>
        public static void AddExpectedReading(SReadPacket packet, int delay, Byte tone = 0x07, bool allowDuplicates = true)
        {
            if (allowDuplicates || !PacketsToRead.Any(item => item.Packet.EndpointType == packet.EndpointType
                                                        && item.Packet.GetEndpointId() == packet.GetEndpointId()))
            {
                PacketsToRead.Add(new FakeSReadPacket(packet, delay, tone));
                Log.Information(nameof(FakeSerialPort), string.Format("Added packet; ertID = {0}; pkt type = {1}", packet.EndpointID, packet.PacketType));
            }
        }

        /// <summary>
        /// The response is released later by a # command whose endpoint id matches; only the first
        /// match in insertion order is used.
        /// </summary>
        public static void AddExpectedReading(CheckResponse packet, CheckProgramCode result, int delay)
        {
            CheckResponsesToRead.Add(new FakeCheckResponse(packet, result, delay));
            Log.Information(nameof(FakeSerialPort), string.Format("Added check response; ertID = {0}; ertType = {1}", packet.EndpointId, packet.EndpointType));
        }

        public static void AddExpectedResponse(ProgramResponse packet, CheckProgramCode result, int delay)
        {
            ProgramResponsesToRead.Add(new FakeProgramResponse(packet, result, delay));
            Log.Information(nameof(FakeSerialPort), string.Format("Added program response; ertID = {0}; ertType = {1}", packet.EndpointId, packet.EndpointType));
        }

        /// <summary>
        /// Queues into the same program-response list as AddExpectedResponse(ProgramResponse, ...),
        /// so the two calls have the same effect.
        /// </summary>
        public static void AddExpectedReading(ProgramResponse packet, CheckProgramCode result, int delay)
        {
            ProgramResponsesToRead.Add(new FakeProgramResponse(packet, result, delay));
            Log.Information(nameof(FakeSerialPort), string.Format("Added check response; ertID = {0}; ertType = {1}", packet.EndpointId, packet.EndpointType));
        }

        /// <summary>
        /// Queues a two-way reply: tone 0, and AwaitsRequest set so that the reading loop holds it
        /// until an R 0x0D request for its endpoint and sequence number marks it Asked.
        /// </summary>
        public static void AddExpectedResponse(SReadPacket packet, int delay)
        {
            PacketsToRead.Add(new FakeSReadPacket(packet, delay, 0) { AwaitsRequest = true });
            Log.Information(nameof(FakeSerialPort), string.Format("Added response packet; ertID = {0}; pkt type = {1}", packet.EndpointID, packet.PacketType));
        }

        /// <summary>
        /// Removes only the first packet whose base endpoint type and endpoint id match; other
        /// duplicates stay queued, and when nothing matches it does nothing.
        /// </summary>
        public static void RemoveExpectedReading(EndpointType endpointType, uint endpointId)
        {
            int packetIndex = PacketsToRead.FindIndex(item => (EndpointType)item.Packet.EndpointBaseType == endpointType
                                                        && item.Packet.GetEndpointId() == endpointId);
            if (packetIndex >= 0)
            {
                PacketsToRead.RemoveAt(packetIndex);
            }
        }

        /// <summary>
        /// Empties all three static scripts; it does not touch the flags or a reading loop that is
        /// already running.
        /// </summary>
        public static void ClearExpectedReadings()
        {
            PacketsToRead.Clear();
            CheckResponsesToRead.Clear();
            ProgramResponsesToRead.Clear();
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Acknowledges most handled commands. The frame already has its END bytes, and SendData
        /// leaves the first and last bytes unescaped.
        /// </summary>
        internal void SendAck()
        {
            // ACK message: 0xC0 0x06 0x00 0xC0
            SendData(new List<byte> { 0xC0, 0x06, 0x00, 0xC0 });
        }

        internal void SendNak()
        {
            // NAK message: 0xC0 0x15 0x00 0xC0
            SendData(new List<byte> { 0xC0, 0x15, 0x00, 0xC0 });
        }

        /// <summary>
        /// Simulates the two-way capable startup output that Open sends, as plain bytes rather than
        /// a SLIP frame.
        /// </summary>
        internal void SendJFFS2()
        {
            // jffs2 device starting message
            // "jffs2" message: 0x6A 0x66 0x66 0x73 0x32
            SendData(new List<byte> { 0x6A, 0x66, 0x66, 0x73, 0x32 });

            // CR LF, plus more stuff
            SendData(new List<byte> { 0x0D, 0x0A, 0x46, 0x4C, 0x41, 0x53, 0x48, 0x3A, 0x20, 0x30, 0x78, 0x31, 0x30, 0x30,
                0x30, 0x30, 0x30, 0x30, 0x30, 0x20, 0x2D, 0x20, 0x30, 0x78, 0x31, 0x32, 0x30, 0x30, 0x30, 0x30,
                0x30, 0x30, 0x2C, 0x20, 0x32, 0x35, 0x36, 0x20, 0x62, 0x6C, 0x6F, 0x63, 0x6B, 0x73, 0x20, 0x6F, 0x66,
                0x20, 0x30, 0x78, 0x30, 0x30, 0x30, 0x32, 0x30, 0x30, 0x30, 0x30, 0x20, 0x62, 0x79, 0x74, 0x65, 0x73,
                0x20, 0x65, 0x61, 0x63, 0x68, 0x2E, 0x0D, 0x0A });
        }

        /// <summary>
        /// Escapes the caller's list in place, so a list passed here is changed. An empty list
        /// returns early: no timestamp update and no DataReceived.
        /// </summary>
        internal void SendData(List<byte> data)
        {
            if (data.Count == 0)
            {
                return;
            }

            this.LastRxTime = DateTime.UtcNow;

            // ESC has to be escaped before END. Otherwise the ESC bytes inserted for END would be
            // escaped again; for example C0 05 C0 07 C0 correctly becomes C0 05 DB DC 07 C0.
            EscapeSlipFrame(data, SLIP_ESC, SLIP_ESC, SLIP_ESC_ESC);
            EscapeSlipFrame(data, SLIP_END, SLIP_ESC, SLIP_ESC_END);

            // The count and the buffer change under one lock, so a concurrent Read never sees a
            // count larger than the list.
            lock (RxBufferLock)
            {
                BytesToRead += data.Count();
                ReadBuffer = ReadBuffer.Concat(data).ToList();
            }

            DataReceived?.Invoke(this);
        }

        /// <summary>
        /// Appends the bytes after a blocking wait, with no SLIP escaping and no LastRxTime update.
        /// Pass-thru handshakes use this so that single raw bytes reach the host unchanged.
        /// </summary>
        internal void SendDelayedBytes(List<byte> data, int delayMs)
        {
            if (data.Count == 0)
            {
                return;
            }

            MySleep(delayMs);
            
            lock (RxBufferLock)
            {
                BytesToRead += data.Count();
                ReadBuffer = ReadBuffer.Concat(data).ToList();
            }

            if (DataReceived != null)
            {
                DataReceived(this);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Replaces each interior occurrence of original with the two bytes replace1, replace2. The
        /// search starts at index 1 and stops before the last index, so the framing bytes at both
        /// ends are never escaped.
        /// </summary>
        private void EscapeSlipFrame(List<byte> data, byte original, byte replace1, byte replace2)
        {
            // Searching from i + 1 after the insert lands on the inserted replace2, which differs
            // from original in both calls, so the loop moves past it; Count is read again on each
            // pass because the list grows.
            for (int i = data.IndexOf(original, 1); i > -1 && i < data.Count() - 1; i = data.IndexOf(original, i + 1))
            {
                data[i] = replace1;
                data.Insert(i + 1, replace2);
            }
        }

        /// <summary>
        /// Drops the first and last bytes as frame delimiters without checking them, and decodes
        /// the escape pairs in between. A frame shorter than 3 bytes yields an empty list.
        /// </summary>
        private List<byte> UnescapeSlipFramedMsg(byte[] msg)
        {
            var unescapedData = new List<byte>();

            for (int i = 1; i < msg.Length - 1; i++)
            {
                var chr = msg[i];
                if (chr == SLIP_ESC)
                {
                    // Takes the byte after ESC. If ESC is the last interior byte, this reads the
                    // closing delimiter and throws, because that byte is neither ESC_END nor
                    // ESC_ESC.
                    i++;
                    chr = msg[i];

                    if (chr == SLIP_ESC_END)
                    {
                        unescapedData.Add(SLIP_END);
                    }
                    else if (chr == SLIP_ESC_ESC)
                    {
                        unescapedData.Add(SLIP_ESC);
                    }
                    else
                    {
                        throw new InvalidOperationException("Invalid SLIP-escaped character");
                    }
                }
                else
                {
                    unescapedData.Add(chr);
                }
            }

            return unescapedData;
        }

        #endregion

        #region ISerialPort Methods

        /// <summary>
        /// Resets pass-thru mode and any unread bytes so that a reopened port starts clean, then
        /// queues the optional startup text and an ACK frame.
        /// </summary>
        public virtual void Open()
        {
            // Blocks synchronously: a caller on a UI or async context waits the whole
            // OpenDelayMilliSec.
            Task.Delay(OpenDelayMilliSec).Wait();

            passThruMode = false;
            connection_state = ConnectionState.Connecting;
            ClearReadBuffer();
            IsOpen = true;
            connection_state = ConnectionState.Connected;
            FirmwareRevision = "00.70";

            if (TwoWaySupported)
            {
                SendJFFS2();
            }

            SendAck();
        }

        /// <summary>
        /// Leaves buffered bytes in place; Open clears them. The reading loop stops at its next
        /// poll because it checks IsOpen.
        /// </summary>
        public virtual void Close()
        {
            connection_state = ConnectionState.Disconnecting;
            IsOpen = false;
            connection_state = ConnectionState.Disconnected;
        }

        public void Dispose()
        {
            Close();
        }

        /// <summary>
        /// Background loop started by R 0x22. Every 2 ms it releases each queued packet whose Delay
        /// has been reached and which is unsent and either not two-way or already asked for. It
        /// ends on an R 0x07 request or when the port closes.
        /// </summary>
        private void PacketProcessorCallback()
        {
            // When some packets were sent by an earlier loop, the clock starts at the smallest
            // Delay still unsent, so the next packet goes out at once. For example, with delay 100
            // sent and 500 and 900 pending, the start is 500, and 900 follows about 400 ms later.
            // With no unsent packets, DefaultIfEmpty makes it 0.
            int expectedTimeMs = 0;

            // Figure out when the last packet should be sent out
            if (PacketsToRead.Any(item => item.Sent))
            {
                // Some (or all) packets may already have been sent if we're being asked to send more:
                // Counter already sent ones from the threshold time.
                expectedTimeMs = PacketsToRead.Where(item => !item.Sent).Select(x => x.Delay).DefaultIfEmpty().Min();
            }

            int startTime = Environment.TickCount;
            int elapsedTime = expectedTimeMs;

            while (R22CancelRequested == false && this.IsOpen == true)
            {
                // The query is copied with ToList before sending, so the packet flags can change
                // while the loop iterates. Two-way packets whose Delay has passed go out on the
                // first pass after ProcessRDCommand marks them Asked.
                foreach (var packet in PacketsToRead.Where(item => item.Delay <= elapsedTime && item.Sent == false && (!item.AwaitsRequest || item.Asked)).ToList())
                {
                    SendData(packet.ToByteList());
                    packet.Sent = true;
                    // Clearing Asked means a second copy of a two-way reply needs a new R 0x0D
                    // request, which resets Sent.
                    packet.Asked = false;
                }

                MySleep(2);

                // Elapsed time is the offset start value plus the real ticks since the loop began.
                elapsedTime = Environment.TickCount + expectedTimeMs - startTime;
            }

            // Marks the loop as finished, whether it stopped on a cancel request or a closed port.
            R22Canceled = true;
        }

        /// <summary>
        /// Each delayed sender waits on the thread pool, converts the response with its extension
        /// method, and pushes it through SendData so it is escaped and DataReceived fires from that
        /// background thread.
        /// </summary>
        private async Task SendDelayedCheckResponse(CheckResponse rsp, byte cmdNum, byte responseSetting, int delay)
        {
            await Task.Delay(delay);

            this.SendData(rsp.ToRawCmd(cmdNum, responseSetting, true));
        }

        private async Task SendDelayedProgramResponse(ProgramResponse rsp, byte cmdNum, byte responseSetting, int delay)
        {
            await Task.Delay(delay);

            this.SendData(rsp.ToRawCmd(cmdNum, responseSetting, true));
        }

        private async Task SendDelayedEMIMOResponse(CheckResponse rsp, int delay)
        {
            await Task.Delay(delay);

            this.SendData(rsp.ToEMIMO(true));
        }

        private async Task SendDelayedPeriphResponse(CheckResponse rsp, int delay)
        {
            await Task.Delay(delay);

            this.SendData(rsp.ToPeripheralStatusResponse(true));
        }

        private async Task SendDelayedSCM(CheckResponse rsp, int delay)
        {
            await Task.Delay(delay);

            this.SendData(rsp.ToSCM30(true));
        }

        private async Task SendDelayedSCM(ProgramResponse rsp, int delay)
        {
            await Task.Delay(delay);

            this.SendData(rsp.ToSCM30(true));
        }

        /// <summary>
        /// Reports success without touching the read buffer.
        /// </summary>
        public bool ClearIMRBuffer()
        {
            return true;
        }

        /// <summary>
        /// Updated by SendData each time a non-empty reply is queued.
        /// </summary>
        public DateTime LastRxTime { get; set; }

        /// <summary>
        /// Drops the bytes left unread from before, so a reopened port starts empty.
        /// </summary>
        protected void ClearReadBuffer()
        {
            // Holds the same lock as SendData, so a background reply cannot land between clearing
            // the list and zeroing the count.
            lock (RxBufferLock)
            {
                ReadBuffer.Clear();
                BytesToRead = 0;
            }
        }

        public void DiscardInBuffer()
        {
            //NOP;
        }

        /// <summary>
        /// Copies up to Length bytes into Buffer at Start, also limited by the space left in
        /// Buffer, and removes them from the front. It returns 0 when nothing is waiting.
        /// </summary>
        public int Read(byte[] Buffer, int Start, int Length)
        {
            lock (RxBufferLock)
            {
                int numBytesRead = BytesToRead;

                // For example, 10 bytes waiting and Length 4 copies 4 bytes and leaves 6.
                if (numBytesRead > Length)
                {
                    numBytesRead = Length;
                }

                if (Start + numBytesRead > Buffer.Length)
                {
                    numBytesRead = Buffer.Length - Start;
                }

                // ToArray copies the whole buffer on each read, even when only a few bytes are
                // taken.
                Array.Copy(ReadBuffer.ToArray(), 0, Buffer, Start, numBytesRead);
                ReadBuffer.RemoveRange(0, numBytesRead);
                this.BytesToRead -= numBytesRead;

                return numBytesRead;
            }
        }

        /// <summary>
        /// Returns the next byte as 0–255, or -1 when the buffer is empty, so the caller can tell
        /// "no data" from a zero byte.
        /// </summary>
        public int ReadByte()
        {
            lock (RxBufferLock)
            {
                if (BytesToRead > 0)
                {
                    byte b = ReadBuffer[0];
                    ReadBuffer.RemoveAt(0);
                    this.BytesToRead--;
                    return b;
                }
                else
                {
                    return -1;
                }
            }
        }

        /// <summary>
        /// Decodes one whole SLIP frame from Buffer and routes it by its first byte (R, H, P, T or
        /// #). A handled command returns quietly, an unsupported R, H, P or T sub-command throws,
        /// and an unknown leading byte returns without a reply.
        /// </summary>
        public void Write(byte[] Buffer, int Start, int Length)
        {
            // In pass-thru mode the raw buffer goes to the YModem-style handler before the open
            // check and before any SLIP decoding.
            if (this.passThruMode)
            {
                if (this.ProcessPassThruBytes(Buffer))
                {
                    return;
                }
                else
                {
                    throw new InvalidOperationException(string.Format("Invalid Pass-Thru block; length: {0}", Buffer.Length));
                }
            }

            if (this.IsOpen == false)
            {
                throw new Exception("FakeSerialPort is not open.");
            }

            // Start and Length are not used here; the whole Buffer is taken as one framed message.
            var cmd = this.UnescapeSlipFramedMsg(Buffer);
            if (cmd.Count < 2)
            {
                throw new InvalidOperationException("Write command too short");
            }

            // R frames: byte 1 is the sub-command and byte 2 counts the bytes after it, so R 0x22
            // with a count of 0 must be exactly 3 bytes long.
            if (cmd[0] == 0x52)  //R
            {
                if (cmd.Count < 3)
                {
                    throw new InvalidOperationException("Write: std R command too short");
                }

                if (cmd[2] + 3 != cmd.Count)
                {
                    throw new InvalidOperationException("Write: R command invalid length");
                }

                byte subCmd = cmd[1];

                if (subCmd == 0x07)
                {
                    if (ProcessR7Command(cmd))
                    {
                        return;
                    }
                }
                else if (subCmd == 0x22)
                {
                    if (ProcessR22Command(cmd))
                    {
                        return;
                    }
                }
                else if (subCmd == 0x0D)
                {
                    if (ProcessRDCommand(cmd))
                    {
                        return;
                    }
                }

                throw new InvalidOperationException(string.Format("Unsupported R Command: {0}", (int)subCmd));
            }
            else if (cmd[0] == 0x48)  //H
            {
                // H, and # below, carry the length in byte 1 (bytes after the first two) and the
                // sub-command in byte 2; for example 48 01 06 is a complete 3-byte H 0x06.
                if (cmd[1] + 2 != cmd.Count)
                {
                    throw new InvalidOperationException("Write: H command invalid length");
                }

                byte subCmd = cmd[2];

                switch (subCmd)
                {
                    case 0x01:
                        if (ProcessH1Command(cmd))
                        {
                            return;
                        }
                        break;

                    case 0x06:
                        if (ProcessH6Command(cmd))
                        {
                            return;
                        }
                        break;

                    case 0x07:
                        if (ProcessH7Command(cmd))
                        {
                            return;
                        }
                        break;

                    case 0x0A:
                        if (ProcessHACommand(cmd))
                        {
                            return;
                        }
                        break;

                    case 0x0C:
                        if (ProcessHCCommand(cmd))
                        {
                            return;
                        }
                        break;

                    case 0x0D:
                        if (ProcessHDCommand(cmd))
                        {
                            return;
                        }
                        break;

                    case 0x0E:
                        if (ProcessHECommand(cmd))
                        {
                            return;
                        }
                        break;

                    case 0x11:
                        if (ProcessH11Command(cmd))
                        {
                            return;
                        }
                        break;

                    case 0x12:
                        if (ProcessH12Command(cmd))
                        {
                            return;
                        }
                        break;
                }

                throw new InvalidOperationException(string.Format("Unsupported H Command: {0}", (int)subCmd));
            }
            else if (cmd[0] == 0x50)  //P
            {
                // P and T frames use the R layout: sub-command in byte 1, count of the following
                // bytes in byte 2.
                byte subCmd = cmd[1];

                if (cmd[2] + 3 != cmd.Count)
                {
                    throw new InvalidOperationException("Write: P command invalid length");
                }

                if (subCmd == 0x56)
                {
                    if (ProcessP56Command(cmd))
                    {
                        return;
                    }
                }

                throw new InvalidOperationException(string.Format("Unsupported P Command: {0}", (int)subCmd));
            }
            else if (cmd[0] == 0x54)  //T
            {
                byte subCmd = cmd[1];

                if (cmd[2] + 3 != cmd.Count)
                {
                    throw new InvalidOperationException("Write: T command invalid length");
                }

                if (subCmd == 0x0A)
                {
                    if (ProcessTACommand(cmd))
                    {
                        return;
                    }
                }

                throw new InvalidOperationException(string.Format("Unsupported T Command: {0}", (int)subCmd));
            }
            else if (cmd[0] == 0x23)  //#
            {
                // Only sub-command 0xA0 is handled here; any other # frame returns without a reply
                // or an exception.
                byte subCmd = cmd[2];

                if (cmd[1] + 2 != cmd.Count)
                {
                    throw new InvalidOperationException("Write: # command invalid length");
                }

                if (subCmd == 0xA0)
                {
                    ProcessAXCommand(cmd);
                    return;
                }
            }
        }

        /// <summary>
        /// Starts a reading pass: it clears both cancel flags, turns reading on, starts the loop on
        /// the thread pool and acknowledges at once. Packets then arrive asynchronously after the
        /// ACK.
        /// </summary>
        private bool ProcessR22Command(List<byte> cmd)
        {
            if (cmd[1] != 0x22)
            {
                return false;
            }

            R22Canceled = false;
            R22CancelRequested = false;
            ReadIsOn = true;

            Task.Run(() => PacketProcessorCallback());
            this.SendAck();
            return true;
        }

        /// <summary>
        /// A request for the two-way command list (endpoint id, ERT type, sequence number,
        /// command): the endpoint's response with that sequence number is sent, once, when the
        /// reading loop next runs.
        /// </summary>
        private bool ProcessRDCommand(List<byte> cmd)
        {
            // Requires exactly 7 bytes after the count, 10 in all; the other R sub-command checks
            // are done in Write.
            if (cmd[2] != 7)
            {
                return false;
            }

            // Endpoint id is big-endian in bytes 3–6; for example 00 01 E2 40 gives 123456. Byte 7
            // is skipped, and the sequence number is byte 8, compared with the last data byte of
            // each queued two-way packet.
            uint epId = ((uint)cmd[3] << 24) + ((uint)cmd[4] << 16) + ((uint)cmd[5] << 8) + cmd[6];
            byte seqNum = cmd[8];
            foreach (var response in PacketsToRead.Where(item => item.AwaitsRequest && item.Packet.EndpointID == epId
                                                                  && item.Packet.Data[item.Packet.Data.Length - 1] == seqNum).ToList())
            {
                // Resetting Sent as well lets the same reply be requested again after it has
                // already gone out.
                response.Asked = true;
                response.Sent = false;
            }
            this.SendAck();
            return true;
        }

        /// <summary>
        /// Stops the reading loop by raising the flag it polls, and marks it canceled at once
        /// rather than waiting for the loop to notice.
        /// </summary>
        private bool ProcessR7Command(List<byte> cmd)
        {
            if (cmd[1] != 0x07)
            {
                return false;
            }

            R22Canceled = true;
            R22CancelRequested = true;
            ReadIsOn = false;
            this.SendAck();
            return true;
        }

        /// <summary>
        /// Answers an information request chosen by byte 3 with a fixed reply frame. Request 0x08
        /// puts the RadioType value into the reply, and any other request returns false, so Write
        /// throws.
        /// </summary>
        private bool ProcessH1Command(List<byte> cmd)
        {
            byte request = cmd[3];
            if (request == 0x02)
            {
                this.SendData(new List<byte> { 0xC0, 0x06, 0x05, 0x01, 0x07, 0x43, 0x00, 0x01, 0xC0 });
                return true;
            }
            else if (request == 0x03)
            {
                this.SendData(new List<byte> { 0xC0, 0x06, 0x05, 0x01, 0x05, 0x47, 0x00, 0x03, 0xC0 });
                return true;
            }
            else if (request == 0x04)
            {
                this.SendData(new List<byte> { 0xC0, 0x06, 0x05, 0x01, 0x03, 0x02, 0x00, 0x00, 0xC0 });
                return true;
            }
            else if (request == 0x05)
            {
                this.SendData(new List<byte> { 0xC0, 0x06, 0x05, 0x01, 0x01, 0x03, 0x00, 0x00, 0xC0 });
                return true;
            }
            else if (request == 0x06)
            {
                this.SendData(new List<byte> { 0xC0, 0x06, 0x05, 0x01, 0x03, 0x01, 0x00, 0x00, 0xC0 });
                return true;
            }
            else if (request == 0x08)
            {
                this.SendData(new List<byte> { 0xC0, 0x06, 0x05, 0x01, Convert.ToByte(RadioType), 0x00, 0x00, 0x00, 0xC0 });
                return true;
            }

            return false;
        }

        /// <summary>
        /// Accepts only the exact 3-byte form. It switches the wakeup transmitter and reading off,
        /// which raises their off events if they were on.
        /// </summary>
        private bool ProcessH6Command(List<byte> cmd)
        {
            if (cmd[1] != 0x01)
            {
                return false;
            }

            if (cmd[2] != 0x06)
            {
                return false;
            }

            WakeupTxIsOn = false;
            ReadIsOn = false;
            this.SendAck();
            return true;
        }

        /// <summary>
        /// Accepts a 4-byte command whose byte 3 is 0 or 2, and only acknowledges it.
        /// </summary>
        private bool ProcessH7Command(List<byte> cmd)
        {
            if (cmd[1] != 2)
            {
                return false;
            }

            if (cmd[2] != 7)
            {
                return false;
            }

            if (cmd[3] != 0 && cmd[3] != 2)
            {
                return false;
            }

            this.SendAck();
            return true;
        }

        /// <summary>
        /// Accepts a 5-byte command and only acknowledges it.
        /// </summary>
        private bool ProcessHACommand(List<byte> cmd)
        {
            if (cmd[1] != 3)
            {
                return false;
            }

            if (cmd[2] != 10)
            {
                return false;
            }

            this.SendAck();
            return true;
        }

        /// <summary>
        /// Configures the wakeup transmitter from a 9-byte command: a big-endian frequency in Hz in
        /// bytes 3–6 and the tone in the low nibble of byte 7.
        /// </summary>
        private bool ProcessHCCommand(List<byte> cmd)
        {
            if (cmd[1] != 7)
            {
                return false;
            }

            if (cmd[2] != 12)
            {
                return false;
            }

            uint freq = ((uint)cmd[3]) << 24;
            freq |= ((uint)cmd[4]) << 16;
            freq |= ((uint)cmd[5]) << 8;
            freq |= cmd[6];

            byte tone = (byte)(cmd[7] & 0x0F);
            // The range is inclusive. Any rejection turns the transmitter off and throws, so the
            // host gets no ACK.
            if (freq < 951000000u || freq > 962000000u)
            {
                WakeupTxIsOn = false;
                throw new InvalidOperationException(string.Format("Wakeup freq out of range: {0}", freq));
            }

            // For example, 956250000 is 153000 × 6250 and passes, while 956251000 is rejected.
            if ((freq % 6250u) != 0)
            {
                WakeupTxIsOn = false;
                throw new InvalidOperationException(string.Format("Wakeup freq not a multiple of 6250: {0}", freq));
            }

            if (tone == 0)
            {
                WakeupTxIsOn = false;
                throw new InvalidOperationException("Invalid wakeup tone");
            }

            // Configuration is stored only once every check has passed, so a rejected command
            // leaves the previous WakeupConfig unchanged.
            WakeupConfig.CarrierFreqHz = freq;
            WakeupConfig.SetTones(new byte[] { tone });
            WakeupConfig.Enabled = true;

            WakeupTxIsOn = true;

            this.SendAck();
            return true;
        }

        /// <summary>
        /// Turns only the wakeup transmitter off; reading state is left as it is.
        /// </summary>
        private bool ProcessHDCommand(List<byte> cmd)
        {
            if (cmd[1] != 1)
            {
                return false;
            }

            if (cmd[2] != 13)
            {
                return false;
            }

            WakeupTxIsOn = false;
            this.SendAck();
            return true;
        }

        /// <summary>
        /// Byte 1, the length, together with the setting in byte 3 selects which forms are
        /// acknowledged. Setting 3 is accepted at any length when bit 1 of byte 4 is set; unmatched
        /// forms return false, so Write throws.
        /// </summary>
        private bool ProcessHECommand(List<byte> cmd)
        {
            byte type = cmd[1];
            byte setting = cmd[3];

            if (setting == 1 && type == 7)
            {
                this.SendAck();
                return true;
            }
            else if (setting == 3 && (cmd[4] & 0x02) == 2)
            {
                this.SendAck();
                return true;
            }
            else if (setting == 4 && type == 4)
            {
                this.SendAck();
                return true;
            }
            else if (setting == 6 && type == 0x83)
            {
                this.SendAck();
                return true;
            }
            else if (setting == 7 && type == 6)
            {
                this.SendAck();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Enters pass-thru mode and forgets any earlier zero block. It replies with one raw byte
        /// after 5 ms on a background task and sends no ACK, so Write returns before that byte
        /// arrives.
        /// </summary>
        private bool ProcessH11Command(List<byte> cmd)
        {
            if (cmd[1] != 0x01)
            {
                return false;
            }

            this.passThruMode = true;
            this.zeroBlockReceived = false;
            Task.Run(() => SendDelayedBytes(new List<byte> { 0x43 }, 5));

            return true;
        }

        /// <summary>
        /// Same effect as H 0x11 for the form with byte 3 equal to 1, except that the 5 ms wait
        /// blocks the writing thread, so the byte is already buffered when Write returns.
        /// </summary>
        private bool ProcessH12Command(List<byte> cmd)
        {
            if (cmd[1] != 0x02)
            {
                return false;
            }

            if (cmd[3] != 0x01)
            {
                return false;
            }

            this.passThruMode = true;
            this.zeroBlockReceived = false;
            SendDelayedBytes(new List<byte> { 0x43 }, 5);

            return true;
        }

        /// <summary>
        /// Accepts only the 4-byte form with byte 3 equal to 1, and acknowledges it.
        /// </summary>
        private bool ProcessP56Command(List<byte> cmd)
        {
            if (cmd[2] != 1)
            {
                return false;
            }

            if (cmd[3] != 1)
            {
                return false;
            }

            this.SendAck();
            return true;
        }

        /// <summary>
        /// Accepts only the 5-byte form with byte 3 equal to 5, and acknowledges it.
        /// </summary>
        private bool ProcessTACommand(List<byte> cmd)
        {
            if (cmd[2] != 2)
            {
                return false;
            }

            if (cmd[3] != 5)
            {
                return false;
            }

            this.SendAck();
            return true;
        }

        /// <summary>
        /// Byte 1 is the frame length and must be one of the listed sizes; byte 2 must be 0xA0 or
        /// 0xA1. It acknowledges at once, then schedules any scripted replies for the endpoint in
        /// the background.
        /// </summary>
        private bool ProcessAXCommand(List<byte> cmd)
        {
            if (cmd[1] != 0x11 && cmd[1] != 0x12 && cmd[1] != 0x14 && cmd[1] != 0x10
                                              && cmd[1] != 0x34 && cmd[1] != 0x1A)
            {
                return false;
            }

            if (cmd[2] != 0xA0 && cmd[2] != 0xA1)
            {
                return false;
            }

            //Send ACK
            this.SendAck();

            byte networkAddr = cmd[11];
            // The endpoint id uses bytes 12, 13 and 14 as its high bytes and byte 7 as its low
            // byte.
            uint epId = ((uint)cmd[12] << 24) + ((uint)cmd[13] << 16) + ((uint)cmd[14] << 8) + cmd[7];
            // Byte 15 chooses the reply. Command numbers outside the three cases leave the request
            // acknowledged but unanswered.
            byte cmdNum = cmd[15];

            byte responseSetting = 0;
            byte subCmd = 0;

            switch (cmdNum)
            {
                case 0x76:
                case 0xF4:
                case 0xFB:
                    subCmd = cmd[16];
                    // The response setting is read only for the 0x12-length frame; every other
                    // length leaves it at 0.
                    if (cmd[1] == 0x12)
                    {
                        responseSetting = cmd[17];
                    }

                    // Only the first scripted response for the endpoint is used, so later entries
                    // for the same endpoint are not reached while it is queued.
                    List<FakeCheckResponse> checkResponses = CheckResponsesToRead.Where(item => item.Packet.EndpointId == epId).ToList();
                    if (checkResponses.Count > 0)
                    {
                        // For example, with a response Delay of 300, the first request queues an
                        // SCM reading at 300 ms and the reply at 1300 ms. A later request finds
                        // Sent set and queues only the reply, at 1000 ms.
                        int delay = 1000; //Always at least 1000ms

                        if (!checkResponses[0].Sent)
                        {
                            checkResponses[0].Sent = true;
                            Task.Run(() => SendDelayedSCM(checkResponses[0], checkResponses[0].Delay));
                            delay += checkResponses[0].Delay;
                        }

                        if (cmdNum == 0x76)
                        {
                            Task.Run(() => SendDelayedCheckResponse(checkResponses[0], subCmd, responseSetting, delay));
                        }
                        else if (cmdNum == 0x8B)
                        {
                            Task.Run(() => SendDelayedEMIMOResponse(checkResponses[0], delay));
                        }
                        else if (cmdNum == 0x7D)
                        {
                            Task.Run(() => SendDelayedPeriphResponse(checkResponses[0], delay));
                        }
                    }

                    // Program responses are handled separately from check responses. When both
                    // lists hold the endpoint, both sets of replies are scheduled.
                    List<FakeProgramResponse> programResponses = ProgramResponsesToRead.Where(item => item.Packet.EndpointId == epId).ToList();
                    if (programResponses.Count > 0)
                    {
                        int delay = 1000; //Always at least 1000ms

                        if (!programResponses[0].Sent)
                        {
                            programResponses[0].Sent = true;
                            Task.Run(() => SendDelayedSCM(programResponses[0], programResponses[0].Delay));
                            delay += programResponses[0].Delay;
                        }

                        if (cmdNum == 0x76)
                        {
                            Task.Run(() => SendDelayedProgramResponse(programResponses[0], subCmd, responseSetting, delay));
                        }
                        else if (cmdNum == 0xF4)
                        {
                            Task.Run(() => SendDelayedProgramResponse(programResponses[0], subCmd, responseSetting, delay));
                        }
                        else if (cmdNum == 0xFB)
                        {
                            // For 0xFB the SCM reading is queued at the response's own delay on
                            // every request, whether or not Sent was already set, ahead of the
                            // program reply.
                            Task.Run(() => SendDelayedSCM(programResponses[0], programResponses[0].Delay));
                            Task.Run(() => SendDelayedProgramResponse(programResponses[0], subCmd, responseSetting, delay));
                        }
                        else if (cmdNum == 0x8B)
                        {
                            Task.Run(() => SendDelayedEMIMOResponse(programResponses[0], delay));
                        }
                        else if (cmdNum == 0x7D)
                        {
                            Task.Run(() => SendDelayedPeriphResponse(programResponses[0], delay));
                        }
                    }

                    break;
            }

            // If we're here, then the request is handled, even if no response is generated (to look like a real timeout)
            return true;
        }

        #endregion

        #region Pass-Thru Methods

        /// <summary>
        /// Handles one raw block in pass-thru mode and answers with the single byte 0x06. The 133-
        /// and 1029-byte sizes are YModem blocks of 128 and 1024 data bytes plus header and check
        /// bytes.
        /// </summary>
        private bool ProcessPassThruBytes(byte[] bytedata)
        {
            //128-byte crsiFFS data block (YModem block)
            if (bytedata.Length == 133 && bytedata[0] == 0x01 && this.zeroBlockReceived == false)
            {
                // The first 128-byte block opens the transfer; blocks with a 0x02 header and the
                // end byte are refused until this is set.
                zeroBlockReceived = true;
                SendData(new List<byte> { 0x06 });
                return true;
            }
            else if (bytedata.Length == 133 && bytedata[0] == 0x01 && this.zeroBlockReceived == true)
            {
                SendData(new List<byte> { 0x06 });
                return true;
            }
            else if (bytedata.Length == 1029 && bytedata[0] == 0x02 && this.zeroBlockReceived == true)
            {
                //1024-byte crsiFFS data block (Ymodem Block)
                SendData(new List<byte> { 0x06 });
                return true;
            }
            else if (bytedata.Length == 1 && bytedata[0] == 0x04 && this.zeroBlockReceived == true)
            {
                // The end byte is answered twice, pass-thru mode is left between the two answers,
                // and a SLIP ACK frame follows 250 ms later on a background task.
                this.SendData(new List<byte> { 0x06 });
                this.passThruMode = false;
                this.SendData(new List<byte> { 0x06 });
                Task.Run(async () =>
                {
                    await Task.Delay(250);
                    this.SendData(new List<byte> { 0xC0, 0x06, 0x00, 0xC0 });
                });
                return true;
            }

            // Any unrecognised block also leaves pass-thru mode, and Write then throws. The next
            // write is decoded as a SLIP frame again.
            this.passThruMode = false;
            return false;
        }

        #endregion

        #region Simulator Utility Methods

        /// <summary>
        /// This pauses the current thread for the specified amount of time.  Unlike Task.Delay, it is fully synchronous.
        /// It also uses a WaitHandle method to accomplish the sleep rather than Thread.Sleep.
        /// </summary>
        /// <param name="ms"></param>
        public void MySleep(int ms)
        {
            ManualResetEvent[] waitHandleArray = new ManualResetEvent[1];
            var waitHandle1 = new ManualResetEvent(false);
            waitHandleArray[0] = waitHandle1;

            // Waits on an event that is never set, so it always sleeps for the full timeout; the
            // reading loop calls this with 2 ms between polls.
            waitHandle1.WaitOne(ms);

            waitHandle1.Dispose();
        }
        
        #endregion
        
        #region ISerialPort BLE Methods

        /// <summary>
        /// The simulator has no BLE support: both scan methods always throw NotSupportedException.
        /// </summary>
        public virtual void StartBLEScan(string macAddress = "", int duration = 100)
        {
            throw new NotSupportedException();
        }

        public virtual void StopBLEScan()
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
