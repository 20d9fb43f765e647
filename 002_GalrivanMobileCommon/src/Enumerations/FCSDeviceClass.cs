/*
 * None is 255, not 0, so the default value 0 matches no member.
 */
namespace Galrivan.Mobile.Common.Enumerations
{
    public enum FCSDeviceClass
    {
        None = 255,
        GGRD = 1,
        CP = 2,
        HON_EVC = 3,
        CB2_SinglePhase = 8,
        CB2_PolyPhase = 9,
        Hydrogen = 10
    }
}
