/*
 * Declares the outcome of a radio command as a success flag plus an error string.
 */
namespace Galrivan.Mobile.Radio.AndroidService
{
    public interface ICommandResult : Android.OS.IInterface, Android.Runtime.IJavaObject, System.IDisposable, Java.Interop.IJavaPeerable
    {
        bool Success();
        string GetError();
    }
}
