namespace Galrivan.Mobile.Radio.Communication.SRead
{
    /// <summary>
    /// Types of tamper available
    /// </summary>
    public enum TamperType
    {
        /// <summary>
        /// Low battery
        /// </summary>
        LowBattery,
        /// <summary>
        /// Cut cable
        /// </summary>
        CutCable,
        /// <summary>
        /// Reverse flow
        /// </summary>
        ReverseFlow,
        /// <summary>
        /// Leak sensor
        /// </summary>
        LeakSensorStatus,
        /// <summary>
        /// Service switch
        /// </summary>
        ServiceStatus,
        /// <summary>
        /// Metrology program counter
        /// </summary>
        MetrologyProgramCounter,
        /// <summary>
        /// Non-metrology program counter
        /// </summary>
        NonMetrologyProgramCounter,
        /// <summary>
        /// Right size complete
        /// </summary>
        RightSizeComplete,
        /// <summary>
        /// Last interval is summation
        /// </summary>
        LastIntervalIsSum,
        /// <summary>
        /// Extended Tamper
        /// </summary>
        ExtendedTamper,
        /// <summary>
        /// Last Good Read
        /// </summary>
        LastGoodRead,
        /// <summary>
        /// Peripheral device
        /// </summary>
        PeripheralDeviceType,
        /// <summary>
        /// Encoded data
        /// </summary>
        Encoded,
        /// <summary>
        /// Leak detected
        /// </summary>
        LeakDetected,
        /// <summary>
        /// Magnetic tamper
        /// </summary>
        MagneticTamper,
        /// <summary>
        /// Tilt tamper
        /// </summary>
        TiltTamper,
        /// <summary>
        /// Removal tamper
        /// </summary>
        RemovalTamper,
        /// <summary>
        /// Inversion tamper
        /// </summary>
        InversionTamper,
        /// <summary>
        /// Count of the number of meter configuration changes
        /// </summary>
        MeterConfigurationChangeCounter,
        /// <summary>
        /// A transition in progress
        /// </summary>
        TransitionPending,
        /// <summary>
        /// Meter is rotating counter clockwise
        /// </summary>
        ReverseRotation,
        /// <summary>
        /// Register communication error with meter
        /// </summary>
        RegisterCommunicationError,
        /// <summary>
        /// Meter non-fatal error
        /// </summary>
        NonFatalMeterError,
        /// <summary>
        /// Meter fatal error
        /// </summary>
        FatalMeterError,
        /// <summary>
        /// One or more of the phases has a phase loss condition
        /// </summary>
        LossOfPhase,
        /// <summary>
        /// Meter critical alarm or persistent critical alarm occurred
        /// </summary>
        CriticalAlarm,
        /// <summary>
        /// The number of operations that have occurred for the valve
        ///This value is transmitted as LSByte to MSByte
        /// </summary>
        ValveLifeStatus,
        /// <summary>
        /// The current status of the valve
        ///0x00 - Open
        ///0x01 - No valve attached to the gas meter
        ///0x02 - Stuck valve
        ///0x03 - Time out during valve close due to low battery
        ///0x04 - Valve Commanded to Closed Position
        ///0x05 - Low Temp shutoff
        ///0x06 - Tilt or tamper shutoff
        ///0x07 - Lifetime counter exceeded
        /// </summary>
        ValveStatus,
        /// <summary>
        /// Critical alarm that will indicate a problem when set in the electronics even if it is transient. This has no
        ///impact on the metrology.
        /// </summary>
        PersistentCriticalAlarm,
        /// <summary>
        /// Indicates that the meter is temperature corrected
        /// </summary>
        TemperatureCorrected,
        /// <summary>
        /// Meter is performing a prover test
        /// </summary>
        ProverMode,
        /// <summary>
        /// High pulse rate
        /// </summary>
        AirInPipe,
        /// <summary>
        /// High flow alarm
        /// </summary>
        HighFlowAlarm,
        /// <summary>
        /// High temp alarm
        /// </summary>
        HighTempAlarm,
        /// <summary>
        /// Valve overridden in the open position
        /// </summary>
        ValveOverrideState,
        /// <summary>
        /// Count of the number of power outages
        /// </summary>
        PowerOutageCount,
        /// <summary>
        /// Gas pressure indicator
        /// </summary>
        Pressure,
    }
}
