/*
 * Defines codes used when querying CB meters: sub-command numbers for an advance demand reset and
 * for reading meter data, the energy quantity a meter is configured to measure, and an energy
 * multiplier code.
 */
#region Using Directives


#endregion

namespace Galrivan.Mobile.Radio.SRead
{
    #region CB2AdvanceDemandResetSubCommand enum
    public enum CB2AdvanceDemandResetSubCommand : int
    {
        TotalDemandData = 0,
        TimeOfUseDemandData = 1,
        /// <summary>
        /// The values read as bits: bit 0 selects time-of-use rather than total, and bit 1 adds
        /// energy data to the demand data.
        /// </summary>
        TotalDemandDataAndEnergyData = 2,
        TimeOfUseDemandDataAndEnergyData = 3
    }
    #endregion

    #region CB2ReadMeterDataSubCommand enum
    public enum CB2ReadMeterDataSubCommand : int
    {
        TotalEnergyData = 0,
        TOUEnergyData = 1,
        TotalDemandDataPrevious = 2,
        TotalDemandDataCurrent = 3,
        TOUDemandDataPrevious = 4,
        TOUDemandDataCurrent = 5,
        RegisterData = 6
    }
    #endregion

    #region CBEnergyType enum
    /// <summary>
    /// Represent the Energy Types the Energy of a CB meter can referenced to.
    /// </summary>
    public enum CBEnergyType : int
    {
        Unconfigured = 0,
        WattsDelivered = 1,
        WattsNet = 2,
        WattsUnidirectional = 3,
        WattsReceived = 4,
        VoltAmperesArithmeticDelivered = 5,
        VoltAmperesArithmeticReceived = 6,
        VoltAmperesVectorialDelivered = 7,
        VoltAmperesVectorialReceived = 8,
        VoltAmperesReactiveDelivered = 9,
        VoltAmperesReactiveReceived = 10,
        /// <summary>
        /// 255 stands apart from the configured quantities 0-10 and marks a value outside them.
        /// </summary>
        Unknown = 255
    }
    #endregion

    #region CBMultiplierCode enum
    /// <summary>
    /// Represent the Energy Multiplier Code.
    /// </summary>
    public enum CBMultiplierCode : int
    {
        /// <summary>
        /// Codes start at 1, and the code is not the factor itself: code 2 is Five and code 3 is
        /// OneThousand.
        /// </summary>
        One = 1,
        Five = 2,
        OneThousand = 3,
        FiveThousand = 4
    }
    #endregion
}
