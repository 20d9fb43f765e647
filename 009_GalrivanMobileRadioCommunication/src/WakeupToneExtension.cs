/*
 * Extension methods that map a raw tone byte to a WakeupTone and check whether a WakeupTone is
 * anything other than Invalid.
 */
namespace Galrivan.Mobile.Radio.Communication.SRead
{
    public static class WakeupToneExtension
    {
        public static WakeupTone getWakeupTone(this byte tone)
        {
            // Only the twelve listed bytes get their own tone.
            switch (tone)
            {
                case 0x00:  return WakeupTone.None;
                case 0x02:  return WakeupTone.Tone2;
                case 0x04:  return WakeupTone.Tone4;
                case 0x06:  return WakeupTone.Tone6;
                case 0x07:  return WakeupTone.Tone7;
                case 0x08:  return WakeupTone.Tone8;
                case 0x09:  return WakeupTone.Tone9;
                case 0x0a:  return WakeupTone.Tone10;
                case 0x0b:  return WakeupTone.Tone11;
                case 0x0c:  return WakeupTone.Tone12;
                case 0x0d:  return WakeupTone.Tone13;
                case 0x0e:  return WakeupTone.Tone14;
            }

            // Unlisted bytes fall through to this line, so 0x01, 0x03, 0x05 and anything above
            // 0x0e give Tone7, the same result as 0x07.
            return WakeupTone.Tone7;
        }

        public static bool IsValid(this WakeupTone tone)
        {
            // None counts as valid here, and only Invalid fails the check.
            return tone != WakeupTone.Invalid;
        }
    }
}
