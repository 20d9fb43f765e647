/*
 * Declares read access to one received packet: its class, JSON text, packet and endpoint type
 * codes, endpoint ID, index and error.
 */
namespace Galrivan.Mobile.Radio.AndroidService
{
    public interface IPacket : Android.OS.IInterface, Android.Runtime.IJavaObject, System.IDisposable, Java.Interop.IJavaPeerable
    {
        string GetPacketClass();
        string GetPacketJson();
        int GetPacketType();
        int GetEndpointType();
        long GetEndpointID();
        long GetIndex();
        string GetError();
    }
}
