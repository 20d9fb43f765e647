/*
 * Simulates a BLE-capable serial port for tests. Tests register fake devices in a shared static
 * list, each with a discovery delay. StartBLEScan runs a background loop that reports each device
 * through BLEDeviceDiscovered once its delay has passed, then raises BLEScanStopped when the
 * duration ends or StopBLEScan asks it to stop. The most recently constructed instance is kept
 * statically, so the static DisconnectBLE can raise BLEDisconnected on it. Open either simulates a
 * failed connection or marks the port connected and sends its initial replies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Galrivan.Mobile.Radio;

namespace Galrivan.Mobile.Radio.Communication.SRead.Simulator
{
    public sealed class FakeBleSerialPort : FakeSerialPort
    {
        /// <summary>
        /// This class is used to contain BLE scan settings
        /// </summary>
        private class BleScanSettings
        {
            private readonly string mAddress;
            private int mScanMillseconds;

            public BleScanSettings(string address, int scanMillseconds)
            {
                mAddress = address;
                mScanMillseconds = scanMillseconds;
            }

            public string Address { get { return mAddress; } }
            public int ScanMillseconds { get { return mScanMillseconds; } }
        }

        /// <summary>
        /// Set by each constructor, so it refers to the last port created; null until one is
        /// constructed.
        /// </summary>
        private static FakeBleSerialPort _currentInstance;
        public static FakeBleSerialPort GetInstance()
        {
            return _currentInstance;
        }


        /// <summary>
        /// Static, so every instance and every scan share the same registered devices.
        /// </summary>
        private static List<FakeBleDeviceInfo> BleDevicesToDiscover = new List<FakeBleDeviceInfo>();
        /// <summary>
        /// Set by StopBLEScan and polled by the scan loop; cleared again at the start of each
        /// StartBLEScan.
        /// </summary>
        private static bool BleScanCancelRequested = false;
        public static bool BleScanCanceled { get; private set; }
        /// <summary>
        /// Passed unchanged to BLEDisconnected handlers when DisconnectBLE runs.
        /// </summary>
        public static bool BleDisconnectExpected { get; set; } = false;

        private class FakeBleDeviceInfo : BleDeviceInfo
        {

            public FakeBleDeviceInfo(string name, string macAddress, int delay, byte tone = 7) : base(name, macAddress)
            {
                Delay = delay;
                // The tone byte, 7 unless given, is mapped to a WakeupTone through getWakeupTone.
                Tone = tone.getWakeupTone();
            }

            /// <summary>
            /// Milliseconds after scan start before the device is reported.
            /// </summary>
            public int Delay { get; private set; }
            public WakeupTone Tone { get; set; }
            public bool Discovered { get; set; }
        }

        public FakeBleSerialPort() : base()
        {
            _currentInstance = this;
        }

        public static void AddBleDeviceToDiscover(string name, string port, int delay, byte tone = 7)
        {
            // Name and MAC must both match to count as a duplicate, so the same name with another
            // MAC is added as a separate device.
            if (!BleDevicesToDiscover.Any(item => item.Name == name && item.MacAddress == port))
            {
                BleDevicesToDiscover.Add(new FakeBleDeviceInfo(name, port, delay, tone));
            }
        }

        public static void RemoveBleDeviceToDiscover(string name, string port)
        {
            // Because AddBleDeviceToDiscover rejects duplicates, there is at most one match;
            // nothing happens if none is found.
            int i = BleDevicesToDiscover.FindIndex(item => item.Name == name && item.MacAddress == port);
            if (i >= 0)
            {
                BleDevicesToDiscover.RemoveAt(i);
            }
        }

        public static void ClearBleDevicesToDiscover()
        {
            BleDevicesToDiscover.Clear();
        }


        public override void StartBLEScan(string macAddress = "", int duration = 100)
        {
            BleScanCanceled = false;
            BleScanCancelRequested = false;
            // The scan runs on the thread pool, so StartBLEScan returns at once and results arrive
            // through the callbacks.
            Task.Run(() =>
            {
                StartBleScanAsync(new BleScanSettings(macAddress, duration));
            });
        }

        public override void StopBLEScan()
        {
            BleScanCancelRequested = true;
        }

        private void StartBleScanAsync(BleScanSettings settings)
        {
            // Clearing the flags lets every device be reported again in each new scan.
            foreach (var device in BleDevicesToDiscover)
            {
                device.Discovered = false;
            }

            // Tick count at scan start. For example, with duration 100, a device with Delay 30 is
            // reported on the first pass once 30 ms have elapsed, and one with Delay 150 is never
            // reported.
            int endTime = Environment.TickCount;
            int elapsedTime = 0;
            while (Environment.TickCount < endTime + settings.ScanMillseconds)
            {
                // The ready devices are snapshotted with ToList before the discovery callbacks are
                // raised.
                var devicesReady = (from dev in BleDevicesToDiscover
                                    where dev.Delay <= elapsedTime && dev.Discovered == false
                                    select dev).ToList();
                foreach (FakeBleDeviceInfo dd in devicesReady)
                {
                    BLEDeviceDiscovered(dd.Name, dd.MacAddress);
                    // Marking the device keeps it from being reported twice in one scan.
                    dd.Discovered = true;
                }
                // Cancellation is checked after the ready devices are reported, so devices due on
                // this pass are still delivered.
                if (BleScanCancelRequested)
                {
                    BleScanCanceled = true;
                    break;
                }

                elapsedTime = Environment.TickCount - endTime;
            }
            // Raised both when the duration runs out and after a cancellation.
            if (BLEScanStopped != null)
            {
                BLEScanStopped();
            }
        }

        public override void Open()
        {
            // Blocks the caller for OpenDelayMilliSec.
            Task.Delay(OpenDelayMilliSec).Wait();                     // Simulate connection
            passThruMode = false;
            connection_state = ConnectionState.Connecting;

            // On the failure path, BLEDisconnected is raised and an exception is thrown; IsOpen is
            // not set and the state stays Connecting.
            if (SimulateBLEDisconnect == true)
            {
                DisconnectBLE();
                throw new Exception("OpenShouldFail is set to true.");
            }

            ClearReadBuffer();
            IsOpen = true;
            connection_state = ConnectionState.Connected;


            FirmwareRevision = "00.70";
            if (TwoWaySupported == true)
            {
                SendJFFS2();
            }

            SendAck();
        }

        /// <summary>
        /// This should trigger the BLEDisconnected event methods.
        /// Suppose to be automatically called after Open fails.
        /// </summary>
        public static void DisconnectBLE()
        {
            // Does nothing if no instance exists or no handler is attached.
            GetInstance()?.BLEDisconnected?.Invoke(BleDisconnectExpected);
        }
    }
}
