/*
 * Each test gets its own folder under the temp path, a head-end server started on a free loopback
 * port from the seed file headend-data.json, and a fresh SQLite database, server controller and
 * repository for the app, all built in InitializeAsync and torn down in DisposeAsync. The tests
 * then drive the controller's calls, or the sync, log-on, manual-load, delete and restore view
 * models, and check both the app's database and the head-end's own store. Most tests must call
 * InitializeDatabase(true) first, which fills the empty database with the server's users before
 * any sync. Settings always point at the test's port with device "device-1" and user "jsmith",
 * which the seed data knows. Dialogs are recorded by DialogsRecorder so failed sessions can be
 * checked by their alert text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;
using Galrivan.HeadEnd;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.DataStructures;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Field.Common.Core.Logging;
using Galrivan.Mobile.Field.Common.CoreApplication.AppControllers;
using Galrivan.Mobile.Field.Common.CoreApplication.Auth;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.PerformanceTiming;
using Galrivan.Mobile.Field.Common.CoreApplication.ServerCommunications;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Galrivan.Mobile.Field.Droid;
using Xunit;

namespace Galrivan.Tests
{
    /// <summary>
    /// The app's server communication against the head-end stand-in, started here on a free
    /// 127.0.0.1 port: a new install, synchronising routes down and reads up, a manual load.
    /// </summary>
    public class HeadEndTests : IAsyncLifetime
    {
        /// <summary>
        /// xUnit makes a new instance of the class for each test, so each test gets its own folder;
        /// DisposeAsync deletes it with everything in it.
        /// </summary>
        private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "galrivan-headend-" + Guid.NewGuid().ToString("N"));
        private HeadEndServer m_HeadEnd;
        private SqliteDatabaseManager m_Database;
        private DataRepository m_Repository;
        private ServerCommunicationController m_Controller;
        // The device's licence store, the one the server controller stores a given licence in.
        private readonly AuthTokenHelper m_Tokens = new AuthTokenHelper(new MemorySecureSettings());
        private IAppSettings m_Settings;
        private TestOSSettings m_OSSettings;
        /// <summary>
        /// Shared by the main controller and by the extra controllers built for unreachable
        /// servers, so they all use the same file access.
        /// </summary>
        private readonly AndroidSystemIO m_SystemIO = new AndroidSystemIO();

        public async Task InitializeAsync()
        {
            Directory.CreateDirectory(Path.Combine(m_Dir, "app"));
            // The head-end has to be started before the settings are made, because the settings'
            // services URL carries this port.
            int port = FreePort();
            // The server keeps its files under m_Dir/server, so deleting m_Dir in DisposeAsync
            // also removes them.
            m_HeadEnd = new HeadEndServer(port, Path.Combine(AppContext.BaseDirectory, "headend-data.json"), Path.Combine(m_Dir, "server"));
            await m_HeadEnd.StartAsync();

            var settings = m_Settings = NewSettings(port);
            var osSettings = m_OSSettings = new TestOSSettings(Path.Combine(m_Dir, "app"));
            var systemIO = m_SystemIO;
            // Logger.Default is static and outlives a test, so only the first test in the process
            // makes the file logger; it writes under the temp path itself rather than under m_Dir,
            // which is deleted after every test.
            if (Logger.Default == null)
            {
                var logger = new FileLogger(new DefaultLogFormatter(), new TestOSSettings(Path.GetTempPath()), systemIO, settings);
                logger.Initialize();
                Logger.Initialize(logger);
            }
            PerformanceTimingManager.Initialize(new GalrivanPerformanceTimingManager());
            // View models here call into Xamarin.Forms, which needs platform services; the proxy
            // stands in for them off the device.
            Xamarin.Forms.Device.PlatformServices = DispatchProxy.Create<Xamarin.Forms.Internals.IPlatformServices, CoreTests.AndroidPlatformProxy>();

            // The database is only constructed here, not initialized: tests either call
            // InitializeDatabase(true) or, as the log-on test does, check that it is still
            // uninitialized.
            m_Database = new SqliteDatabaseManager(systemIO, osSettings);
            // The controller reaches the head-end through the settings' URL and keeps any licence
            // it is given in m_Tokens.
            m_Controller = new ServerCommunicationController(m_Database, settings, new IMAServerHttpClient(settings), systemIO, osSettings, null, m_Tokens);

            // As the app's start registers them: the upload file asks the app data for the data collector.
            var repository = m_Repository = new DataRepository(m_Database, settings);
            // Removing the registrations first replaces those of an earlier test, whose repository
            // points at a database that was closed when that test ended.
            SimpleIoc.Default.Unregister<IRepository>();
            SimpleIoc.Default.Unregister<IAppSettings>();
            SimpleIoc.Default.Register<IRepository>(() => repository);
            SimpleIoc.Default.Register<IAppSettings>(() => settings);
        }

        /// <summary>
        /// The controller and database are closed before the folder is deleted, since the database
        /// file lives inside it; the head-end is stopped before its folder goes too.
        /// </summary>
        public async Task DisposeAsync()
        {
            m_Controller.Dispose();
            m_Database.Close();
            await m_HeadEnd.DisposeAsync();
            Directory.Delete(m_Dir, true);
        }

        // Job: a new install gets its users, Synchronize loads the routes, and after a keyed read the
        // next Synchronize delivers it to the head-end.
        [Fact]
        public async Task SynchronizeLoadsRoutesAndDeliversAKeyedRead()
        {
            Assert.True(await m_Controller.InitializeDatabase(true));
            // The seed data's users arrive with InitializeDatabase; jsmith is the user the
            // settings name.
            Assert.Contains(m_Database.GetAll<User>(), u => u.UserName == "jsmith");

            // The false flag keeps routes on the device; the Synchronize and Delete test passes
            // true. The first session loads four routes holding 13 meter sessions in all.
            var loaded = await m_Controller.SynchronizeDataAsync("device-1", false);
            Assert.True(loaded.IsOk, loaded.ErrorMessage);
            Assert.Equal(new[] { "R100", "R200", "R300", "R400" }, loaded.RoutesLoaded.OrderBy(r => r));
            Assert.Equal(13, m_Database.GetCount<MeterSession>());

            AppDataController.Instance.RefreshData();
            var session = m_Repository.GetMeterSession("route-r100-s1");
            session.ReadCode = ReadCodeType.Keyed;
            session.MeterValue = "001234";
            m_Repository.UpdateMeterSession(session);

            // The second session finds no new routes to load, so RoutesLoaded is empty; the keyed
            // read is the only change sent up.
            var delivered = await m_Controller.SynchronizeDataAsync("device-1", false);
            Assert.True(delivered.IsOk, delivered.ErrorMessage);
            Assert.Empty(delivered.RoutesLoaded);
            // Reading the head-end's store directly shows the read arrived, rather than trusting
            // the response.
            var stored = m_HeadEnd.Store.Query<MeterSession>("SELECT * FROM MeterSession WHERE Id = ?", "route-r100-s1").Single();
            Assert.Equal(ReadCodeType.Keyed, stored.ReadCode);
            Assert.Equal("001234", stored.MeterValue);
        }

        // Job: a manual load of a route the server does not have gives the server's message.
        [Fact]
        public async Task ManualLoadOfAnUnknownRouteGivesTheServersMessage()
        {
            Assert.True(await m_Controller.InitializeDatabase(true));

            // R999 is not in the seed data, so the server answers WorkSetContainsNoData with a
            // message naming the route, and no route is written to the device.
            var response = await m_Controller.ManuallySynchronizeDataAsync("device-1", false, new List<CommSessionInfo> { new CommSessionInfo { RouteID = "R999" } }, new List<RouteBaseInfo>());

            Assert.False(response.IsOk);
            Assert.Equal((int)ResponseStatusCodes.WorkSetContainsNoData, response.ResponseStatusCode);
            Assert.Contains("R999", response.ErrorMessage);
            Assert.Equal(0, m_Database.GetCount<Route>());
        }

        // Synchronize and Delete takes the routes off the device once the server has their reads.
        [Fact]
        public async Task SynchronizeAndDeleteTakesTheRoutesOffTheDevice()
        {
            Assert.True(await m_Controller.InitializeDatabase(true));
            Assert.True((await m_Controller.SynchronizeDataAsync("device-1", false)).IsOk);
            AppDataController.Instance.RefreshData();

            // With true the session uploads and then removes the routes and their sessions from
            // the device.
            var response = await m_Controller.SynchronizeDataAsync("device-1", true);

            Assert.True(response.IsOk, response.ErrorMessage);
            Assert.Equal(0, m_Database.GetCount<Route>());
            Assert.Equal(0, m_Database.GetCount<MeterSession>());
        }

        // The user's data: the roles, profiles and settings are replaced from the server's file.
        [Fact]
        public async Task UserDataReplacesRolesProfilesAndSettings()
        {
            Assert.True(await m_Controller.InitializeDatabase(true));

            var response = await m_Controller.SynchronizeUserData();

            Assert.True(response.IsOk, response.ErrorMessage);
            // The counts are those in the head-end's seed file: five roles, six profiles and one
            // data collector.
            Assert.Equal(5, m_Database.GetCount<DataCollectorRole>());
            Assert.Equal(6, m_Database.GetCount<DataCollectorProfile>());
            Assert.Equal(1, m_Database.GetCount<DataCollector>());
        }

        // The heartbeat reports the device's counts; the server knows the user or does not.
        [Theory]
        [InlineData("jsmith", true)]
        [InlineData("nobody", false)]
        public async Task HeartbeatIsAnsweredForTheUser(string userName, bool known)
        {
            Assert.True(await m_Controller.InitializeDatabase(true));
            // The heartbeat is sent for the settings' user, so only a user the server knows gets a
            // true answer.
            m_Settings.UserName = userName;

            Assert.Equal(known, await m_Controller.Heartbeat(m_Repository, new List<GpsBreadcrumb> { new GpsBreadcrumb { Latitude = 51.5, Longitude = -0.12 } }));
        }

        // The day's log files go to the server.
        [Fact]
        public async Task LogFilesAreUploaded()
        {
            // SDCardPath is the app folder, so the log is placed where the upload looks for it:
            // under Logs, named by date.
            Directory.CreateDirectory(Path.Combine(m_OSSettings.SDCardPath, "Logs"));
            File.WriteAllText(Path.Combine(m_OSSettings.SDCardPath, "Logs", "20261214.log"), "started");

            Assert.True(await m_Controller.UploadLogFiles(m_Repository));
            var stored = m_HeadEnd.Store.Query<LogFileRow>("SELECT DeviceId, FileName FROM LogFile").Single();
            // The device id on the stored row comes from the settings, not from the file.
            Assert.Equal(("device-1", "20261214.log"), (stored.DeviceId, stored.FileName));
        }

        // Abort stops the session under way: nothing is loaded.
        [Fact]
        public async Task AbortStopsTheSessionUnderWay()
        {
            Assert.True(await m_Controller.InitializeDatabase(true));

            // The task is not awaited, so Abort runs while the session is still under way; the
            // later Synchronize shows the controller can start a new session after an abort.
            var synchronizing = m_Controller.SynchronizeDataAsync("device-1", false);
            m_Controller.Abort();
            var response = await synchronizing;

            Assert.False(response.IsOk);
            Assert.Equal(0, m_Database.GetCount<Route>());
            Assert.True((await m_Controller.SynchronizeDataAsync("device-1", false)).IsOk);
        }

        // With no server at the address, the session fails with its reason instead of throwing.
        [Fact]
        public async Task AnUnreachableServerGivesAFailedResponse()
        {
            Assert.True(await m_Controller.InitializeDatabase(true));
            // A new free port has nothing listening on it; the separate controller and token store
            // are disposed by the using block while m_Controller is left for DisposeAsync.
            var settings = NewSettings(FreePort());
            using (var controller = new ServerCommunicationController(m_Database, settings, new IMAServerHttpClient(settings), m_SystemIO, m_OSSettings, null, new AuthTokenHelper(new MemorySecureSettings())))
            {
                var response = await controller.SynchronizeDataAsync("device-1", false);
                Assert.False(response.IsOk);
                Assert.False(string.IsNullOrEmpty(response.ErrorMessage));
            }
        }

        // Job: at its start the log-on page of a new install gets the database with its users from the
        // head-end; with no device id the server is not asked, and the page says the database is missing.
        [Theory]
        [InlineData("device-1", true)]
        [InlineData("", false)]
        public async Task TheLogOnPageGetsANewInstallsUsersFromTheServer(string deviceId, bool loaded)
        {
            // An empty device id is the case in which the page is expected not to ask the server.
            m_Settings.DeviceId = deviceId;
            var logon = new LogonViewModel(DispatchProxy.Create<IMobileNavigationService, CoreTests.DefaultsProxy>(), DispatchProxy.Create<ITelemetryManager, CoreTests.DefaultsProxy>(), DialogsRecorder.Create(), m_Repository, null, m_Controller, null, null);

            await logon.OnAppearing();

            Assert.Equal(loaded, m_Database.IsInitialized);
            Assert.Equal(loaded, string.IsNullOrEmpty(logon.ErrorMessage));
            if (loaded)
            {
                Assert.Equal("jsmith", m_Repository.GetUser("jsmith").UserName);
            }
        }

        // Job: Synchronize and Add on the sync page loads the head-end's routes into the app's data and
        // shows when it synced; when the server can't be reached it shows the reason instead.
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public async Task SynchronizeAndAddOnTheSyncPageLoadsTheRoutes(bool reachable)
        {
            Assert.True(await m_Controller.InitializeDatabase(true));
            var settings = reachable ? m_Settings : NewSettings(FreePort());
            var dialogs = DialogsRecorder.Create();
            using (var controller = reachable ? m_Controller : new ServerCommunicationController(m_Database, settings, new IMAServerHttpClient(settings), m_SystemIO, m_OSSettings, null, new AuthTokenHelper(new MemorySecureSettings())))
            {
                var sync = new SyncDataViewModel(DispatchProxy.Create<IMobileNavigationService, CoreTests.DefaultsProxy>(), DispatchProxy.Create<ITelemetryManager, CoreTests.DefaultsProxy>(), dialogs, controller, settings, m_Repository,
                    new LicenseCheck(), new AuthTokenHelper(new MemorySecureSettings()));

                await sync.SynchronizeAsync(false);

                // DispatchProxy.Create returns an object of a generated type derived from
                // DialogsRecorder, so the cast gives back the recorder and its Alerts.
                var alerts = ((DialogsRecorder)(object)dialogs).Alerts;
                Assert.Equal(reachable ? new[] { "R100", "R200", "R300", "R400" } : new string[0], m_Repository.GetRoutes().Select(r => r.DisplayId).OrderBy(r => r));
                // A successful sync writes its time text starting with the session type, here
                // SyncAndAdd.
                Assert.Equal(reachable, sync.LastSyncText.StartsWith("Last sync: SyncAndAdd"));
                Assert.Equal(reachable ? 0 : 1, alerts.Count(a => a.StartsWith("Synchronize failed: ")));
                Assert.False(sync.IsLoading);
            }
        }

        // Job: after a sync the app asks the head-end for its licence; the licence server refuses,
        // so no licence is stored and every licence flag, even one an earlier licence set, is off.
        [Fact]
        public async Task ASyncAsksForTheLicenceAndItsRefusalTurnsTheLicenceFlagsOff()
        {
            Assert.True(await m_Controller.InitializeDatabase(true));
            // Every flag starts on so the assertion shows the refusal turns each one off, not just
            // that they were never set.
            var licence = new LicenseCheck { LicenseCommunicationCheck = true, DriveByCheck = true, ActiveReadCheck = true, OpticalCheck = true };
            var sync = new SyncDataViewModel(DispatchProxy.Create<IMobileNavigationService, CoreTests.DefaultsProxy>(), DispatchProxy.Create<ITelemetryManager, CoreTests.DefaultsProxy>(),
                DialogsRecorder.Create(), m_Controller, m_Settings, m_Repository, licence, m_Tokens);

            await sync.SynchronizeAsync(false);

            Assert.Equal(4, m_Repository.GetRoutes().Count);
            Assert.Equal((false, false, false, false), (licence.LicenseCommunicationCheck, licence.DriveByCheck, licence.ActiveReadCheck, licence.OpticalCheck));
            Assert.Null(m_Tokens.GetLicense());
        }

        // Job: Manual Load on its page loads the typed route; a route the server does not have gives
        // the server's message and loads nothing.
        [Theory]
        [InlineData("R200", true)]
        [InlineData("R999", false)]
        public async Task ManualLoadOnItsPageLoadsTheTypedRoute(string routeId, bool known)
        {
            Assert.True(await m_Controller.InitializeDatabase(true));
            var dialogs = DialogsRecorder.Create();
            var manualLoad = new ManualLoadDataViewModel(DispatchProxy.Create<IMobileNavigationService, CoreTests.DefaultsProxy>(), DispatchProxy.Create<ITelemetryManager, CoreTests.DefaultsProxy>(), dialogs, m_Controller, m_Settings, m_Repository);
            // The spaces around the id check that the entry is trimmed before it is listed.
            manualLoad.SetupRouteListandFocus(" " + routeId + " ", null);
            Assert.True(manualLoad.ManualLoadCommand.CanExecute(manualLoad.DeleteRoutes));

            await manualLoad.ManualLoadAsync(manualLoad.DeleteRoutes);

            Assert.Equal(known ? new[] { routeId } : new string[0], m_Repository.GetRoutes().Select(r => r.DisplayId));
            // A route that failed to load stays in the list, so Load remains enabled for another
            // try.
            Assert.Equal(known ? new string[0] : new[] { routeId }, manualLoad.Routes);
            var alerts = ((DialogsRecorder)(object)dialogs).Alerts;
            Assert.Equal(known ? 0 : 1, alerts.Count(a => a.Contains(routeId)));
            Assert.Equal(!known, manualLoad.LoadButtonEnabled);
        }

        // Rule: Manual Load lists each typed route once (blanks are no route) and can load only
        // while a route is listed.
        [Fact]
        public void ManualLoadIsEnabledWhileARouteIsListed()
        {
            var manualLoad = new ManualLoadDataViewModel(DispatchProxy.Create<IMobileNavigationService, CoreTests.DefaultsProxy>(), DispatchProxy.Create<ITelemetryManager, CoreTests.DefaultsProxy>(), DialogsRecorder.Create(), m_Controller, m_Settings, m_Repository);
            // An entry of only spaces adds no route, so the list stays empty and the command
            // cannot run.
            manualLoad.SetupRouteListandFocus("  ", null);
            Assert.Empty(manualLoad.Routes);
            Assert.False(manualLoad.LoadButtonEnabled);
            Assert.False(manualLoad.ManualLoadCommand.CanExecute(false));

            manualLoad.SetupRouteListandFocus("R100", null);
            // The same route with a leading space is the same entry after trimming, so the list
            // still holds one R100.
            manualLoad.SetupRouteListandFocus(" R100", null);
            Assert.Equal(new[] { "R100" }, manualLoad.Routes);
            Assert.True(manualLoad.ManualLoadCommand.CanExecute(false));

            manualLoad.DeleteRouteEntry("R100");
            Assert.False(manualLoad.ManualLoadCommand.CanExecute(false));
        }

        // Job: routes deleted on the delete page leave the route list and are offered on the restore
        // page, which brings them back.
        [Fact]
        public async Task DeletedRoutesCanBeRestored()
        {
            Assert.True(await m_Controller.InitializeDatabase(true));
            Assert.True((await m_Controller.SynchronizeDataAsync("device-1", false)).IsOk);
            m_Repository.RefreshData();
            var navigation = DispatchProxy.Create<IMobileNavigationService, CoreTests.DefaultsProxy>();
            var telemetry = DispatchProxy.Create<ITelemetryManager, CoreTests.DefaultsProxy>();

            var delete = new DeleteRoutesViewModel(navigation, telemetry, DialogsRecorder.Create(), m_Settings, m_Repository);
            var route = delete.Routes.Single(r => r.DisplayId == "R100");
            // The last argument marks the route as selected for deletion before the command runs.
            delete.SetDeleteRouteList(route.DisplayId, route.FileId, route.Id, true);
            delete.DeleteRoutesCommand.Execute(null);

            Assert.Equal(new[] { "R200", "R300", "R400" }, m_Repository.GetRoutes().Select(r => r.DisplayId).OrderBy(r => r));
            var restore = new RestoreDeletedRoutesViewModel(navigation, telemetry, DialogsRecorder.Create(), m_Repository);
            var deleted = restore.Routes.Single();
            // The restore list shows how the route left the device and who deleted it, here the
            // settings' user.
            Assert.Equal(("R100", "Manual", "jsmith"), (deleted.RouteDisplayId, deleted.DeleteMethod, deleted.RouteDeletedByUser));
            // Selecting all marks every offered route; with only R100 deleted it restores just
            // that route.
            restore.PerformSelectAllSelection(true);
            restore.RestoreDeletedRoutesCommand.Execute(null);

            Assert.Equal(new[] { "R100", "R200", "R300", "R400" }, m_Repository.GetRoutes().Select(r => r.DisplayId).OrderBy(r => r));
            Assert.Empty(m_Repository.GetDeletedRoutesToRestore());
        }

        /// <summary>
        /// Device "device-1" and user "jsmith" are the ones the head-end's seed data answers for;
        /// the URL ends with a slash before the server's paths.
        /// </summary>
        private static IAppSettings NewSettings(int port)
        {
            return new AppSettings(new MemorySecureSettings()) { ServicesUrlString = "http://127.0.0.1:" + port + "/", DeviceId = "device-1", UserName = "jsmith" };
        }

        private static int FreePort()
        {
            // Binding to port 0 lets the system choose an unused loopback port; stopping the
            // listener frees it again so the server or an empty address can use it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// The app's dialogs: records each alert as "title: message".
        /// </summary>
        public class DialogsRecorder : DispatchProxy
        {
            public List<string> Alerts { get; } = new List<string>();

            public static IDialogs Create() => DispatchProxy.Create<IDialogs, DialogsRecorder>();

            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                // Only AlertAsync calls whose first argument is a string are recorded; the first
                // argument is the message and the second the title.
                if (targetMethod.Name == nameof(IDialogs.AlertAsync) && args[0] is string message)
                {
                    // A failed sync alert therefore reads like "Synchronize failed: " followed by
                    // the message.
                    Alerts.Add(args[1] + ": " + message);
                }
                var type = targetMethod.ReturnType;
                // A Task is returned already completed, a non-void value type gets its default,
                // and anything else, void included, gets null.
                return type == typeof(Task) ? Task.CompletedTask : type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
            }
        }

        /// <summary>
        /// Holds just the two columns the log-upload test selects from the head-end's LogFile
        /// table.
        /// </summary>
        private class LogFileRow
        {
            public string DeviceId { get; set; }
            public string FileName { get; set; }
        }

        /// <summary>
        /// Puts the database, backups and the SD card folder all under one directory; SDCardPath
        /// equals DataPath, so logs and the database share it.
        /// </summary>
        private class TestOSSettings : IOSSettings
        {
            public TestOSSettings(string dir) { DataPath = dir; }
            public string DataPath { get; }
            public string DatabasePath => Path.Combine(DataPath, "field.sqlite");
            public string SDCardPath => DataPath;
            public string BackupPath => Path.Combine(DataPath, "Backups");
            public int MaximumBackups => 3;
        }
    }
}
