using System;

namespace Galrivan.Mobile.Radio.Communication.SRead.Endpoints
{
    /// <summary>
    /// Peripheral device types
    /// </summary>
    [Flags]
    public enum PeripheralDeviceTypes
    {
        /// <summary>
        /// Endpoint does not support peripheral device information.
        /// </summary>
        NotSupported = 0x00,
        /// <summary>
        /// There is no peripheral device attached.
        /// </summary>
        None = 0x01,
        /// <summary>
        /// A leak sensor is attached to the endpoint.
        /// </summary>
        LeakSensor = 0x02,
        /// <summary>
        /// A control valve is attached to the endpoint.
        /// </summary>
        ControlValve = 0x04
    }
}
