using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Galrivan.Mobile.Field.Common.CoreApplication.Auth;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Services.Connectivity;
using Galrivan.Mobile.Field.Droid;
using Galrivan.SignIn;
using IdentityModel.OidcClient;
using Xunit;

namespace Galrivan.Tests
{
    /// <summary>
    /// Log-on through the sign-in stand-in, started here on a free 127.0.0.1 port, with the app's
    /// settings, secure settings and OIDC helpers; the user's credentials come from the sign-in
    /// dialog.
    /// </summary>
    public class SignInTests : IAsyncLifetime
    {
        private const string JsmithCloudId = "6f1c2a4e-3b7d-4c1e-9a52-1d2e3f4a5b61";

        private SignInServer m_SignIn;
        private AppSettings m_Settings;
        private AuthTokenHelper m_Tokens;

        public async Task InitializeAsync()
        {
            Environment.SetEnvironmentVariable("ANDROID_DATA_ROOT", Path.Combine(Path.GetTempPath(), "sign-in-tests-" + Guid.NewGuid().ToString("N")));
            AndroidStandIn.Phone.Install(typeof(AndroidSecureSettings).Assembly);
            int port = FreePort();
            m_SignIn = new SignInServer(port, Path.Combine(AppContext.BaseDirectory, "headend-data.json"));
            await m_SignIn.StartAsync();
            var secureSettings = new AndroidSecureSettings();
            m_Settings = new AppSettings(secureSettings) { IdentityServerUrlString = "http://127.0.0.1:" + port + "/" };
            m_Tokens = new AuthTokenHelper(secureSettings);
        }

        public async Task DisposeAsync()
        {
            await m_SignIn.DisposeAsync();
        }

        // Job: a user logs on online; the identity token's subject is the user's cloud id.
        [Theory]
        [InlineData("jsmith", "Field2024!", JsmithCloudId)]
        [InlineData("jsmith", "wrong", null)]
        [InlineData("nobody", "Field2024!", null)]
        public async Task OnlineLogOnGivesTheUsersCloudIdOnlyForTheRightPassword(string userName, string password, string expectedId)
        {
            var helper = new OAuthOIDCHelper(m_Settings, m_Tokens, Dialogs(userName, password));
            Assert.True(await new IdentityConnectivityService(m_Settings).IsIdentityServiceReachable());

            var result = await (await helper.GetOidcClient()).LoginAsync(new LoginRequest());

            Assert.Equal(expectedId, await helper.ValidateLogon(result));
            Assert.Equal(expectedId != null ? result.AccessToken : null, (await helper.GetAccessToken())?.RawToken);
        }

        [Fact]
        public async Task AnExpiredAccessTokenIsRenewedWithTheRefreshToken()
        {
            var helper = new OAuthOIDCHelper(m_Settings, m_Tokens, Dialogs("mgarcia", "Reader#55"));
            var result = await (await helper.GetOidcClient()).LoginAsync(new LoginRequest());
            Assert.NotNull(await helper.ValidateLogon(result));

            // An access token without expiry counts as expired.
            m_Tokens.UpdateAccessToken("e30.e30.e30", null);
            var renewed = await helper.GetAccessToken();

            Assert.False(renewed.IsExpired);
            Assert.NotEqual(result.AccessToken, renewed.RawToken);
            Assert.Equal(renewed.RawToken, m_Tokens.GetTokenAsString(TokenType.Access));
        }

        [Fact]
        public async Task WithoutASignInServiceSetNoneIsReachableAndNoClientIsMade()
        {
            m_Settings.IdentityServerUrlString = null;
            var helper = new OAuthOIDCHelper(m_Settings, m_Tokens, Dialogs("jsmith", "Field2024!"));

            Assert.False(await new IdentityConnectivityService(m_Settings).IsIdentityServiceReachable());
            Assert.Null(await helper.GetOidcClient());
        }

        private static IDialogs Dialogs(string userName, string password)
        {
            return LicenseCheckTests.Answering<IDialogs>.With(new Dictionary<string, Func<object>>
            {
                ["SignInAsync"] = () => Task.FromResult(new SignInResult { UserId = userName, Password = password })
            }, out _);
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
