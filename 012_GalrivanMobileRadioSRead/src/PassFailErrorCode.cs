namespace Galrivan.Mobile.Radio.SRead
{
	/// <summary>Pass and Fail Error Codes.</summary>
    public enum PassFailErrorCode
    {
        /// <summary>Failure</summary>
        GeneralFailure = 0,

        /// <summary>Success</summary>
        Success = 1,
        /// <summary>Command Not Supported</summary>
        CommandNotSupported = 2,
        /// <summary>Wrong utility ID, e.g. option board connected to GE system</summary>
        WrongUtilityID = 3,
        /// <summary>CRC32 failed</summary>
        CRC32_incorrect = 4,
        /// <summary>Aim is disabled and thus cannot send or record back to the host</summary>
        Endpointlocked = 5,
        /// <summary>Parameter content is invalid. Parameter error." or, "Error in Parameter"</summary>
        ParameterError = 6,
        /// <summary>Could not write to flash for parameter</summary>
        FlashWriteError = 7,
        /// <summary>Sum of the interval data counts exceed the total request data.</summary>
        IntervalDataSumGreaterThanTotalCounts = 8,
        /// <summary>Requested data exceeds the available data.</summary>
        RequestedIntervalUnavailable = 9,
        /// <summary>The command is not 2 bytes plus a number of octets corresponding to data type.</summary>
        InvalidCommandLength = 10,
        /// <summary>Parameter value is outside the accepted range for the parameter.</summary>
        ParameterOutOfRange = 11,
        /// <summary>Channel mask exceeds number of bits for type of VHF</summary>
        ChannelMaskError = 12,
        /// <summary>Command not supported for current power mode or MC3 feature flag</summary>
        MessageNotSupportedForThisModeOrPower = 13,
        /// <summary>The valve or the switch attached to the endpoint has been disconnected and should be closed to discontinue the flow of commodity to the installation.</summary>
        ServiceDisconnectionComplete = 16,
        /// <summary>The valve or the switch attached to the endpoint has been connected and should be opened to allow the flow of commodity to the installation.</summary>
        ServiceConnectionComplete = 17,
        /// <summary>Since the load side voltage was absent, the valve or switch was already disconnected.</summary>
        ServiceWasAlreadyDisconnected = 18,
        /// <summary>Since the load side voltage was present, the valve or switch was already connected.</summary>
        ServiceWasAlreadyConnected = 19,
        /// <summary>Endpoint battery too weak to operate mechanism.</summary>
        ValveRequestFailed_BatteryProblem = 32,
        /// <summary>Endpoint was unable to disconnect service due to valve or switch being stuck closed.</summary>
        DisconnectionFailed_ValveOrSwitchStuck = 33,
        /// <summary>Endpoint was unable to connect service due to valve or switch being stuck open.</summary>
        ConnectionFailed_ValveOrSwitchStuck = 34,
        /// <summary>   If specifying that the valve should not be opened until gas flows is detected then it was unable to observe gas flows.</summary>
        DisconnectionFailed_GasStillFlowing = 35,
        /// <summary>Ambient air temperature outside acceptable range</summary>
        ValveRequestFailed_TemperatureOutOfRange = 36,
        /// <summary>Either the parameters were set to disable the valve, or one or more failures in the valve designated that the valve be disabled.</summary>
        ValveOrSwitchDisabled = 37,
        /// <summary>Feature is not available</summary>
        HardwareFault = 38,
        /// <summary>The valve was closed for too much flow</summary>
        ValveClosedForMaxFlowExceeded = 39,
        /// <summary>The endpoint determined this was an attack</summary>
        EndpointCannotAuthenticateCommand = 40,
        /// <summary>Command received outside time window - or the endpoint is unable to maintain its notion of time at the time of command processing and the command requires it to know the time</summary>
        CommandReceivedOutsideTimeWindow = 41,
        /// <summary>Time change circumstances do not allow time change now - the meter is likely in the initial down-count period</summary>
        TimeChangeNotAllowedNow = 42,
        /// <summary>Time setting does not pass filter to validate time change</summary>
        TimeSettingTooDifferentFromCurrent = 43,
        /// <summary>Clock not able to be set for other reasons</summary>
        InvalidTimeSetting = 44,
        /// <summary>Exceptions should be sufficient to guarantee this not to occur</summary>
        CommandFormatDoesNotMatchSecurityState = 45,
        /// <summary>Must be disarmed to do this type of command, or an attempt to arm the valve when it is already armed will result in this response</summary>
        SwitchOrValveIsArmed = 46,
        /// <summary>4 byte CRC for each key was incorrect, key upgrade terminated</summary>
        KeyChangeCommandSignedWithImproperKey = 47,
        /// <summary>Requested interval data no longer available, but some additional data may be available using derived interval values</summary>
        RequestedDataNoLongerAvailable = 48,
        /// <summary>SRead does not need to handle this type of error, it is more for NetComm. The section of the message to be reassembled contains a fragment that is out of sequence</summary>
        FragmentOutOfSequence = 49,
        /// <summary>SRead does not need to handle this type of error, it is more for NetComm. One or more of the fragments failed a CRC. The reassembled data will not be used.</summary>
        FragmentReassemblyFailed = 50,
        /// <summary>Possibly because of invalid fragmentation fields - reassembly would revert to SmartReceiver software in this case.</summary>
        FragmentationTypeNotSupported = 51,
        /// <summary>Cannot arm an already armed switch or valve</summary>
        SwitchWasAlreadyArmed = 52,
        /// <summary>the attempted read/write transaction cannot be done because the requested register is engaged by another command</summary>
        RegisterBusy = 53,
        /// <summary>Attempted to connect switch or valve at a time when voltage was present - do not allow voltage to be present when connecting switch or valve</summary>
        ConnectFailed_LoadSideVoltagePresent = 54,
        /// <summary>Successfully re-reqd, but data not available</summary>
        DemandResetSuccessButDataUnavailable = 55,
        /// <summary>Successfully req but data not available</summary>
        DemandResetPending_DataUnavailable = 56,
        /// <summary>Attempted arming of an empty valve</summary>
        ArmingFailed = 57,
        /// <summary>Valve is set to 10% open (Tech 100s Specific).</summary>
        ValveSetFor10PercentFlow = 64,
        /// <summary>Valve is set to 20% open (Tech 100s Specific).</summary>
        ValveSetFor20PercentFlow = 65,
        /// <summary>Valve is set to 30% open (Tech 100s Specific).</summary>
        ValveSetFor30PercentFlow = 66,
        /// <summary>Valve is set to 40% open (Tech 100s Specific).</summary>
        ValveSetFor40PercentFlow = 67,
        /// <summary>Valve is set to 50% open (Tech 100s Specific).</summary>
        ValveSetFor50PercentFlow = 68,
        /// <summary>Valve is set to 60% open (Tech 100s Specific).</summary>
        ValveSetFor60PercentFlow = 69,
        /// <summary>Valve is set to 70% open (Tech 100s Specific).</summary>
        ValveSetFor70PercentFlow = 70,
        /// <summary>Valve is set to 80% open (Tech 100s Specific).</summary>
        ValveSetFor80PercentFlow = 71,
        /// <summary>Valve is set to 90% open (Tech 100s Specific).</summary>
        ValveSetFor90PercentFlow = 72,
        /// <summary>Service switch is disabled</summary>
        ServiceSwitchIsDisabled = 73,
        /// <summary>AIM detected a security violation, probably bad key, so it processed essentially a meter quit cipher communications state mode exit</summary>
        RegisterSecurityError = 74,
        /// <summary>some register attribute was invalid such as proc code or registerID</summary>
        InvalidRegisterProcedureData = 75,
        /// <summary>33h required to be point-to-point</summary>
        CommandNotPointToPoint = 76,
        /// <summary>AIM/AIM Nano unable to process command do to a fault condition, or some operation is in progress</summary>
        DeviceWasNotReady = 77,
        /// <summary>AIM/AIM Nano was unable to disconnect due to Czech Gas Tariff code service limiting, unsuccessful even after override</summary>
        DisconnectFailed_ServiceLimitingOverride = 78,
        /// <summary>AIM/AIM Nano tried to connect or reconnect with override, but voltage on mech line side min +Bat0 capacitor threshold so it could not power up</summary>
        CapacitorNotCharged = 79,
        /// <summary>AIM services cannot detect a stator/switch closed or a valve is armed and opened because there is no voltage on unit's load-side (500s). AIM/AIM Nano 100s/iPERL/MAG-8: switch//valve must be already closed to return this</summary>
        ConnectFailed_LoadSideVoltageAbsent = 80,
        /// <summary>AIM/AIM Nano 100s/iPERL/MAG-8: returned when switch/valve must be in closed/OFF position, but voltage from battery detected. Also AIM/AIM Nano: Could occur in circumstances that cause TagTester to ignore command. If voltage present, fraud cannot be done</summary>
        DisconnectFailed_LoadSideVoltagePresent = 81,
        /// <summary>UIM found demand reset command and Did Not know if it executed or not.</summary>
        DemandResetFailed_UncertainResult = 82,
        /// <summary>AIM/AIM Nano 500s: Switch was Armed, but Load Side Voltage not checked,and Stator already closed.</summary>
        SwitchAlreadyOpen_NowDisarmed = 83,
        /// <summary>AIM/AIM Nano Disconnect failed since load side was not grounded - Voltage is detected on the Load side when it should be grounded.</summary>
        DisconnectedButLoadSideVoltagePresent = 84,
        /// <summary>AIM/AIM Nano - UIM fault</summary>
        SwitchHardwareDefect = 85,
        /// <summary>Specified Geo Mode not supported by this endpoint.</summary>
        GeoModeNotAllowed = 86,
        /// <summary>Endpoint already in Geo Mode, and does not support restarting it.</summary>
        AlreadyInGeoMode = 87,
        /// <summary>Endpoint output buffer overflow</summary>
        Endpoint100TDataTooLarge = 88,
        /// <summary>Encrypted request required for operation</summary>
        RequestMustBeSecured = 89,
        /// <summary>Valve state is unknown</summary>
        ValveStateUnknown = 90,
        /// <summary>Device is processing.</summary>
        DeviceIsProcessingCommand = 91,
        /// <summary>Device is busy</summary>
        EndpointIsBusy = 92,
        /// <summary>If the Endpoint receives a commands fragment 2 or greater then a fragment 0 or 1 preceded it, then the SmartReceiver should correct this problem by resending the fragments in the correct order.</summary>
        MissingFragment = 93,
        /// <summary>Could not communicate with device successfully. Timed out. Could be device incompatibility, bad cable connection, or genuine device failure.</summary>
        PeripheralDeviceTimeout = 94,
        /// <summary>Arming valve failed because there is 24VAC on the load side.  The meter should have a metal cover over the load side (the side with the green, white and red wires), when the cover is removed the 24VAC is broken.</summary>
        ArmingFailed_LoadSideVoltagePresent = 95,
        /// <summary>Could occur in circumstances where TagTester is the UIM</summary>
        ValveShutoffDueToHighTemp = 96,
        /// <summary>Valve attempted to open due to a pressure drop, however, an air in pipe event prevented this from taking place.  Air in pipe certainly can happen under normal conditions and the event may not warrant an indication to the utility, which is why this response may not be correct.</summary>
        ValveShutoffDueToAirInPipe = 97,
        /// <summary>An Open command was received and executed while the valve was in Automatic state, thus causing the valve/switch to operate without exception. However, all future pressure events will be ignored by the valve</summary>
        ValveRequestFailedDueToPreviousOverride = 98,
        /// <summary>Generic high pressure exceptions.</summary>
        ValveShutoffDueToHighPressure = 99,
        /// <summary>Generic low pressure exceptions.</summary>
        ValveShutoffDueToLowPressure = 100,
        /// <summary>Device is in the Decommissioned State</summary>
        DeviceInDecommissionedState = 101,
        /// <summary>   Connect With Override successful. </summary>
        ConnectWithOverrideSuccessful = 129,
        /// <summary>Disconnect With Override successful.</summary>
        DisconnectWithOverrideSuccessful = 130,
        /// <summary>ARM With Override successful.</summary>
        ARMWithOverrideSuccessful = 131,
        /// <summary>Legally relevant log full.</summary>
        LegallyRelevantLogFull = 132,
        /// <summary>Valve state unknown with override. </summary>
        ValveStateUnknownWithOverride = 133,
        /// <summary>GeoRequest 0x22: Success: Requested Data Not Available - Date Time Not Initialized.</summary>
        SuccessNotRequestedDateTime = 995,
        /// <summary>GeoRequest 0x22: Requested Data Not Available - No Leak Sensor Attached.</summary>
        NoLeakSensorAttached = 996,
        /// <summary>GeoRequest 0x22: Requested Data Not Available - Endpoint Does Not Have Event Log Data.</summary>
        NoEventsAvailable = 997,
        /// <summary>GeoRequest 0x22: Success: Requested Data Not Available - No Leak Sensor Readings.</summary>
        NoLeakSensorReadings = 998,
        /// <summary>GeoRequest 0x22: Consumption data not available.</summary>
        ConsumptionReadingNotAvail = 999

    }
}
