namespace Galrivan.Mobile.Radio.SRead
{
	/// <summary>Retrieve Interval Data.</summary>
    public enum IntervalDataType
    {
        /// <summary>Uint16 (2 byte) Hourly Interval Data.</summary>
        SixteenBitHourly = 13, //0x0D
        /// <summary>Uint16 (2 byte) 15-Minute Interval Data.</summary>
        SixteenBitFifteenMinute = 45, //0x2D
        /// <summary>UInt24 (3 byte) Daily Interval Data.</summary>
        TwentyFourBitDaily = 46, //0x2E
        /// <summary>Uint32 (4 byte) Daily Leak Sensor Data.</summary>
        LeakSensorDaily = 49,
        /// <summary>Group 45 interrupt logging (long format only).</summary>
        Group45InterruptLogging = 0x45
    }
}
