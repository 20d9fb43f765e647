namespace Galrivan.Mobile.Radio.SRead
{
	/// <summary>Available radio power settings.</summary>
    public enum PowerSetting
    {
        /// <summary>0 dBm.</summary>
        [System.ComponentModel.Description("PowerSetting_0dBm")]
        _0dBm = 4,
        /// <summary>10 dBm.</summary>
        [System.ComponentModel.Description("PowerSetting_10dBm")]
        _10dBm = 8,
        /// <summary>24 dBm.</summary>
        [System.ComponentModel.Description("PowerSetting_24dBm")]
        _24dBm = 12,
        /// <summary>27 dBm.</summary>
        [System.ComponentModel.Description("PowerSetting_27dBm")]
        _27dBm = 14
    }
}
