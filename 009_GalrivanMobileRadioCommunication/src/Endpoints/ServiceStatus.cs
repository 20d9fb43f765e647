namespace Galrivan.Mobile.Radio.Communication.SRead.Endpoints
{
    /// <summary>
    /// Service status
    /// </summary>
    public enum ServiceStatus
    {
        /// <summary>
        /// Service state unknown, error in register or customer switch.
        /// </summary>
        Unknown = 0x00,
        /// <summary>
        /// The endpoint class does not contain a service switch.
        /// </summary>
        NotSupported = 0x01,
        /// <summary>
        /// Service is connected and available.
        /// </summary>
        Connected = 0x02,
        /// <summary>
        /// 500W only.  Applies to 500W units configured for Signed Service Limiter 
        /// Override Security when power in the switch capacitor has not yet
        /// reached operating level following a disruption in the power to the
        /// meter.  Details:  Radio Driver Design Specification Rev. 6.2, section
        /// 5.9.2.
        /// </summary>
        Restricted = 0x03,
        /// <summary>
        /// Service is disconnected (no power).
        /// </summary>
        Disconnected = 0x04,
        /// <summary>
        /// Service is armed.  Power is present on the meter side of the switch and
        /// the switch can be closed.
        /// </summary>
        Armed = 0x05,
        /// <summary>
        /// Switch error, switch is defective.
        /// </summary>
        Error = 0x06
    }
}
