/*
 * Open modes are numbered 1 to 6; the default 0 matches no mode.
 */
namespace Galrivan.Mobile.Common.Enumerations
{
    public enum FileMode : int
    {
        CreateNew = 1,
        Create = 2,
        Open = 3,
        OpenOrCreate = 4,
        Truncate = 5,
        Append = 6,
    }
}
