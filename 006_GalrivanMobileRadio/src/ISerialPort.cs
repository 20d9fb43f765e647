using System;

namespace Galrivan.Mobile.Radio
{
    /// <summary>
    /// Connection type used for communicating with the radio. If the radio is in Emulator Mode 
    /// the communication type can only be RS232.
    /// </summary>
    public enum CommunicationType
    {
        /// <summary>
        /// Only RS232 is allowed while the radio is in Emulator Mode.
        /// </summary>
        RS232,          //  This is the default setting. Radio communication between SRead and the device happens over USB
        BlueToothClassic,   // For this mode the Mobile communicates with the IMR via BlueTooth
        BlueToothLowEnergy, // For this mode the Mobile communicates with the IMR via low energy BlueTooth
    };

    public enum ConnectionState
    {
        Disconnected,
        Connecting,
        Connected,
        Disconnecting,
    }

    /// <summary>
    /// Parameters for setting up Rs232 connection
    /// <see cref="http://msdn.microsoft.com/en-us/library/8x0zx283.aspx"/>
    /// </summary>
    public interface ISerialPort : IDisposable
    {
        int ReadTimeout { get; set; }

        int WriteTimeout { get; set; }

        string PortName { get; set; }

        int BaudRate { get; set; }

        bool DtrEnable { get; set; }

        bool RtsEnable { get; set; }

        /// <summary>
        /// Tracks the link lifecycle; connection_state moves through Connecting and Disconnecting
        /// between the two settled states.
        /// </summary>
        ConnectionState connection_state { get; }

        DateTime LastRxTime { get; set; }

        void Open();

        void Close();

        bool IsOpen { get; }

        int BytesToRead { get; }

        /// <summary>
        /// Null when the connection cannot report a battery level.
        /// </summary>
        byte? BatteryLevel { get; }

        string ModelNumber { get; }

        string SerialNumber { get; }

        string FirmwareRevision { get; }

        /// <summary>
        /// Invoked by the driver when incoming data is available; the argument is the sender.
        /// </summary>
        Action<object> DataReceived { get; set; }

        Action<object, SerialPortError> ErrorReceived { get; set; }

        /// <summary>
        /// Scans for the given MAC address for the given duration; results arrive through
        /// BLEDeviceDiscovered and the end through BLEScanStopped.
        /// </summary>
        void StartBLEScan(string macAddress, int duration);

        void StopBLEScan();

        /// <summary>
        /// The bool argument reports detail about how the link was lost.
        /// </summary>
        Action<bool> BLEDisconnected { get; set; }

        Action<string, string> BLEDeviceDiscovered { get; set; }

        Action BLEScanStopped { get; set; }

        /// <summary>
        /// Reads a single byte as an int; semantics follow the usual serial-port ReadByte contract.
        /// </summary>
        int ReadByte();

        int Read(byte[] Buffer, int Start, int Length);

        void Write(byte[] Buffer, int Start, int Length);

        void DiscardInBuffer();

        bool ClearIMRBuffer();
    }

    public enum PlatformId
    {
        Unknown,
        PC,
        Android,
        iOS,
        Mrt,
        Xr
    }
}
