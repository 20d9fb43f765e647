/*
 * Declares a disposable HTTP client for GET and POST requests. Headers per request are optional,
 * and the timeout defaults to 180 seconds.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Interfaces
{
    public interface IIMAServerHttpClient : IDisposable
    {
        Task<HttpResponseMessage> GetAsync(string requestUri, IDictionary<string, string> headers = null, int timeoutInSeconds = 180);
        Task<HttpResponseMessage> PostAsync(string requestUri, HttpContent content, IDictionary<string, string> headers = null, int timeoutInSeconds = 180);
    }
}
