namespace Galrivan.Mobile.Radio.SRead
{	
	/// <summary>Endpoint100s Mode.</summary>
    public enum Endpoint100sMode
    {
        /// <summary>Mode_ChoiceConnectNetwork</summary>
        [System.ComponentModel.Description("Mode_ChoiceConnectNetwork")]
        CCNetwork = 0,
        /// <summary>Mode_Mobile</summary>
        [System.ComponentModel.Description("Mode_Mobile")]
        Mobile = 1,
        /// <summary>Mode_HardToRead</summary>
        [System.ComponentModel.Description("Mode_HardToRead")]
        HardToRead = 2,
        /// <summary>Mode_ParkAndRead</summary>
        [System.ComponentModel.Description("Mode_ParkAndRead")]
        ParkAndRead = 3
    }
}
