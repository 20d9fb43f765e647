/*
 * Tests sign-in and licence handling against local servers started on free loopback ports.
 * SignInTests runs the OIDC log-on and token renewal through the app's helpers, with the dialog
 * proxy supplying the credentials. LicenceStoreTests stores a licence with an expiry and runs the
 * licence check while the server side refuses. OfflineLogonTests starts a head-end server and a
 * sign-in server, fills a new database from the head-end, and drives the log-on view model. It
 * polls until the log-on settles, then reads the error message and the app's user name.
 * SignInTestsPort finds the free ports all of them use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;
using Galrivan.HeadEnd;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Field.Common.Core.Logging;
using Galrivan.Mobile.Field.Common.CoreApplication.Auth;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.PerformanceTiming;
using Galrivan.Mobile.Field.Common.CoreApplication.ServerCommunications;
using Galrivan.Mobile.Field.Common.CoreApplication.Services.Connectivity;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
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
        /// <summary>
        /// The subject expected for the first user's identity token; the other rows of the theory
        /// expect null.
        /// </summary>
        private const string JsmithCloudId = "6f1c2a4e-3b7d-4c1e-9a52-1d2e3f4a5b61";

        private SignInServer m_SignIn;
        private AppSettings m_Settings;
        private AuthTokenHelper m_Tokens;

        public async Task InitializeAsync()
        {
            Environment.SetEnvironmentVariable("ANDROID_DATA_ROOT", Path.Combine(Path.GetTempPath(), "sign-in-tests-" + Guid.NewGuid().ToString("N")));
            AndroidStandIn.Phone.Install(typeof(AndroidSecureSettings).Assembly);
            // Asks the OS for a port that is free now; the sign-in server then listens on it.
            int port = SignInTestsPort.Free();
            m_SignIn = new SignInServer(port, Path.Combine(AppContext.BaseDirectory, "headend-data.json"));
            await m_SignIn.StartAsync();
            var secureSettings = new AndroidSecureSettings();
            // The identity server address ends with a slash and points at the server just started.
            m_Settings = new AppSettings(secureSettings) { IdentityServerUrlString = "http://127.0.0.1:" + port + "/" };
            // Shares the same secure settings as AppSettings, so the tokens it saves are those the
            // helper reads back.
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
            // The identity service must answer before the log-on is tried.
            Assert.True(await new IdentityConnectivityService(m_Settings).IsIdentityServiceReachable());

            // The dialogs proxy answers SignInAsync with the row's credentials, so the OIDC login
            // runs without a user.
            var result = await (await helper.GetOidcClient()).LoginAsync(new LoginRequest());

            // ValidateLogon gives the cloud id for a valid log-on and null for a wrong password or
            // unknown user.
            Assert.Equal(expectedId, await helper.ValidateLogon(result));
            // An access token is kept only after a successful validation; otherwise GetAccessToken
            // has none and the null-conditional gives null.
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
            // GetAccessToken finds the stored token expired and uses the refresh token from the
            // log-on to get a new one.
            var renewed = await helper.GetAccessToken();

            Assert.False(renewed.IsExpired);
            Assert.NotEqual(result.AccessToken, renewed.RawToken);
            // The renewed token is also written back to the token store.
            Assert.Equal(renewed.RawToken, m_Tokens.GetTokenAsString(TokenType.Access));
        }

        [Fact]
        public async Task WithoutASignInServiceSetNoneIsReachableAndNoClientIsMade()
        {
            // With no identity server address the service counts as unreachable and GetOidcClient
            // gives null.
            m_Settings.IdentityServerUrlString = null;
            var helper = new OAuthOIDCHelper(m_Settings, m_Tokens, Dialogs("jsmith", "Field2024!"));

            Assert.False(await new IdentityConnectivityService(m_Settings).IsIdentityServiceReachable());
            Assert.Null(await helper.GetOidcClient());
        }

        private static IDialogs Dialogs(string userName, string password)
        {
            // Answering.With maps method names to result factories; only SignInAsync is answered
            // here.
            return LicenseCheckTests.Answering<IDialogs>.With(new Dictionary<string, Func<object>>
            {
                ["SignInAsync"] = () => Task.FromResult(new SignInResult { UserId = userName, Password = password })
            }, out _);
        }
    }

    /// <summary>
    /// The device's licence as the auth token helper keeps it in the secure settings, read by the
    /// licence check while the server gives none (the head-end's licence session refuses).
    /// </summary>
    public class LicenceStoreTests
    {
        public LicenceStoreTests()
        {
            Environment.SetEnvironmentVariable("ANDROID_DATA_ROOT", Path.Combine(Path.GetTempPath(), "licence-tests-" + Guid.NewGuid().ToString("N")));
            AndroidStandIn.Phone.Install(typeof(AndroidSecureSettings).Assembly);
        }

        [Theory]
        [InlineData("DriveBy", 1, true, "DriveBy")]
        [InlineData("DriveBy", -1, false, null)]
        [InlineData(null, 0, false, null)]
        public async Task AStoredLicenceHoldsUntilItsTimeAndIsThenDropped(string licence, int days, bool passes, string licenceAfter)
        {
            var tokens = new AuthTokenHelper(new AndroidSecureSettings());
            if (licence != null)
            {
                // Stores the licence type with an expiry the given number of days from now; a
                // negative count stores one that has already expired.
                tokens.SaveLicenseInformation(Enum.Parse<Galrivan.Mobile.Comms.Messages.LicenseType>(licence), DateTimeOffset.UtcNow.AddDays(days));
            }
            // The server refuses to initialize licence information, so only the stored licence can
            // pass the check.
            var server = LicenseCheckTests.Answering<IServerCommunicationController>.With(new Dictionary<string, Func<object>>
            {
                ["InitializeLicenseInformation"] = () => Task.FromResult(false)
            }, out _);
            var check = new LicenseCheck();

            Assert.Equal(passes, await check.ExpirationCheck(tokens, server));
            await check.SetLicenseStatus(tokens, server);
            // A fresh helper reads the licence from the secure settings. A licence still in date
            // survives and sets DriveByCheck. One a day past its expiry is dropped, so both the
            // stored licence and the check end null and false.
            Assert.Equal((licenceAfter, passes), (new AuthTokenHelper(new AndroidSecureSettings()).GetLicense(), check.DriveByCheck));
        }
    }

    /// <summary>
    /// Log-on on the log-on page, offline and, while the sign-in stand-in answers, online: the users
    /// are those the head-end stand-in (started here) gave the new install; the view model and the
    /// application manager that follows log-ons are made as the app's start registers them.
    /// </summary>
    public class OfflineLogonTests : IAsyncLifetime
    {
        /// <summary>
        /// The temporary folder holds the head-end server's files and the phone data root, and is
        /// deleted in DisposeAsync.
        /// </summary>
        private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "galrivan-logon-" + Guid.NewGuid().ToString("N"));
        private HeadEndServer m_HeadEnd;
        private SignInServer m_SignIn;
        private int m_SignInPort;
        /// <summary>
        /// Read lazily by the SignInAsync answer, so a value set inside a test reaches the dialogs.
        /// </summary>
        private SignInResult m_Credentials;
        private SqliteDatabaseManager m_Database;
        private IAppSettings m_Settings;
        private LogonViewModel m_Logon;
        private ApplicationManager m_ApplicationManager;

        public async Task InitializeAsync()
        {
            Directory.CreateDirectory(m_Dir);
            int port = SignInTestsPort.Free();
            // The head-end server keeps its own files in the server subfolder.
            m_HeadEnd = new HeadEndServer(port, Path.Combine(AppContext.BaseDirectory, "headend-data.json"), Path.Combine(m_Dir, "server"));
            await m_HeadEnd.StartAsync();
            // A second free port, found after the head-end has taken the first.
            m_SignInPort = SignInTestsPort.Free();
            m_SignIn = new SignInServer(m_SignInPort, Path.Combine(AppContext.BaseDirectory, "headend-data.json"));
            await m_SignIn.StartAsync();

            Environment.SetEnvironmentVariable("ANDROID_DATA_ROOT", Path.Combine(m_Dir, "phone"));
            AndroidStandIn.Phone.Install(typeof(AndroidSecureSettings).Assembly);
            Xamarin.Forms.Device.PlatformServices = DispatchProxy.Create<Xamarin.Forms.Internals.IPlatformServices, CoreTests.AndroidPlatformProxy>();
            // The services address points the app at the head-end; the sign-in server is off until
            // a test sets the identity address.
            var settings = m_Settings = new AppSettings(new AndroidSecureSettings()) { ServicesUrlString = "http://127.0.0.1:" + port + "/", DeviceId = "device-1" };
            var osSettings = new OSSettings(m_Dir);
            var systemIO = new AndroidSystemIO();
            // Only this test's listeners answer its log-ons (the earlier tests' ones may still be alive).
            GalaSoft.MvvmLight.Messaging.Messenger.Reset();
            // Held, as the app's container holds it: the messenger keeps its listeners weakly.
            m_ApplicationManager = new ApplicationManager(new FileLogger(new DefaultLogFormatter(), new OSSettings(Path.Combine(Path.GetTempPath(), "galrivan-logon-logs")), systemIO, settings),
                new GalrivanPerformanceTimingManager(), Nothing<IVibrate>(), Nothing<INotificationAudio>(), null);
            // Initialize is called before any log-on, so that later log-ons reach the manager.
            m_ApplicationManager.Initialize();
            m_Database = new SqliteDatabaseManager(systemIO, osSettings);
            var repository = new DataRepository(m_Database, settings);
            // InitializeDatabase(true) fills the new database from the head-end, which gives the
            // users this device knows; the controller is disposed straight after.
            using (var controller = new ServerCommunicationController(m_Database, settings, new IMAServerHttpClient(settings), systemIO, osSettings, null, new AuthTokenHelper(new MemorySecureSettings())))
            {
                Assert.True(await controller.InitializeDatabase(true));
            }

            // SimpleIoc refuses a second registration of the same interface, so the earlier ones
            // are removed first.
            SimpleIoc.Default.Unregister<IRepository>();
            SimpleIoc.Default.Unregister<IAppSettings>();
            SimpleIoc.Default.Register<IRepository>(() => repository);
            SimpleIoc.Default.Register<IAppSettings>(() => settings);
            // The view model gets default-answering navigation, telemetry and dialogs. Its OIDC
            // helper uses dialogs that answer SignInAsync with m_Credentials.
            m_Logon = new LogonViewModel(Nothing<IMobileNavigationService>(), Nothing<ITelemetryManager>(), Nothing<IDialogs>(), repository, null, null,
                new IdentityConnectivityService(settings), new OAuthOIDCHelper(settings, new AuthTokenHelper(new AndroidSecureSettings()),
                    LicenseCheckTests.Answering<IDialogs>.With(new Dictionary<string, Func<object>> { ["SignInAsync"] = () => Task.FromResult(m_Credentials) }, out _)));
        }

        public async Task DisposeAsync()
        {
            // Unregisters the manager from the messenger before the database and servers go away.
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister(m_ApplicationManager);
            m_Database.Close();
            await m_HeadEnd.DisposeAsync();
            await m_SignIn.DisposeAsync();
            // Deletes the head-end files and the phone data root with everything in them.
            Directory.Delete(m_Dir, true);
        }

        // Job: a user of this device logs on offline and becomes the app's user; others are refused.
        [Theory]
        [InlineData("jsmith", "", "jsmith")]
        [InlineData(" TLEE ", "", "tlee")]
        [InlineData("nobody", "User nobody is not known on this device.", null)]
        [InlineData("  ", "Enter your user name.", null)]
        public async Task AKnownUserLogsOnAndOthersAreRefused(string typed, string error, string appUser)
        {
            // Typed names are trimmed and lower-cased, as the " TLEE " row shows. A blank name
            // gets its own error without any lookup.
            m_Logon.UserName = typed;
            m_Logon.SignOnCommand.Execute(null);
            // Polls at most 100 × 50 ms, five seconds in all. It waits while loading, and also
            // while no user is set and no error is shown for a row that expects a user.
            for (int i = 0; i < 100 && (m_Logon.IsLoading || (m_Settings.UserName == null && m_Logon.ErrorMessage == "" && appUser != null)); i++)
            {
                await Task.Delay(50);
            }

            // The error message and the app's user are compared together as a tuple.
            Assert.Equal((error, appUser), (m_Logon.ErrorMessage, m_Settings.UserName));
        }

        // Job: while the sign-in service answers, the user it signs on logs on, if this device knows
        // the user; a refused sign-in shows the service's reason.
        [Theory]
        [InlineData("jsmith", "Field2024!", "", "jsmith")]
        [InlineData("jsmith", "wrong", "wrong user name or password", null)]
        public async Task WhileTheSignInServiceAnswersTheUserItSignsOnLogsOn(string userName, string password, string error, string appUser)
        {
            // Setting the identity address makes the sign-in service reachable for this test only.
            m_Settings.IdentityServerUrlString = "http://127.0.0.1:" + m_SignInPort + "/";
            // Read by the SignInAsync answer when the online log-on asks for credentials.
            m_Credentials = new SignInResult { UserId = userName, Password = password };
            m_Logon.UserName = userName;
            m_Logon.SignOnCommand.Execute(null);
            // The loop also waits while neither a user nor an error has appeared, because a
            // refused sign-in ends with an error.
            for (int i = 0; i < 100 && (m_Logon.IsLoading || (m_Settings.UserName == null && m_Logon.ErrorMessage == "")); i++)
            {
                await Task.Delay(50);
            }

            Assert.Equal((error, appUser), (m_Logon.ErrorMessage, m_Settings.UserName));
        }

        /// <summary>
        /// Every call on the proxy answers with the default value of its return type.
        /// </summary>
        private static T Nothing<T>() where T : class => DispatchProxy.Create<T, CoreTests.DefaultsProxy>();

        /// <summary>
        /// All paths sit under the test folder: the database file, the SD card path (the folder
        /// itself), backups in a subfolder, with at most three backups.
        /// </summary>
        private class OSSettings : IOSSettings
        {
            public OSSettings(string dir) { DataPath = dir; }
            public string DataPath { get; }
            public string DatabasePath => Path.Combine(DataPath, "field.sqlite");
            public string SDCardPath => DataPath;
            public string BackupPath => Path.Combine(DataPath, "Backups");
            public int MaximumBackups => 3;
        }
    }

    internal static class SignInTestsPort
    {
        /// <summary>
        /// Binding to port 0 lets the OS choose a free loopback port; the listener is stopped so
        /// the server can bind that port.
        /// </summary>
        public static int Free()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
