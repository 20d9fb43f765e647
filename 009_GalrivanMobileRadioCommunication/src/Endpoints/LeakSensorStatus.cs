using System.ComponentModel;

namespace Galrivan.Mobile.Radio.Communication.SRead.Endpoints
{
    /// <summary>
    /// Leak Sensor status info
    /// </summary>
    public enum LeakSensorStatus
    {
        /// <summary>
        /// Connection status unknown.
        /// </summary>
        [Description("LeakSensorStatus_Unknown")]
        Unknown = 0x00,
        /// <summary>
        /// Endpoint type does not support a leak sensor.
        /// </summary>
        [Description("LeakSensorStatus_NotSupported")]
        NotSupported = 0x01,
        /// <summary>
        /// Leak sensor not connected.
        /// </summary>
        [Description("LeakSensorStatus_NotConnected")]
        NotConnected = 0x02,
        /// <summary>
        /// Leak sensor is not functional.
        /// </summary>
        [Description("LeakSensorStatus_NotFunctional")]
        NotFunctional = 0x03,
        /// <summary>
        /// Leak sensor is connected.
        /// </summary>
        [Description("LeakSensorStatus_Connected")]
        Connected = 0x04
    }
}
