/*
 * Same numbers as GPSCapture's BeforeRead 1 and AfterRead 2, but no member for 0.
 */
namespace Galrivan.Mobile.Common.Enumerations
{
    public enum GPSCapturePromptIndicator
    {
        BeforeRead = 1,
        AfterRead = 2        
    }
}
