using System.ComponentModel;

namespace Galrivan.Mobile.Radio.Communication.SRead
{
    /// <summary>
    /// Enumeration of Wakeup Tone
    /// </summary>
    public enum WakeupTone
    {
        /// <summary>
        /// WAKEUP_TONE_NONE
        /// </summary>
        [Description("WakeupTone_None")]
        None = 0,
        /// <summary>
        /// A tone code the radio does not know
        /// </summary>
        [Description("WakeupTone_Invalid")]
        Invalid = 0xFF,
        /// <summary>
        /// WAKEUP_TONE_2
        /// </summary>
        [Description("WakeupTone_Tone2")]
        Tone2 = 2,
        /// <summary>
        /// WAKEUP_TONE_4
        /// </summary>
        [Description("WakeupTone_Tone4")]
        Tone4 = 4,
        /// <summary>
        /// WAKEUP_TONE_6
        /// </summary>
        [Description("WakeupTone_Tone6")]
        Tone6 = 6,
        /// <summary>
        /// WAKEUP_TONE_7
        /// </summary>
        [Description("WakeupTone_Tone7")]
        Tone7 = 7,
        /// <summary>
        /// WAKEUP_TONE_8
        /// </summary>
        [Description("WakeupTone_Tone8")]
        Tone8 = 8,
        /// <summary>
        /// WAKEUP_TONE_9
        /// </summary>
        [Description("WakeupTone_Tone9")]
        Tone9 = 9,
        /// <summary>
        /// WAKEUP_TONE_A
        /// </summary>
        [Description("WakeupTone_Tone10")]
        Tone10 = 10,
        /// <summary>
        /// WAKEUP_TONE_B
        /// </summary>
        [Description("WakeupTone_Tone11")]
        Tone11 = 11,
        /// <summary>
        /// WAKEUP_TONE_C
        /// </summary>
        [Description("WakeupTone_Tone12")]
        Tone12 = 12,
        /// <summary>
        /// WAKEUP_TONE_D
        /// </summary>
        [Description("WakeupTone_Tone13")]
        Tone13 = 13,
        /// <summary>
        /// WAKEUP_TONE_E
        /// </summary>
        [Description("WakeupTone_Tone14")]
        Tone14 = 14
    }
}
