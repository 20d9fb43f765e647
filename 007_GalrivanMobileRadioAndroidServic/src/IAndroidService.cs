/*
 * Declares the service entry point, which reports a driver version string and creates an IRadio
 * that reports to the given callbacks.
 */
namespace Galrivan.Mobile.Radio.AndroidService
{
    public interface IAndroidService : Android.OS.IInterface, Android.Runtime.IJavaObject, System.IDisposable, Java.Interop.IJavaPeerable
    {
        string GetDriverVersion();
        IRadio NewRadio(int communicationType, IRadioCallbacks callbacks);
    }
}
