namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>
    ///Status Data aka Radio Status.
	///
    ///The device should return a copy of the 2-byte radio status each time a command 
    ///is fetched from the SmartReceiver. This allows the SmartReceiver to be aware of 
    ///any radio failures since the last command from the radio. Bit values that define 
    ///the radio status are provided below. The radio status values in bold type are the 
    ///fixed values assigned for a radio status response to a command from an MC3 radio.
    /// </summary>
    public enum MC3RadioStatus : int
    {
        /// <summary>
        /// Values up to RadioOK are single bits, so a two-byte status word can combine several of
        /// them.
        /// </summary>
        TxAntennaError = 0x0002,
        TxInoperative = 0x0004,
        TxTooHot = 0x0008,
        TxOK = 0x0010,
        TemperatureWarning = 0x0020,
        TemperatureCritical = 0x0040,
        TemperatureNormal = 0x0080,
        VoltageCritical = 0x0100,
        VoltageNormal = 0x0200,
        RightReceiverInoperative = 0x0400,
        LeftReceiverInoperative = 0x0800,
        RadioError = 0x1000,
        RadioOK = 0x2000,
        /// <summary>
        /// The four receiver values are not single bits: 8193 is 0x2001, or RadioOK plus bit 0.
        /// 8194 is 0x2002, which equals RadioOK | TxAntennaError, so a bitwise test cannot tell
        /// those two apart.
        /// </summary>
        RightReceiverOK = 8193,
        LeftReceiverOK = 8194,
        RightReceiverMissing = 8195,
        LeftReceiverMissing = 8196
    }
}
