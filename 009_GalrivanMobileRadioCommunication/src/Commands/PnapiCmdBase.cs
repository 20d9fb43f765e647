/*
 * Abstract command base that holds per-command radio settings and copies them into a caller's
 * PnapiRadioOptions, together with the wakeup carrier frequency and first wakeup tone read from
 * Radio.
 */
using System.Linq;
using Galrivan.Mobile.Pnapi;
using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Commands
{
    public abstract class PnapiCmdBase : SReadCommandBase
    {
        public bool FullPowerProgramming { get; set; } = false;

        public bool MeterShopMode { get; set; } = false;

        /// <summary>
        /// Unlike the flags, this has no initializer, so it starts at the enum's zero value.
        /// </summary>
        public SReadFrequencyMode FrequencyMode { get; set; }

        public bool NoCloseAfterOperation { get; set; } = false;

        public bool NoWakeupStartingOperation { get; set; } = false;

        /// <summary>
        /// Ajoute les pnapiRadio options
        /// </summary>
        protected void ConfigurePnapiRadioOptions(ref PnapiRadioOptions radioOptions)
        { 
            // Ajout des options du wakeup
            if (radioOptions != null)
            {
                // When Radio is null, the carrier and the tone on the next line both become null.
                radioOptions.LicensedMasCarrierHz = Radio?.WakeupCarrierFreqHz;
                // Only the first tone is used; an empty list yields the element type's default.
                radioOptions.WakeupTone = Radio?.WakeupTones?.FirstOrDefault();

                radioOptions.FullPowerProgramming = FullPowerProgramming;
                radioOptions.FrequencyMode = FrequencyMode;
                radioOptions.MeterShopMode = MeterShopMode;
                radioOptions.NoCloseAfterOperation = NoCloseAfterOperation;
                radioOptions.NoWakeupStartingOperation = NoWakeupStartingOperation;
                radioOptions.AutoRadioConnection = AutoRadioConnection;
            }
        }
    }
}
