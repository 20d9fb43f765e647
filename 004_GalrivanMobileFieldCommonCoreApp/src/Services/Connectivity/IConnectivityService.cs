using System.Threading.Tasks;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Services.Connectivity
{
    /// <summary>
    /// Network checks before talking to the server.
    /// </summary>
    public interface IConnectivityService
    {
        Task<bool> IsDeviceOnline();
        Task<bool> IsRemoteReachable(string host, int port, int timeout);
        int RemoteHostVerificationTimeoutMilliseconds { get; set; }
    }
}
