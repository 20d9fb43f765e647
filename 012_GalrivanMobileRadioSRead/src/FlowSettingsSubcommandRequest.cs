namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>   Flow settings subcommand request. </summary>
    ///
    /// <remarks>   AIM GEO: used for command codes for General Geo Request (0x29) send, </remarks>

    public enum FlowSettingsSubcommandRequest
    {
        /// <summary>   Reads Status byte. </summary>
        GetStatus = 0x00,
        /// <summary>   Asserts Valve and Switch Off bits. </summary>
        EnableFlow = 0x01,
        /// <summary>   As per EnableFlow, but overrides Czech Tariff switch limit. </summary>
        EnableFlowOverride = 0x81,
        /// <summary>   Asserts Valve and Switch On bits. </summary>
        DisableFlow = 0x02,
        /// <summary>   As per DisableFlow, but overrides Czech Tariff switch limit. </summary>
        DisableFlowOverride = 0x82,
        /// <summary>   Asserts Valve On Bit. </summary>
        ArmValve = 0x03,
        /// <summary>   As per ArmValve, but overrides Czech Tariff valve limit. </summary>
        ArmValveOverride = 0x83,
        /// <summary>   Valve set to restricted. </summary>
        SetValveToRestriced = 0x35,
        /// <summary>   Valve set to 10% open (100s Mode). </summary>
        SetValve10Percent = 0x31,
        /// <summary>   Valve set to 20% open (100s Mode). </summary>
        SetValve20Percent = 0x32,
        /// <summary>   Valve set to 30% open (100s Mode). </summary>
        SetValve30Percent = 0x33,
        /// <summary>   Valve set to 40% open (100s Mode). </summary>
        SetValve40Percent = 0x34,
        /// <summary>   Valve set to 50% open (100s Mode). </summary>
        SetValve50Percent = 0x35,
        /// <summary>   Valve set to 60% open (100s Mode). </summary>
        SetValve60Percent = 0x36,
        /// <summary>   Valve set to 70% open (100s Mode). </summary>
        SetValve70Percent = 0x37,
        /// <summary>   Valve set to 80% open (100s Mode). </summary>
        SetValve80Percent = 0x38,
        /// <summary>   Valve set to 90% open (100s Mode). </summary>
        SetValve90Percent = 0x39,
        /// <summary>   Initializes Self-Exercising Valve/Switch. </summary>
        InitiateDeviceSelfExercise = 0x40

    }
}
