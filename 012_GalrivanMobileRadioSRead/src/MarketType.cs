namespace Galrivan.Mobile.Radio.SRead
{
	/// <summary>Utility market types.</summary>
    public enum MarketType
    {
        /// <summary>Unknown market.</summary>
        [System.ComponentModel.Description("MarketType_Unknown")]
        Unknown = 0,
        /// <summary>Gas.</summary>
        [System.ComponentModel.Description("MarketType_Gas")]
        Gas = 1,
        /// <summary>Water.</summary>
        [System.ComponentModel.Description("MarketType_Water")]
        Water = 2,
        /// <summary>Electric.</summary>
        [System.ComponentModel.Description("MarketType_Electric")]
        Electric = 3,
        /// <summary>Telemetry.</summary>
        [System.ComponentModel.Description("MarketType_Telemetry")]
        Telemetry = 4,
        /// <summary>Gas endpoints only (endpoint type Gas), as the app's read filter lists it.</summary>
        [System.ComponentModel.Description("MarketType_GasOnly")]
        GasOnly = 5,
        /// <summary>Residential single-measurement endpoints, as the app's RIVA check tells them apart.</summary>
        [System.ComponentModel.Description("MarketType_ResidentialSingleMeasurement")]
        ResidentialSingleMeasurement = 6
    }
}
