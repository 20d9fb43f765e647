/*
 * Wake-up tone numbers, each value equal to the number in its name; 1, 3 and 5 have no member.
 */
namespace Galrivan.Mobile.Common.Enumerations
{
    public enum WakeupToneType
    {
        Tone0 = 0,
        Tone2 = 2,
        Tone4 = 4,
        Tone6 = 6,
        Tone7 = 7,
        Tone8 = 8,
        Tone9 = 9,
        Tone10 = 10,
        Tone11 = 11,
        Tone12 = 12,
        Tone13 = 13,
        Tone14 = 14,
    };
}
