/*
 * Declares the listener that receives each incoming packet as an IPacket.
 */
namespace Galrivan.Mobile.Radio.AndroidService
{
    public interface IRadioCallbacks : Android.OS.IInterface, Android.Runtime.IJavaObject, System.IDisposable, Java.Interop.IJavaPeerable
    {
        void OnPacketReceived(IPacket packet);
    }
}
