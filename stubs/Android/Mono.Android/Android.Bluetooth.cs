// Stand-in for Mono.Android's Android.Bluetooth: an enabled adapter; the devices in range are the paired stand-in
// devices of Phone.BluetoothDevices (the wand), none by default. Discovery and LE scans find nothing, GATT
// connections fail with a disconnect callback, an RFCOMM socket connects only to a device in range.
// (The radio used here is the project's own simulator, chosen by the radio type setting.)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidStandIn;
using Java.Util;

namespace Android.Bluetooth
{
    public enum Bond { None = 10, Bonding = 11, Bonded = 12 }
    public enum GattStatus { Success = 0, Failure = 257 }
    public enum ProfileState { Disconnected = 0, Connecting = 1, Connected = 2, Disconnecting = 3 }
    public enum ProfileType { Headset = 1, A2dp = 2, Gatt = 7, GattServer = 8 }

    public class BluetoothManager : Java.Lang.Object
    {
        public BluetoothAdapter Adapter { get; } = new BluetoothAdapter();
        public IList<BluetoothDevice> GetConnectedDevices(ProfileType profile) => new List<BluetoothDevice>();
    }

    public sealed class BluetoothAdapter : Java.Lang.Object
    {
        public const string ActionDiscoveryFinished = "android.bluetooth.adapter.action.DISCOVERY_FINISHED";
        public const string ActionDiscoveryStarted = "android.bluetooth.adapter.action.DISCOVERY_STARTED";

        public static BluetoothAdapter DefaultAdapter => ((BluetoothManager)Phone.SystemServices["bluetooth"]).Adapter;

        public bool IsEnabled { get; private set; } = true;
        public bool IsDiscovering { get; private set; }
        public ICollection<BluetoothDevice> BondedDevices => Phone.BluetoothDevices.Keys.Select(address => new BluetoothDevice(address)).ToList();

        public bool Enable() { IsEnabled = true; return true; }

        /// <summary>Nothing is in range: discovery ends at once with the finished broadcast.</summary>
        public bool StartDiscovery()
        {
            if (!IsEnabled) return false;
            // No DISCOVERY_STARTED broadcast is sent, unlike Android, which broadcasts it when
            // discovery begins.
            IsDiscovering = true;
            MainLoop.Post(() =>
            {
                IsDiscovering = false;
                Application.Context.SendBroadcast(new Intent(ActionDiscoveryFinished));
            }, 0);
            return true;
        }

        /// <summary>
        /// Unlike Android, cancelling sends no DISCOVERY_FINISHED broadcast itself, and the finish
        /// already posted by StartDiscovery still runs.
        /// </summary>
        public bool CancelDiscovery() { IsDiscovering = false; return true; }

        public BluetoothDevice GetRemoteDevice(string address)
        {
            // Only the length is checked, and lower-case letters are accepted and upper-cased,
            // whereas Android rejects any address not in upper-case hex with colons.
            if (address == null || address.Length != 17) throw new Java.Lang.IllegalArgumentException(address + " is not a valid Bluetooth address");
            return new BluetoothDevice(address.ToUpperInvariant());
        }

        public bool StartLeScan(ILeScanCallback callback) => IsEnabled;
        public void StopLeScan(ILeScanCallback callback) { }

        public interface ILeScanCallback : Android.Runtime.IJavaObject
        {
            void OnLeScan(BluetoothDevice device, int rssi, byte[] scanRecord);
        }
    }

    public sealed class BluetoothDevice : Java.Lang.Object, IParcelable
    {
        public const string ActionFound = "android.bluetooth.device.action.FOUND";
        public const string ActionAclConnected = "android.bluetooth.device.action.ACL_CONNECTED";
        public const string ActionAclDisconnected = "android.bluetooth.device.action.ACL_DISCONNECTED";
        public const string ActionBondStateChanged = "android.bluetooth.device.action.BOND_STATE_CHANGED";
        public const string ActionPairingRequest = "android.bluetooth.device.action.PAIRING_REQUEST";
        public const string ExtraDevice = "android.bluetooth.device.extra.DEVICE";

        internal BluetoothDevice(string address) { Address = address; }

        public string Address { get; }
        /// <summary>Null when the device is not in range (it has never been seen).</summary>
        public string Name => Phone.BluetoothDevices.TryGetValue(Address, out var device) ? device.Name : null;
        /// <summary>
        /// Every device in range counts as bonded, and any other device counts as unbonded; there
        /// is no Bonding state.
        /// </summary>
        public Bond BondState => Phone.BluetoothDevices.ContainsKey(Address) ? Bond.Bonded : Bond.None;

        /// <summary>
        /// Bonding never starts here, while Android returns true when it has begun bonding.
        /// </summary>
        public bool CreateBond() => false;

        /// <summary>The device is not in range: the connection attempt ends with a disconnect.</summary>
        public BluetoothGatt ConnectGatt(Context context, bool autoConnect, BluetoothGattCallback callback)
        {
            var gatt = new BluetoothGatt(this, callback);
            if (!autoConnect)
                MainLoop.Post(() => callback.OnConnectionStateChange(gatt, GattStatus.Failure, ProfileState.Disconnected), 30);
            return gatt;
        }

        public BluetoothSocket CreateRfcommSocketToServiceRecord(UUID uuid) => new BluetoothSocket(this, uuid);
    }

    public class BluetoothGattCallback : Java.Lang.Object
    {
        public virtual void OnConnectionStateChange(BluetoothGatt gatt, GattStatus status, ProfileState newState) { }
        public virtual void OnServicesDiscovered(BluetoothGatt gatt, GattStatus status) { }
        public virtual void OnCharacteristicChanged(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic) { }
        public virtual void OnCharacteristicRead(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, GattStatus status) { }
        public virtual void OnCharacteristicWrite(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, GattStatus status) { }
        public virtual void OnDescriptorWrite(BluetoothGatt gatt, BluetoothGattDescriptor descriptor, GattStatus status) { }
    }

    /// <summary>A GATT client whose device never connected: every request is refused.</summary>
    public sealed class BluetoothGatt : Java.Lang.Object
    {
        readonly BluetoothGattCallback m_Callback;
        internal BluetoothGatt(BluetoothDevice device, BluetoothGattCallback callback) { Device = device; m_Callback = callback; }

        public BluetoothDevice Device { get; }
        public IList<BluetoothGattService> Services { get; } = new List<BluetoothGattService>();
        public bool Closed { get; private set; }

        public bool DiscoverServices() => false;
        public bool ReadCharacteristic(BluetoothGattCharacteristic characteristic) => false;
        public bool WriteCharacteristic(BluetoothGattCharacteristic characteristic) => false;
        public bool WriteDescriptor(BluetoothGattDescriptor descriptor) => false;
        public bool SetCharacteristicNotification(BluetoothGattCharacteristic characteristic, bool enable) => false;
        public void Disconnect() { }
        public void Close() { Closed = true; }
    }

    public class BluetoothGattService : Java.Lang.Object
    {
        public BluetoothGattService(UUID uuid) { Uuid = uuid; }
        public UUID Uuid { get; }
        public IList<BluetoothGattCharacteristic> Characteristics { get; } = new List<BluetoothGattCharacteristic>();
    }

    public class BluetoothGattCharacteristic : Java.Lang.Object
    {
        byte[] m_Value;
        readonly List<BluetoothGattDescriptor> m_Descriptors = new List<BluetoothGattDescriptor>();
        public BluetoothGattCharacteristic(UUID uuid) { Uuid = uuid; }
        public UUID Uuid { get; }
        public byte[] GetValue() => m_Value;
        public bool SetValue(byte[] value) { m_Value = value; return true; }
        /// <summary>
        /// Characteristics here can never be given descriptors, so this always gives null, unlike
        /// Android, where descriptors can be added.
        /// </summary>
        public BluetoothGattDescriptor GetDescriptor(UUID uuid) => m_Descriptors.Find(d => d.Uuid.Equals(uuid));
    }

    public class BluetoothGattDescriptor : Java.Lang.Object
    {
        byte[] m_Value;
        public BluetoothGattDescriptor(UUID uuid) { Uuid = uuid; }
        public UUID Uuid { get; }
        public byte[] GetValue() => m_Value;
        public bool SetValue(byte[] value) { m_Value = value; return true; }
    }

    /// <summary>An RFCOMM socket: to a device in range it connects to the device's end of the link; to any other
    /// device Connect fails as Android reports it.</summary>
    public sealed class BluetoothSocket : Java.Lang.Object
    {
        readonly UUID m_Uuid;
        internal BluetoothSocket(BluetoothDevice device, UUID uuid) { RemoteDevice = device; m_Uuid = uuid; }

        public BluetoothDevice RemoteDevice { get; }
        public bool IsConnected { get; private set; }
        public Stream InputStream { get; private set; }
        public Stream OutputStream { get; private set; }

        public void Connect()
        {
            if (!Phone.BluetoothDevices.TryGetValue(RemoteDevice.Address, out var device))
                throw new Java.IO.IOException("read failed, socket might closed or timeout, read ret: -1");
            // Reads and writes share one stream object here, whereas Android gives a socket
            // separate input and output streams.
            InputStream = OutputStream = device.Connect(m_Uuid);
            IsConnected = true;
        }

        public void Close()
        {
            if (IsConnected) InputStream.Dispose();
            IsConnected = false;
            InputStream = null;
            OutputStream = null;
        }

        internal sealed class SocketStream : MemoryStream
        {
            public long Available => Length - Position;
        }
    }
}
