/*
 * Maps an NMEA hemisphere field to Direction. Exactly "N", "S", "E" or "W" give the matching
 * direction, and anything else, including lowercase letters, an empty field or null, gives
 * Unknown.
 */
#region Using Directives
#endregion

namespace Galrivan.Mobile.Radio.SRead.NMEASentences
{
    public static class StringExtensions
    {
        public static Direction ToDirection(this string input)
        {
            Direction returnDirection = Direction.Unknown;
            switch (input)
            {
                case "N":
                    returnDirection = Direction.North;
                    break;
                case "S":
                    returnDirection = Direction.South;
                    break;
                case "E":
                    returnDirection = Direction.East;
                    break;
                case "W":
                    returnDirection = Direction.West;
                    break;
            }
            return returnDirection;
        }
    }
}
