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
        IMR_FTC = 0x0C
    }
}
