using System;
using System.Threading.Tasks;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    /// <summary>
    /// Socket-like wrapper. GetSocket returns a connected instance, and subscribers learn of a drop
    /// from BluetoothSocketDisconnectEvent.
    /// </summary>
    public interface IBluetoothSocket
    {
        Task<string> ReadChar();
        Task<string> ReadLine();
        Task Write(string writeString);
        Task<IBluetoothSocket> GetSocket(string DeviceID);

        event Action BluetoothSocketDisconnectEvent;

        // We want things to behave like a socket, so we add this method to better mimic the native behavior.
        void SetReadTimeout(int timeout);
        void DiscardInBuffer();
        void Dispose();
    }
}
