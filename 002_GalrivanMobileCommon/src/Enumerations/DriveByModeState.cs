/*
 * States numbered 0 to 2; the default None is neither started nor stopped.
 */
namespace Galrivan.Mobile.Common.Enumerations
{
    public enum DriveByModeState
    {
        None = 0,
        DriveByStarted,
        DriveByStopped
    }    
}
