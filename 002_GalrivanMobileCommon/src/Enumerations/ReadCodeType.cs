/*
 * Read codes run 0 to 12 in declaration order, then FSURead jumps to 18, leaving 13 through 17
 * without a name.
 */
namespace Galrivan.Mobile.Common.Enumerations
{
    public enum ReadCodeType
    {
        Missed,
        Keyed,
        Skipped,
        WalkBy,
        KeyedWalkBy,
        Customer,
        FieldEstimate,
        Wand,
        KeyedWand,
        Optical,
        KeyedOptical,
        Passby,
        DriveBy,
        FSURead = 18
    }
}
