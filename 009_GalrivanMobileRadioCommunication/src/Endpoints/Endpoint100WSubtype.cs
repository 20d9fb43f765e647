using System.ComponentModel;

namespace Galrivan.Mobile.Radio.Communication.SRead.Endpoints
{
    /// <summary>
    /// EP type subtypes for 100W
    /// </summary>
    public enum Endpoint100WSubtype
    {
        /// <summary>
        /// 100W Phase 2.
        /// </summary>
        [Description("Endpoint100WSubtype_Phase2")]
        Phase2 = 0x00,
        /// <summary>
        /// 100W Phase 2 with Leak Sensor capabilities.
        /// </summary>
        [Description("Endpoint100WSubtype_Phase2LeakSensorCapable")]
        Phase2LeakSensorCapable = 0x04,
        /// <summary>
        /// 100W Phase 3.
        /// </summary>
        [Description("Endpoint100WSubtype_Phase3")]
        Phase3 = 0x06,
        /// <summary>
        /// 100W Phase 3 with Leak Sensor capabilities.
        /// </summary>
        [Description("Endpoint100WSubtype_Phase3LeakSensorCapable")]
        Phase3LeakSensorCapable = 0x08,
        /// <summary>
        /// 100W Phase 4.
        /// </summary>
        [Description("Endpoint100WSubtype_Phase4")]
        Phase4 = 0x0A,
        /// <summary>
        /// 100W Phase 4 with Peripheral Device capabilities.
        /// </summary>
        [Description("Endpoint100WSubtype_Phase4PeripheralDeviceCapable")]
        Phase4PeripheralDeviceCapable = 0x0C,
        /// <summary>
        /// 500W.
        /// </summary>
        [Description("Endpoint100WSubtype_Mobile500W")]
        Mobile500W = 0x01,
        /// <summary>
        /// 500W w/INS.
        /// </summary>
        [Description("Endpoint100WSubtype_Mobile500WINS")]
        Mobile500WINS = 0x05
    }
}
