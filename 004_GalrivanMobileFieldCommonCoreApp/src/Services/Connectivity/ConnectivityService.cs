using System;
using System.Threading.Tasks;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Services.Connectivity
{
    public class ConnectivityService : IConnectivityService
    {
        #region Public Methods

        /// <summary>
        /// Checks if device is online.
        /// </summary>
        /// <returns>Returns true if online, false if not.</returns>
        public Task<bool> IsDeviceOnline()
        {
            // Where the plugin is unsupported the device is reported online, so callers proceed
            // rather than block.
            if (!CrossConnectivity.IsSupported)
            {
                return Task.FromResult(true);
            }

            var connectivity = CrossConnectivity.Current;
            try
            {
                return Task.FromResult(connectivity.IsConnected);
            }
            finally
            {
                // The shared instance is disposed after each check, so the next call gets a fresh
                // Current.
                CrossConnectivity.Dispose();
            }
        }

        /// <summary>Check if host is reachable.</summary>
        /// <param name="host">Host name to check.</param>
        /// <param name="port">Port - for example 443. </param>
        /// <param name="timeout">Timeout.</param>
        /// <returns>Returns true if host reachable.</returns>
        public Task<bool> IsRemoteReachable(string host, int port, int timeout)
        {
            if (!CrossConnectivity.IsSupported)
            {
                return Task.FromResult(true);
            }

            var connectivity = CrossConnectivity.Current;
            try
            {
                // The task is returned unawaited, so the finally block disposes the instance while
                // the reachability check may still be running.
                return connectivity.IsRemoteReachable(host, port, timeout);
            }
            finally
            {
                CrossConnectivity.Dispose();
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>Get host name from string.</summary>
        /// <param name="name">Uri in String format.</param>
        /// <returns>Host name.</returns>
        protected string GetHostName(string name)
        {
            // Throws UriFormatException for a relative or malformed string; a bare host name is
            // not accepted.
            var uri = new Uri(name);
            return uri.Host;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Default of 1500 ms; this class never reads it, so callers must pass it as the timeout.
        /// </summary>
        public int RemoteHostVerificationTimeoutMilliseconds { get; set; } = 1500;

        #endregion

    }
}
