/*
 * Sends GET and POST requests to the server through a single HttpClient. Each relative URI is
 * resolved against the ServicesUrl setting, optional headers are added, and each call gets its own
 * timeout. The client's own timeout is disabled, so the only time limit is the cancellation source
 * each call creates.
 */
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Galrivan.Mobile.Field.Common.CoreApplication.ServerCommunications
{
    /// <summary>
    /// HTTP to the head-end server: relative request URIs are resolved against the app's ServicesUrl.
    /// </summary>
    public class IMAServerHttpClient : IIMAServerHttpClient
    {
        private readonly IAppSettings m_AppSettings;
        /// <summary>
        /// An infinite client timeout lets timeoutInSeconds set a different limit for each call.
        /// </summary>
        private readonly HttpClient m_HttpClient = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        public IMAServerHttpClient(IAppSettings appSettings)
        {
            m_AppSettings = appSettings;
        }

        public Task<HttpResponseMessage> GetAsync(string requestUri, IDictionary<string, string> headers = null, int timeoutInSeconds = 180)
        {
            return SendAsync(new HttpRequestMessage(HttpMethod.Get, GetUri(requestUri)), headers, timeoutInSeconds);
        }

        public Task<HttpResponseMessage> PostAsync(string requestUri, HttpContent content, IDictionary<string, string> headers = null, int timeoutInSeconds = 180)
        {
            return SendAsync(new HttpRequestMessage(HttpMethod.Post, GetUri(requestUri)) { Content = content }, headers, timeoutInSeconds);
        }

        private Uri GetUri(string requestUri)
        {
            return new Uri(m_AppSettings.ServicesUrl, requestUri);
        }

        private async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, IDictionary<string, string> headers, int timeoutInSeconds)
        {
            if (headers != null)
            {
                foreach (var header in headers)
                {
                    // Headers that fail to add are skipped silently, and that includes content
                    // headers such as Content-Type, which do not belong on request headers.
                    request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }

            using (var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(timeoutInSeconds)))
            {
                // By default SendAsync completes only after the response body is buffered, so the
                // timeout covers the download too. When the time runs out, SendAsync throws an
                // OperationCanceledException to the caller.
                return await m_HttpClient.SendAsync(request, timeout.Token).ConfigureAwait(false);
            }
        }

        public void Dispose()
        {
            m_HttpClient.Dispose();
        }
    }
}
