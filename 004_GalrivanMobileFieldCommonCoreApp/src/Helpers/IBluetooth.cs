/*
 * Bluetooth contract: a scan reports devices through the added and updated events and ends with
 * the scan-complete event, which the Fire methods also raise; other calls pair a device by ID or
 * list paired ones.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    public interface IBluetooth
    {
        event Action<BluetoothDeviceInfo> BluetoothDeviceAddedEvent;
        event Action<BluetoothDeviceInfo> BluetoothDeviceUpdatedEvent;
        event Action BluetoothScanCompleteEvent;

        Task GetEnumeratedDevices();
        Task StopGetEnumeratedDevices();
        Task<bool> PairBluetoothDevice(string DeviceID);

        Task<List<BluetoothDeviceInfo>> GetPairedDevices();
        void FireBluetoothDeviceAddedEvent(string deviceName, string deviceAddress);

        void FireBluetoothScanCompleteEvent();

        bool IsEnabled { get; }
    }
}
