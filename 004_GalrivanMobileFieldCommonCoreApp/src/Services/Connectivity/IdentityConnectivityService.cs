/*
 * Checks whether the sign-in service named in the app settings answers. The configured address
 * must be an absolute URI, and a GET for the discovery path must return a success status within
 * the timeout; a network failure or a timeout counts as unreachable.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Galrivan.Mobile.Field.Common.Core.Logging;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Services.Connectivity
{
    /// <summary>
    /// Asks the sign-in service set in the app's settings (IdentityServerUrlString) for its
    /// discovery document.
    /// </summary>
    public class IdentityConnectivityService : IIdentityConnectivityService
    {
        private const string DiscoveryPath = ".well-known/openid-configuration";

        private readonly IAppSettings m_AppSettings;

        public IdentityConnectivityService(IAppSettings appSettings)
        {
            m_AppSettings = appSettings;
        }

        /// <summary>
        /// How long the service may take to answer.
        /// </summary>
        public int RemoteHostVerificationTimeoutMilliseconds { get; set; } = 1500;

        public async Task<bool> IsIdentityServiceReachable()
        {
            // A missing or relative address returns false before any request is made.
            if (!Uri.TryCreate(m_AppSettings.IdentityServerUrlString, UriKind.Absolute, out var authority))
            {
                return false;
            }
            try
            {
                // The trailing slash makes the path append to the authority instead of replacing
                // its last segment, so an authority ending in /id resolves to
                // /id/.well-known/openid-configuration rather than
                // /.well-known/openid-configuration.
                using (var client = new HttpClient { Timeout = TimeSpan.FromMilliseconds(RemoteHostVerificationTimeoutMilliseconds) })
                using (var response = await client.GetAsync(new Uri(new Uri(authority.ToString().TrimEnd('/') + "/"), DiscoveryPath)).ConfigureAwait(false))
                {
                    return response.IsSuccessStatusCode;
                }
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException)
            {
                // This is reached by a network failure or a timeout, which HttpClient reports as
                // TaskCanceledException; any other exception type propagates to the caller.
                Logger.Default?.Info("Sign-in service not reachable: " + e.Message);
                return false;
            }
        }
    }
}
