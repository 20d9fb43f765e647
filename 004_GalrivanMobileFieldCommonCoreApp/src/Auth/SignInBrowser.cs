/*
 * Stands in for a browser in the OidcClient log-on. It asks for credentials through IDialogs,
 * posts them as a form to the start address, and turns the HTTP reply into a BrowserResult. Only a
 * 3xx reply whose Location begins with the end address counts as success, and that Location string
 * becomes the Response that OidcClient goes on to parse. Every other outcome is returned as a
 * result rather than thrown, except cancellation by the caller.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using IdentityModel.OidcClient.Browser;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Auth
{
    /// <summary>
    /// The authorize step of the log-on on this phone: the user gives user name and password in the
    /// app's sign-in dialog, they are posted to the sign-in service's authorize address, and the
    /// service's redirect to the app's redirect address is the result.
    /// </summary>
    public class SignInBrowser : IBrowser
    {
        private readonly IDialogs m_Dialogs;

        public SignInBrowser(IDialogs dialogs)
        {
            m_Dialogs = dialogs;
        }

        public async Task<BrowserResult> InvokeAsync(BrowserOptions options, CancellationToken cancellationToken = default)
        {
            // The dialog is shown before any network call. A null result and a cancelled one both
            // end as UserCancel, and no request is sent.
            var credentials = await m_Dialogs.SignInAsync("Sign in", "Galrivan Mobile for FCS", "OK", "Cancel").ConfigureAwait(false);
            if (credentials == null || credentials.Cancel)
            {
                return new BrowserResult { ResultType = BrowserResultType.UserCancel };
            }

            var form = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["username"] = credentials.UserId,
                ["password"] = credentials.Password
            });
            try
            {
                // Redirects are turned off so that the 3xx reply itself, with its Location header,
                // comes back instead of being followed. The timeout comes from the options, so
                // when it expires it surfaces as a TaskCanceledException.
                using (var client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }) { Timeout = options.Timeout })
                using (var response = await client.PostAsync(options.StartUrl, form, cancellationToken).ConfigureAwait(false))
                {
                    var location = response.Headers.Location?.ToString();
                    // Integer division picks out the 3xx class, e.g. 302 / 100 == 3. The ordinal
                    // prefix test sends a redirect to any other address down to HttpError.
                    if ((int)response.StatusCode / 100 == 3 && location != null && location.StartsWith(options.EndUrl, StringComparison.Ordinal))
                    {
                        return new BrowserResult { ResultType = BrowserResultType.Success, Response = location };
                    }
                    var body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    // The error text is the trimmed body, or the status name (e.g. "Unauthorized"
                    // for 401) when the body is empty.
                    return new BrowserResult { ResultType = BrowserResultType.HttpError, Error = string.IsNullOrEmpty(body) ? response.StatusCode.ToString() : body.Trim() };
                }
            }
            catch (TaskCanceledException) when (!cancellationToken.IsCancellationRequested)
            {
                return new BrowserResult { ResultType = BrowserResultType.Timeout };
            }
            catch (HttpRequestException e)
            {
                return new BrowserResult { ResultType = BrowserResultType.UnknownError, Error = e.Message };
            }
        }
    }
}
