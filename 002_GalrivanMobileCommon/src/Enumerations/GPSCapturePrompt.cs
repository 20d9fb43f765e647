/*
 * Never (0) is the default; WhenBlank is 1 and Always is 2.
 */
namespace Galrivan.Mobile.Common.Enumerations
{
    public enum GPSCapturePrompt
    {
        Never = 0,
        WhenBlank,
        Always
    }
}
