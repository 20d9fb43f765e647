/*
 * Never (0) is the default; BeforeRead is 1 and AfterRead is 2.
 */
namespace Galrivan.Mobile.Common.Enumerations
{
    public enum GPSCapture
    {
        Never = 0,
        BeforeRead,
        AfterRead
    }
}
