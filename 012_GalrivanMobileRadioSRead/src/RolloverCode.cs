namespace Galrivan.Mobile.Radio.SRead
{
	/// <summary>Rollover code.</summary>
    public enum RolloverCode
    {
        /// <summary>4 dials.</summary>
        [System.ComponentModel.Description("RolloverCode_FourDials")]
        FourDials = 0,
        /// <summary>5 dials.</summary>
        [System.ComponentModel.Description("RolloverCode_FiveDials")]
        FiveDials = 1,
        /// <summary>6 dials.</summary>
        [System.ComponentModel.Description("RolloverCode_SixDials")]
        SixDials = 2,
        /// <summary>7 dials.</summary>
        [System.ComponentModel.Description("RolloverCode_SevenDials")]
        SevenDials = 3,
        /// <summary>8 dials.</summary>
        [System.ComponentModel.Description("RolloverCode_EightDials")]
        EightDials = 4,
        /// <summary>9 dials.</summary>
        [System.ComponentModel.Description("RolloverCode_NineDials")]
        NineDials = 5,
        /// <summary>9 dials.</summary>
        [System.ComponentModel.Description("RolloverCode_NineDials2")]
        NineDials2 = 6,
        /// <summary>9 dials.</summary>
        [System.ComponentModel.Description("RolloverCode_NineDials3")]
        NineDials3 = 7
    }
}
