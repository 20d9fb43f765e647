/*
 * Lets a meter-read screen attach and detach a hardware keyboard listener and track whether it is
 * registered.
 */
namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls
{
    public interface IMeterReadKeyboard
    {
        bool IsKeyPressEventRegistered { get; set; }
        void RegisterHardwareKeyboard();
        void UnRegisterHardwareKeyboard();
    }
}
