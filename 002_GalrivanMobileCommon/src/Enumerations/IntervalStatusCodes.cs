namespace Galrivan.Mobile.Common.Enumerations
{
    /// <summary>
    /// Enumerator representing the different status codes that indicate a problem in the
    /// calculation of an Interval.
    /// </summary>
    public enum IntervalStatusCodes
    {
        /// <summary>
        /// UnusedInterval is 0, so an unfilled interval defaults to unused rather than Success.
        /// </summary>
        UnusedInterval = 0,
        /// <summary>
        /// Values after this are implicit ordinals, so inserting a member shifts every later code.
        /// </summary>
        Success,
        PositiveFlowOverflow,
        EncoderDigitError,
        CouldNotReadEncoder,
        NegativeFlowOverflow,
        CantCalculateInterval,
        OldestIntervalIsSummation,
        SuccessIntervalIsSummation,
        Undefined,
        SuccessConsumptionUnavailable,
        SuccessSummationConsumptionUnavailable,
        SuccessCantCalculateConsumption,
        UnknowError,
        ReadingNotCollected,
        ADConverterError,
        DeviceNotConnected,
        NegativeDCVoltageTooLarge,
        PositiveDCVoltageTooLarge,
        VoltageErrorOutOfRange,
        VoltageNotPresent
    }
}
