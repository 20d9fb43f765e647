/*
 * Adapts an SReadRadio to the app's radio interface and turns its packets into events. Connect,
 * Disconnect and the read and scan methods run the radio calls on a thread-pool task, update
 * RadioStatistics around them, and then raise the matching event. While reading, the radio
 * delivers packets to PacketReceived. Two-way responses are paired with their queued request and
 * raised as TwoWayResponseReceived; other packets are filtered by market type and ERT list and
 * raised as EndpointRead. The endpoint map and the ERT filter list are shared with those callbacks
 * and guarded by lockObj, while the two-way command list is kept inside the radio.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Galrivan.Mobile.Radio.Communication.SRead.Endpoints;
using Galrivan.Mobile.Radio.Diagnostics;
using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead
{
    /// <summary>
    /// The ChoiceConnect radio the app uses: an SReadRadio on the port of its settings. Bubble-ups
    /// become endpoints (EndpointRead); two-way responses are matched to the request of the
    /// two-way command list they answer (TwoWayResponseReceived).
    /// </summary>
    public class ChoiceConnectRadio : MobileRadio, IChoiceConnectRadio, ISReadRadioDataProvider
    {
        private const string ModuleName = nameof(ChoiceConnectRadio);

        private readonly SReadRadio radio;
        /// <summary>
        /// The last endpoint built for each endpoint id from a bubble-up. A later two-way response
        /// from that id is parsed by this endpoint's own type.
        /// </summary>
        private readonly Dictionary<uint, ChoiceConnectEndpoint> endpoints = new Dictionary<uint, ChoiceConnectEndpoint>();
        /// <summary>
        /// An empty list means no ERT list filtering at all.
        /// </summary>
        private readonly List<ErtFilterListRec> ertFilterList = new List<ErtFilterListRec>();
        private readonly object lockObj = new object();
        /// <summary>
        /// All bits are set, so every ERT type passes until a market type filter is loaded.
        /// </summary>
        private ushort marketTypeMask = 0xFFFF;

        public ChoiceConnectRadio(ChoiceConnectRadioSettings settings)
        {
            RadioSettings = settings ?? throw new ArgumentNullException(nameof(settings));
            radio = new SReadRadio(settings.CommunicationType);
            // Hooked up at construction, so a BLE drop at any time marks the radio Disconnected
            // and raises BleDisconnected.
            radio.BLEDisconnected = OnBleDisconnected;
            RadioStatistics = new RadioStatistics { ConnectionState = ConnectionState.Disconnected };
        }

        public ChoiceConnectRadioSettings RadioSettings { get; private set; }

        public RadioStatistics RadioStatistics { get; private set; }

        public RadioType RadioType => radio.RadioType;

        public byte? BatteryLevel => radio.BatteryLevel;

        /// <summary>1 for a battery-powered radio, 0 for a mains-powered receiver; null before a connect.</summary>
        public byte? PowerSource => radio.HasBattery.HasValue ? (byte?)(radio.HasBattery.Value ? 1 : 0) : null;

        public ushort UtilityID { private get; set; }

        /// <summary>The read keys for secure packets, as loaded.</summary>
        public IList<byte[]> ReadKeys { get; private set; } = new List<byte[]>();

        public ObservableCollection<BleDeviceInfo> BleDevicesDiscovered { get; } = new ObservableCollection<BleDeviceInfo>();

        public event EventHandler Connected;
        public event EventHandler Disconnected;
        public event EventHandler<EventArgs<BleDeviceInfo>> BleDeviceDiscovered;
        public event EventHandler BleScanStarted;
        public event EventHandler BleScanStopped;
        public event EventHandler<EventArgs<bool>> BleDisconnected;
        public event EventHandler<MC3OperatingStatusEventArgs> RadioStatusChanged;
        public event EventHandler<EventArgs<RadioType>> ReadStarted;
        public event EventHandler ReadStopped;
        public event EventHandler<HandledEventArgs<ChoiceConnectEndpoint>> EndpointRead;
        public event EventHandler<TwoWayResponseReceivedEventArgs> TwoWayResponseReceived;

        public Task Connect()
        {
            return Task.Run(() =>
            {
                Log.CallStart(ModuleName, nameof(Connect), RadioSettings.Port);
                try
                {
                    // The radio drives the port of its settings' platform.
                    if (RadioSettings.Platform != null)
                    {
                        // The platform is set before the port is opened. When the settings carry
                        // no platform, the current one stays in place.
                        PlatformHost.SetPlatform(RadioSettings.Platform);
                    }
                    RadioStatistics.ConnectionState = ConnectionState.Connecting;
                    radio.Connect(RadioSettings.Port);
                    RadioStatistics.ConnectionState = ConnectionState.Connected;
                }
                catch
                {
                    // A failed connect returns the state to Disconnected and rethrows, so the
                    // returned task faults and Connected is not raised.
                    RadioStatistics.ConnectionState = ConnectionState.Disconnected;
                    throw;
                }
                finally { Log.CallEnd(ModuleName, nameof(Connect), RadioSettings.Port); }
                // Raised only after a successful connect, once the finally block has logged the
                // end of the call, and still on the pool thread.
                Connected?.Invoke(this, EventArgs.Empty);
            });
        }

        public Task Disconnect()
        {
            return Task.Run(() =>
            {
                // Captured before disconnecting, so ReadStopped is raised only if a read was
                // running.
                bool wasReading = RadioStatistics.IsReading;
                RadioStatistics.ConnectionState = ConnectionState.Disconnecting;
                radio.Disconnect();
                RadioStatistics.IsReading = false;
                RadioStatistics.ConnectionState = ConnectionState.Disconnected;
                if (wasReading)
                {
                    ReadStopped?.Invoke(this, EventArgs.Empty);
                }
                Disconnected?.Invoke(this, EventArgs.Empty);
            });
        }

        /// <summary>Starts reading: bubble-ups and two-way responses arrive as events.</summary>
        public Task StartRead()
        {
            return Task.Run(() =>
            {
                // The radio is given this object as the receiver of its packets. IsReading and
                // ReadStarted follow only if StartRead returns without throwing.
                radio.StartRead(this, SReadRadio.SRRadioMode.Normal);
                RadioStatistics.IsReading = true;
                ReadStarted?.Invoke(this, new EventArgs<RadioType>(radio.RadioType));
            });
        }

        public Task StopRead()
        {
            return Task.Run(() =>
            {
                radio.StopRead();
                RadioStatistics.IsReading = false;
                ReadStopped?.Invoke(this, EventArgs.Empty);
            });
        }

        public Task StartBleScan(string macAddress = "", int duration = 5000)
        {
            return Task.Run(() =>
            {
                // The list is cleared first, so it holds only this scan's devices. BleScanStopped
                // comes from the radio's stop callback, not from this method.
                BleDevicesDiscovered.Clear();
                radio.StartBLEScan(macAddress, duration, OnBleDeviceDiscovered, () => BleScanStopped?.Invoke(this, EventArgs.Empty));
                BleScanStarted?.Invoke(this, EventArgs.Empty);
            });
        }

        private void OnBleDeviceDiscovered(string name, string macAddress)
        {
            var device = new BleDeviceInfo(name, macAddress);
            // Every report is appended, so a device reported twice appears twice in the list.
            BleDevicesDiscovered.Add(device);
            BleDeviceDiscovered?.Invoke(this, new EventArgs<BleDeviceInfo>(device));
        }

        private void OnBleDisconnected(bool disconnected)
        {
            RadioStatistics.ConnectionState = ConnectionState.Disconnected;
            BleDisconnected?.Invoke(this, new EventArgs<bool>(disconnected));
        }

        /// <summary>
        /// A packet from the radio: a two-way response goes to the request it answers, a
        /// bubble-up that passes the filters becomes an endpoint read.
        /// </summary>
        public void PacketReceived(SReadPacket packet)
        {
            if (packet.PacketType.IsT25Packet())
            {
                ChoiceConnectEndpoint endpoint;
                lock (lockObj)
                {
                    // Only the dictionary lookup is locked; building the endpoint and raising the
                    // event run outside the lock.
                    endpoints.TryGetValue(packet.EndpointID, out endpoint);
                }
                // An id never seen in a bubble-up gets an endpoint built from the response packet
                // itself; null here means its type is unknown.
                endpoint = endpoint ?? ChoiceConnectEndpoint.BuildEndpoint(packet, packet.CollectionTimeUTC);
                if (endpoint == null)
                {
                    Log.Warning(ModuleName, "Two-way response from an endpoint of unknown type: " + packet.EndpointID);
                    return;
                }
                // Only response packets carry a command sequence number. For any other packet, the
                // request stays null.
                TwoWayCmdListRec request = (packet as ResponsePacketBase) != null
                    ? radio.TakeTwoWayRequest(packet.EndpointID, ((ResponsePacketBase)packet).CommandSeqNum)
                    : null;
                // Hourly and forty-day responses need their request to work out their reading
                // times. Without a matching request, they are passed on without that step.
                if (packet is TwentyFourHourlyResponsePacket response24 && request is TwentyFourHourlyRequest request24)
                {
                    response24.CalcReadingConsumptionTime(request24);
                }
                if (packet is FortyDailyResponsePacket response40 && request is FortyDailyRequest request40)
                {
                    response40.CalcHistoricConsumptionTime(request40);
                }
                // The endpoint's type decides how the packet is parsed into a response.
                TwoWayResponse response = endpoint.BuildTwoWayResponse(packet);
                if (response == null)
                {
                    Log.Warning(ModuleName, "Unparsed two-way response from " + packet.EndpointID);
                    return;
                }
                // May be null when no queued request was found for this packet.
                response.Request = request;
                OnTwoWayResponseReceived(endpoint, response);
                return;
            }

            // Only bubble-ups are filtered; two-way responses returned above without passing these
            // checks.
            if (!PassesFilters(packet))
            {
                return;
            }
            ChoiceConnectEndpoint read = ChoiceConnectEndpoint.BuildEndpoint(packet, packet.CollectionTimeUTC);
            if (read == null)
            {
                Log.Warning(ModuleName, string.Format("No endpoint class for packet type {0}, type {1}", packet.PacketType, packet.EndpointType));
                return;
            }
            lock (lockObj)
            {
                // The newest bubble-up replaces the stored endpoint for its id, and two-way
                // responses then use that endpoint.
                endpoints[read.EndpointId] = read;
            }
            OnEndpointRead(read);
        }

        /// <summary>
        /// The market type mask (one bit per ERT type) and, when loaded, the ERT filter list: an
        /// endpoint on the list passes when its ERT type is in its record's mask.
        /// </summary>
        private bool PassesFilters(SReadPacket packet)
        {
            // The base type selects one bit. For example, base type 3 gives the value 8, so a mask
            // of 0x0008 lets only that type through.
            int ertTypeBit = 1 << packet.EndpointBaseType;
            if ((marketTypeMask & ertTypeBit) == 0)
            {
                return false;
            }
            lock (lockObj)
            {
                // An empty list lets every endpoint through once the mask check has passed.
                if (ertFilterList.Count == 0)
                {
                    return true;
                }
                // With a list loaded, an endpoint not on it is dropped. If several records share
                // an id, it passes when any one of them includes the type.
                return ertFilterList.Any(rec => rec.ErtID == packet.EndpointID && (rec.ErtTypeMask & ertTypeBit) != 0);
            }
        }

        public void OnEndpointRead(ChoiceConnectEndpoint endpoint)
        {
            EndpointRead?.Invoke(this, new HandledEventArgs<ChoiceConnectEndpoint>(endpoint));
        }

        public void OnTwoWayResponseReceived(ChoiceConnectEndpoint endpoint, TwoWayResponse response)
        {
            TwoWayResponseReceived?.Invoke(this, new TwoWayResponseReceivedEventArgs(endpoint, response));
        }

        public void LoadBupDupEliminationExclusions(HashSet<ulong> endpointKeys)
        {
            radio.LoadBupDupEliminationExclusions(endpointKeys);
        }

        public void LoadReadKeys(IList<byte[]> readKeys)
        {
            // ToList copies the keys, so later changes to the caller's list do not reach ReadKeys;
            // null loads an empty list.
            ReadKeys = readKeys?.ToList() ?? new List<byte[]>();
        }

        public void LoadMarketTypeFilter(ushort ertTypeMask)
        {
            // Replaces the whole mask rather than adding bits to it.
            marketTypeMask = ertTypeMask;
        }

        public void LoadMarketTypeFilter(IEnumerable<MarketType> marketTypes)
        {
            // The mask starts at zero, so an empty sequence blocks every bubble-up; each market
            // type then ORs in its own bits.
            ushort mask = 0;
            foreach (MarketType marketType in marketTypes)
            {
                mask |= marketType.ToMarketTypeBitMask();
            }
            marketTypeMask = mask;
        }

        public void Add(ErtFilterListRec endpointFilter)
        {
            lock (lockObj)
            {
                // Records are appended, and duplicates are kept.
                ertFilterList.Add(endpointFilter);
            }
        }

        public void Add(IEnumerable<ErtFilterListRec> endpointFilters)
        {
            lock (lockObj)
            {
                ertFilterList.AddRange(endpointFilters);
            }
        }

        public void Add(TwoWayCmdListRec twoWayCommand)
        {
            // Two-way commands go to the radio's own list, from which PacketReceived later takes
            // the request that matches each response.
            radio.TwoWayCmdListAddRec(twoWayCommand);
        }

        public void Add(IEnumerable<TwoWayCmdListRec> twoWayCommands)
        {
            foreach (TwoWayCmdListRec twoWayCommand in twoWayCommands)
            {
                radio.TwoWayCmdListAddRec(twoWayCommand);
            }
        }

        public void ClearErtFilterList()
        {
            lock (lockObj)
            {
                ertFilterList.Clear();
            }
        }

        public void ClearTwoWayCmdList()
        {
            radio.TwoWayCmdListClear();
        }
    }
}
