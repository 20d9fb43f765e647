namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>   Sub commands available for ILSG Request. </summary>
    ///
    /// <remarks>   AIM GEO: used as response subcommands </remarks>

    public enum GGRDActionSubcommands
    {
        /// <summary>   No * command. </summary>
        None = 0x00,
        /// <summary>   Command enforces valve settings. </summary>
        ValveSettingCommand = 0x01,
        /// <summary>   Command Endpoint to Calibrate/Full Calibrate/Level/Vent Test/Commission. </summary>
        CalibratingAndCommissioningCommand = 0x03,

    }
}
