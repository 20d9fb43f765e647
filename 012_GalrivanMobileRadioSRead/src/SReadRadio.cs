using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Galrivan.Mobile.Radio.Diagnostics;

namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>
    /// The host side of the MC3/IMR radio: opens the platform's SRead port through
    /// SReadSerialPortHandler, reads the versions and radio type, keeps the wake-up transmitter
    /// settings and the two-way command list (each request also goes to the radio, R 0D, which sends
    /// it to its endpoint when it hears it), starts (R 22) and stops (R 07) reading, and hands every
    /// packet the radio sends, decoded, to the data provider.
    /// </summary>
    [CLSCompliant(false)]
    public class SReadRadio : IDisposable
    {
        private const string ModuleName = nameof(SReadRadio);
        private const int CmdTimeoutMs = 2000;
        private const int StartupTimeoutMs = 5000;
        private const byte ACK = 0x06;

        private static readonly byte[] StartReadCmd = { (byte)'R', 0x22, 0 };
        private static readonly byte[] StopReadCmd = { (byte)'R', 0x07, 0 };
        private const byte TwoWayCmdListAddSubCmd = 0x0D;

        /// <summary>Read modes of the radio.</summary>
        public enum SRRadioMode
        {
            Normal,
        }

        /// <summary>The wake-up transmitter settings (H 0C): carrier frequency and tones.</summary>
        public class WakeupTransmitterConfiguration
        {
            public uint CarrierFreqHz { get; set; }

            public bool Enabled { get; set; }

            public byte[] Tones { get; private set; } = new byte[0];

            public void SetTones(byte[] tones)
            {
                Tones = (byte[])tones.Clone();
            }
        }

        private readonly CommunicationType commType;
        private SReadSerialPortHandler handler;
        private ISReadRadioDataProvider dataProvider;
        private readonly List<TwoWayCmdListRec> twoWayCmdList = new List<TwoWayCmdListRec>();
        private readonly object twoWayCmdListLock = new object();

        public SReadRadio(CommunicationType commType)
        {
            this.commType = commType;
        }

        public CommunicationType CommunicationType => commType;

        public bool IsConnected => handler != null && handler.IsConnected;

        public bool IsReading { get; private set; }

        public SRRadioMode RadioMode { get; private set; }

        public RadioType RadioType { get; private set; }

        public string PortName => handler?.PortName;

        public string FirmwareVersion => handler?.ImiFmwVersion;

        public byte? BatteryLevel => handler?.BatteryLevel;

        /// <summary>False for the mains-powered receivers (SRHH/HHSR main, Super Raptor); null before a connect.</summary>
        public bool? HasBattery => handler?.HasBattery;

        public WakeupTransmitterConfiguration WakeupConfiguration { get; } = new WakeupTransmitterConfiguration();

        public uint WakeupCarrierFreqHz => WakeupConfiguration.CarrierFreqHz;

        /// <summary>Raised when the port reports the BLE link lost.</summary>
        public Action<bool> BLEDisconnected { get; set; }

        /// <summary>
        /// Opens the port, waits for the radio's start-up acknowledgement and reads its versions
        /// and type.
        /// </summary>
        public void Connect(string port)
        {
            Log.CallStart(ModuleName, nameof(Connect), port);
            try
            {
                if (handler == null)
                {
                    handler = new SReadSerialPortHandler(commType);
                    handler.PacketReceived = OnPacketReceived;
                    handler.BLEDisconnected = disconnected => BLEDisconnected?.Invoke(disconnected);
                }
                handler.ConnectReceiver(port);
                int start = Environment.TickCount;
                while (handler.ReceiverResetState == SReadSerialPortHandler.ResetState.Resetting
                       && Environment.TickCount - start < StartupTimeoutMs)
                {
                    handler.MySleep(10);
                }
                if (handler.ReceiverResetState != SReadSerialPortHandler.ResetState.ResetOK)
                {
                    handler.DisconnectReceiver();
                    throw new InvalidOperationException(string.Format("Radio on {0} did not start", port));
                }
                handler.GetSReadFmwVersions();
                RadioType = handler.GetRadioType(PlatformHost.Platform, port);
            }
            finally { Log.CallEnd(ModuleName, nameof(Connect), port); }
        }

        public void Disconnect()
        {
            Log.CallStart(ModuleName, nameof(Disconnect), "");
            try
            {
                if (IsReading && IsConnected)
                {
                    StopRead();
                }
                handler?.DisconnectReceiver();
                IsReading = false;
            }
            finally { Log.CallEnd(ModuleName, nameof(Disconnect), ""); }
        }

        /// <summary>
        /// Starts reading: from now on each packet the radio sends goes to the provider.
        /// </summary>
        public void StartRead(ISReadRadioDataProvider provider, SRRadioMode mode)
        {
            if (!IsConnected)
            {
                throw new InvalidOperationException("Radio is not connected");
            }
            dataProvider = provider ?? throw new ArgumentNullException(nameof(provider));
            RadioMode = mode;
            BupDuplicateElim.ClearQueue();
            foreach (TwoWayCmdListRec rec in TwoWayCmdList)
            {
                SendTwoWayRequest(rec);
            }
            // Reading is on before the command goes out: the radio may send its first packet
            // before the acknowledgement is processed.
            IsReading = true;
            try
            {
                SendCommand(StartReadCmd, "start read");
            }
            catch
            {
                IsReading = false;
                throw;
            }
        }

        public void StopRead()
        {
            if (!IsConnected)
            {
                throw new InvalidOperationException("Radio is not connected");
            }
            SendCommand(StopReadCmd, "stop read");
            IsReading = false;
        }

        /// <summary>
        /// Adds a request to the two-way command list. While reading it goes to the radio at once,
        /// off the caller's thread (reads arrive on the radio's receive path); otherwise with the
        /// start of the read.
        /// </summary>
        public void TwoWayCmdListAddRec(TwoWayCmdListRec rec)
        {
            if (rec == null) { throw new ArgumentNullException(nameof(rec)); }
            lock (twoWayCmdListLock)
            {
                twoWayCmdList.Add(rec);
            }
            if (IsReading && IsConnected)
            {
                Task.Run(() =>
                {
                    try
                    {
                        SendTwoWayRequest(rec);
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ModuleName, ex, "Two-way request not sent to the radio", false);
                    }
                });
            }
        }

        /// <summary>
        /// The request's record for the radio's two-way command list: endpoint id (big-endian), ERT
        /// type, sequence number and command.
        /// </summary>
        private void SendTwoWayRequest(TwoWayCmdListRec rec)
        {
            byte[] cmd =
            {
                (byte)'R', TwoWayCmdListAddSubCmd, 7,
                (byte)(rec.EndpointID >> 24), (byte)(rec.EndpointID >> 16), (byte)(rec.EndpointID >> 8), (byte)rec.EndpointID,
                rec.ErtType, rec.SeqNum, (byte)rec.CmdType
            };
            SendCommand(cmd, "two-way request");
        }

        public void TwoWayCmdListClear()
        {
            lock (twoWayCmdListLock)
            {
                twoWayCmdList.Clear();
            }
        }

        /// <summary>A copy of the two-way command list.</summary>
        public IList<TwoWayCmdListRec> TwoWayCmdList
        {
            get
            {
                lock (twoWayCmdListLock)
                {
                    return twoWayCmdList.ToArray();
                }
            }
        }

        /// <summary>
        /// The request of the list that a response from this endpoint with this sequence number
        /// answers; it leaves the list. Null when none does.
        /// </summary>
        public TwoWayCmdListRec TakeTwoWayRequest(uint endpointId, byte seqNum)
        {
            lock (twoWayCmdListLock)
            {
                TwoWayCmdListRec rec = twoWayCmdList.Find(r => r.EndpointID == endpointId && r.SeqNum == seqNum);
                if (rec != null)
                {
                    twoWayCmdList.Remove(rec);
                }
                return rec;
            }
        }

        /// <summary>
        /// Endpoints (keys of HashUtilities.GetKeyHelper) whose bubble-ups are passed on every few
        /// seconds instead of once a minute.
        /// </summary>
        public void LoadBupDupEliminationExclusions(HashSet<ulong> endpointKeys)
        {
            BupDuplicateElim.LoadDupElimExclusions(endpointKeys);
        }

        public void StartBLEScan(string macAddress, int duration, Action<string, string> deviceDiscovered, Action scanStopped)
        {
            if (handler == null)
            {
                handler = new SReadSerialPortHandler(commType);
                handler.PacketReceived = OnPacketReceived;
            }
            handler.BLEDeviceDiscovered = deviceDiscovered;
            handler.BLEScanStopped = scanStopped;
            handler.StartBLEScan(macAddress, duration);
        }

        private void SendCommand(byte[] cmd, string what)
        {
            byte[] response = handler.SendCmdAwaitOneResponse(cmd, CmdTimeoutMs);
            if (response == null)
            {
                throw new TimeoutException(string.Format("No answer from the radio to {0}", what));
            }
            if (response[0] != ACK)
            {
                throw new InvalidOperationException(string.Format("Radio refused {0}: {1}", what, response.ToHexString()));
            }
        }

        private void OnPacketReceived(byte[] data, ReceiverPosition position)
        {
            ISReadRadioDataProvider provider = dataProvider;
            if (provider == null || !IsReading)
            {
                return;
            }
            try
            {
                SReadPacket packet = CreatePacket(data);
                packet.CollectionTimeUTC = DateTime.UtcNow;
                // An endpoint repeats its bubble-up; a repeat within the elimination window is dropped.
                if (packet.PacketType.IsBubbleUpPacket() && BupDuplicateElim.EndpointWasRecentlyReceived(packet.EndpointID, packet.EndpointType))
                {
                    return;
                }
                provider.PacketReceived(packet);
            }
            catch (Exception ex)
            {
                Log.Error(ModuleName, ex, "Exception decoding packet " + data.ToHexString(), false);
            }
        }

        /// <summary>
        /// Decodes a packet: two-way responses become the response packet of their uplink message
        /// number; every other packet is a plain SReadPacket.
        /// </summary>
        public static SReadPacket CreatePacket(byte[] data)
        {
            if (data.Length < 12 || !((PacketType)data[2]).IsT25Packet())
            {
                return new SReadPacket(data);
            }
            switch (data[6])
            {
                case 0x12: return new MimoResponsePacket(data);
                case 0x13: return new FortyDailyResponsePacket(data);
                case 0x15: return new TwentyFourHourlyResponsePacket(data);
                case 0x1D:
                case 0x4B: return new SecureCommandResponsePacket(data);
                case 0x1F: return new TwentyDayLeakSensorResponsePacket(data);
                case 0x4C: return new PassFailResponsePacket(data);
                case 0x4E: return new EventLogResponsePacket(data);
                case 0x7A: return new GGRDValveStatusResponsePacket(data);
                case 0x9C: return new UnsupportedCmdResponsePacket(data);
                default: return new SReadPacket(data);
            }
        }

        public void Dispose()
        {
            handler?.Dispose();
            handler = null;
        }
    }
}
