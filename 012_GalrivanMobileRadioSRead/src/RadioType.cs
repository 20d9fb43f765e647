namespace Galrivan.Mobile.Radio.SRead
{
	/// <summary>Types of known radios.</summary>
    public enum RadioType
    {
        /// <summary>Unknown radio type.</summary>
        Unknown = 0x00,
        /// <summary>MC3 radio</summary>
        MC3 = 0x01,
        /// <summary>MC3 Lite radio</summary>
        MC3Lite = 0x02,
        /// <summary>IMR radio</summary>
        IMR = 0x07,
        /// <summary>IMR 2 radio</summary>
        IMR_2 = 0x08,
        /// <summary>IMR cross band radio</summary>
        IMR_XA = 0x09,
        /// <summary>IMR FT radio</summary>
        IMR_FT = 0x0A,
        /// <summary>IMR Cobalt</summary>
        IMR_C = 0x0B,
        /// <summary>IMR Cobalt FT</summary>
        IMR_FTC = 0x0C,
        // The app's radio kind setting (IAppSettings.ChoiceConnectRadioType), outside the byte codes
        // a radio reports.
        /// <summary>A ChoiceConnect radio on the device.</summary>
        ChoiceConnect = 0x100,
        /// <summary>A radio under test.</summary>
        TestIT = 0x101,
        /// <summary>The simulated radio.</summary>
        Virtual = 0x102
    }
}
