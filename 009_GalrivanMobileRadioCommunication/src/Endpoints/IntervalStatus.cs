namespace Galrivan.Mobile.Radio.Communication.SRead.Endpoints
{
    /// <summary>
    /// Interval status response
    /// </summary>
    public enum IntervalStatus
    {
        /// <summary>
        /// Unused interval
        /// </summary>
        UnusedInterval = 0,
        /// <summary>
        /// Success
        /// </summary>
        Success = 1,
        /// <summary>
        /// Positive flow overflow
        /// </summary>
        PositiveFlowOverflow = 2,
        /// <summary>
        /// Encoder digit error
        /// </summary>
        EncoderDigitError = 3,
        /// <summary>
        /// Could not read encoder
        /// </summary>
        CouldNotReadEncoder = 4,
        /// <summary>
        /// Negative flow overflow
        /// </summary>
        NegativeFlowOverflow = 5,
        /// <summary>
        /// Can't calculate interval
        /// </summary>
        CantCalculateInterval = 6,
        /// <summary>
        /// Oldest interval is summation
        /// </summary>
        OldestIntervalIsSummation = 7,
        /// <summary>
        /// Success interval is summation
        /// </summary>
        SuccessIntervalIsSummation = 8,
        /// <summary>
        /// Undefined
        /// </summary>
        Undefined = 9,
        /// <summary>
        /// Success consumption unavailable
        /// </summary>
        SuccessConsumptionUnavailable = 10,
        /// <summary>
        /// Success summary consumption unavailable
        /// </summary>
        SuccessSummationConsumptionUnavailable = 11,
        /// <summary>
        /// Success can't calculate consumption
        /// </summary>
        SuccessCantCalculateConsumption = 12,
        /// <summary>
        /// Unknown error
        /// </summary>
        UnknownError = 13,
        /// <summary>
        /// Reading not collected
        /// </summary>
        ReadingNotCollected = 14,
        /// <summary>
        /// Analog to digits converter error
        /// </summary>
        ADConverterError = 15,
        /// <summary>
        /// Device is not connected
        /// </summary>
        DeviceNotConnected = 16,
        /// <summary>
        /// Negative DC voltage is too large
        /// </summary>
        NegativeDCVoltageTooLarge = 17,
        /// <summary>
        /// Positive DC voltage is too large
        /// </summary>
        PositiveDCVoltageTooLarge = 18,
        /// <summary>
        /// Voltage error out of range
        /// </summary>
        VoltageErrorOutOfRange = 19,
        /// <summary>
        /// Voltage is not present
        /// </summary>
        VoltageNotPresent = 20,
        /// <summary>
        /// Overflow
        /// </summary>
        Overflow = 21,
        /// <summary>
        /// Data before an error: the interval is not stored
        /// </summary>
        Data_Before_Error = 22,
        /// <summary>
        /// Good interval during which the time changed
        /// </summary>
        GoodInterval_TimeChanged = 23,
        /// <summary>
        /// Good interval during which the consumption changed
        /// </summary>
        GoodInterval_ConsumptionChanged = 24,
        /// <summary>
        /// Good interval during which the consumption and the time changed
        /// </summary>
        GoodInterval_ConsumptionTimeChanged = 25,
        /// <summary>
        /// Good interval whose read is calculated from the good read after a changed one
        /// </summary>
        CalculatedInterval = 26,
        /// <summary>
        /// Good interval before a bad one: its read is not usable
        /// </summary>
        MeterRolloverGain = 27,
        /// <summary>
        /// Good interval after changed ones, before a bad one
        /// </summary>
        MeterRolloverLoss = 28
    }
}
