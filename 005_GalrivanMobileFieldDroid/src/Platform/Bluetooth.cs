/*
 * Wraps the Android default Bluetooth adapter for scanning and pairing. GetEnumeratedDevices
 * clears the found-device map and starts discovery; a receiver then reports each device through
 * FireBluetoothDeviceAddedEvent, which keys devices by address, and reports the end of the scan
 * through FireBluetoothScanCompleteEvent. The task-returning methods complete at once, and scan
 * results arrive only through the events. Paired devices are read straight from the adapter's
 * bonded set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Bluetooth;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;

namespace Galrivan.Mobile.Field.Droid.Platform
{
    /// <summary>
    /// Bluetooth discovery and pairing. Discovery results arrive through BluetoothReceiver, which
    /// calls the Fire methods; a device found again during a scan is reported as updated.
    /// </summary>
    public class Bluetooth : IBluetooth
    {
        /// <summary>
        /// Devices of the current scan, keyed by address. The map is cleared at each scan start, so
        /// a device seen in an earlier scan is reported as added again.
        /// </summary>
        private readonly Dictionary<string, BluetoothDeviceInfo> m_FoundDevices = new Dictionary<string, BluetoothDeviceInfo>();

        public event Action<BluetoothDeviceInfo> BluetoothDeviceAddedEvent;
        public event Action<BluetoothDeviceInfo> BluetoothDeviceUpdatedEvent;
        public event Action BluetoothScanCompleteEvent;

        public bool IsEnabled
        {
            // False on a device with no Bluetooth adapter, where DefaultAdapter is null.
            get { return BluetoothAdapter.DefaultAdapter != null && BluetoothAdapter.DefaultAdapter.IsEnabled; }
        }

        public Task GetEnumeratedDevices()
        {
            m_FoundDevices.Clear();
            // With no adapter, nothing starts and no scan events follow.
            BluetoothAdapter.DefaultAdapter?.StartDiscovery();
            return Task.FromResult(0);
        }

        public Task StopGetEnumeratedDevices()
        {
            BluetoothAdapter.DefaultAdapter?.CancelDiscovery();
            return Task.FromResult(0);
        }

        public Task<bool> PairBluetoothDevice(string DeviceID)
        {
            BluetoothDevice device = BluetoothAdapter.DefaultAdapter.GetRemoteDevice(DeviceID);
            // A device that is already bonded reports success without a new bond request.
            if (device.BondState == Bond.Bonded)
            {
                return Task.FromResult(true);
            }
            // CreateBond only starts pairing, so true means the request began, not that pairing
            // has finished.
            return Task.FromResult(device.CreateBond());
        }

        public Task<List<BluetoothDeviceInfo>> GetPairedDevices()
        {
            // No adapter gives an empty list. Each bonded device uses its address as DeviceId and
            // is marked Paired.
            var devices = BluetoothAdapter.DefaultAdapter == null
                ? new List<BluetoothDeviceInfo>()
                : BluetoothAdapter.DefaultAdapter.BondedDevices
                    .Select(d => new BluetoothDeviceInfo { DeviceId = d.Address, DeviceName = d.Name, Paired = true })
                    .ToList();
            return Task.FromResult(devices);
        }

        public void FireBluetoothDeviceAddedEvent(string deviceName, string deviceAddress)
        {
            // A repeated address only updates the name on the stored object, so listeners that
            // hold that object see the new name.
            if (m_FoundDevices.TryGetValue(deviceAddress, out BluetoothDeviceInfo known))
            {
                known.DeviceName = deviceName;
                BluetoothDeviceUpdatedEvent?.Invoke(known);
                return;
            }

            var device = new BluetoothDeviceInfo { DeviceId = deviceAddress, DeviceName = deviceName };
            m_FoundDevices[deviceAddress] = device;
            BluetoothDeviceAddedEvent?.Invoke(device);
        }

        public void FireBluetoothScanCompleteEvent()
        {
            BluetoothScanCompleteEvent?.Invoke();
        }
    }
}
