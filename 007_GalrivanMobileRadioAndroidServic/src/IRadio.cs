/*
 * Declares the radio operations: connect to a device address, queue a two-way command to an
 * endpoint, start and stop reading, disconnect, and run an internal test. Each operation returns
 * an ICommandResult.
 */
namespace Galrivan.Mobile.Radio.AndroidService
{
    public interface IRadio : Android.OS.IInterface, Android.Runtime.IJavaObject, System.IDisposable, Java.Interop.IJavaPeerable
    {
        ICommandResult Connect(string device_addr);
        ICommandResult AddTwoWayCommand(int endpointId, int endpointType, string command, int seqNum, bool setTimeInEndpoint);
        ICommandResult StartRead();
        ICommandResult StopRead();
        ICommandResult Disconnect();
        ICommandResult InternalTest(int testType, byte[] data);
    }
}
