using System;
using System.Threading.Tasks;
using Galrivan.Mobile.Field.Common.Core.Logging;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using IdentityModel;
using IdentityModel.OidcClient;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Auth
{
    /// <summary>
    /// The online log-on through the sign-in (OIDC) service set in the app's settings
    /// (IdentityServerUrlString): authorization code with PKCE, the user's credentials asked in the
    /// app's sign-in dialog (SignInBrowser), the identity token checked against the service's keys
    /// (its claims are the user's: no user-info request);
    /// the tokens are kept by the auth token helper and the access token is renewed with the
    /// refresh token.
    /// </summary>
    public class OAuthOIDCHelper : IOAuthOIDCHelper
    {
        private const string ClientId = "galrivan-mobile-field";
        private const string Scope = "openid profile offline_access";
        private const string RedirectUri = "galrivan.mobile.field://signin-callback";

        private readonly IAppSettings m_AppSettings;
        private readonly IAuthTokenHelper m_AuthTokenHelper;
        private readonly IDialogs m_Dialogs;

        public OAuthOIDCHelper(IAppSettings appSettings, IAuthTokenHelper authTokenHelper, IDialogs dialogs)
        {
            m_AppSettings = appSettings;
            m_AuthTokenHelper = authTokenHelper;
            m_Dialogs = dialogs;
        }

        public async Task<IToken> GetAccessToken()
        {
            var cached = m_AuthTokenHelper.GetToken(TokenType.Access);
            if (cached != null && !cached.IsExpired)
            {
                return cached;
            }

            var refreshToken = m_AuthTokenHelper.GetTokenAsString(TokenType.Refresh);
            var client = await GetOidcClient().ConfigureAwait(false);
            if (string.IsNullOrEmpty(refreshToken) || client == null)
            {
                return null;
            }
            var result = await client.RefreshTokenAsync(refreshToken).ConfigureAwait(false);
            if (result.IsError)
            {
                Logger.Default?.Warn("Access token not renewed: " + result.Error);
                return null;
            }
            m_AuthTokenHelper.UpdateAccessToken(result.AccessToken, result.RefreshToken);
            return new Token(result.AccessToken, result.AccessTokenExpiration);
        }

        /// <summary>
        /// A client for the sign-in service set in the settings, or null while none is set.
        /// </summary>
        public Task<OidcClient> GetOidcClient()
        {
            if (!Uri.TryCreate(m_AppSettings.IdentityServerUrlString, UriKind.Absolute, out var authority))
            {
                Logger.Default?.Warn("No sign-in service is set");
                return Task.FromResult<OidcClient>(null);
            }
            var options = new OidcClientOptions
            {
                Authority = authority.ToString().TrimEnd('/'),
                ClientId = ClientId,
                Scope = Scope,
                RedirectUri = RedirectUri,
                Browser = new SignInBrowser(m_Dialogs),
                IdentityTokenValidator = new JwksIdentityTokenValidator(),
                LoadProfile = false
            };
            return Task.FromResult(new OidcClient(options));
        }

        /// <summary>
        /// The signed-in user's id at the sign-in service (the identity token's subject, the user's
        /// CloudUserID), once the tokens are stored; null when the log-on failed.
        /// </summary>
        public Task<string> ValidateLogon(LoginResult loginResult)
        {
            if (loginResult == null || loginResult.IsError)
            {
                Logger.Default?.Info("Log-on refused: " + (loginResult?.Error ?? "no result") + " " + loginResult?.ErrorDescription);
                return Task.FromResult<string>(null);
            }
            var id = loginResult.User?.FindFirst(JwtClaimTypes.Subject)?.Value;
            return Task.FromResult(m_AuthTokenHelper.SaveTokens(id, loginResult) ? id : null);
        }
    }
}
