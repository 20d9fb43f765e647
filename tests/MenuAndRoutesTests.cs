/*
 * Drives the field app's main menu, route list, multi-route selection and settings view models
 * against a real SQLite database and repository, with every other service answered by proxies. The
 * constructor rebuilds process-wide state for each test in a fixed order: a fresh data folder, the
 * logger, the Xamarin.Forms platform services and then the SimpleIoc container. This way the view
 * models resolved through FieldApplication.Locator get this test's repository and settings.
 * Navigation calls land in m_Navigation through NavigationRecorder, and the tests compare that
 * list. AddRoute seeds routes whose meter sessions carry given read codes; the last test instead
 * launches MainActivity and pumps the main loop until pages appear.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;
using Galrivan.Mobile;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Field.Common.Core.Logging;
using Galrivan.Mobile.Field.Common.CoreApplication;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Services.DriveByMissedAlert;
using Galrivan.Mobile.Field.Common.CoreApplication.Services.Connectivity;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Galrivan.Mobile.Field.Droid;
using Xunit;
using Views = Galrivan.Mobile.Field.Common.CoreApplication.Views;

namespace Galrivan.Tests
{
    /// <summary>
    /// The main menu, the route pages and the settings page on the app's own services, registered
    /// in the container as FieldApplication registers them (FieldApplication itself needs the
    /// platform head's objects and the navigation service, which are not in the build yet; the
    /// navigation service is a recorder here).
    /// </summary>
    [Collection("PhoneDataFolder")]
    public class MenuAndRoutesTests : IDisposable
    {
        /// <summary>
        /// Opened empty for each test instance and closed in Dispose; the repository below and the
        /// container's IRepository both sit on it.
        /// </summary>
        private readonly SqliteDatabaseManager m_Database;
        private readonly DataRepository m_Repository;
        private readonly AppSettings m_AppSettings;
        /// <summary>
        /// Shared with NavigationRecorder.Calls, so every navigation the view models make is
        /// appended here as "method argument" in call order.
        /// </summary>
        private readonly List<string> m_Navigation = new List<string>();

        public MenuAndRoutesTests()
        {
            // A new GUID per test instance gives each one its own data folder, set before the
            // phone is installed and before any settings, log or database are created.
            Environment.SetEnvironmentVariable("ANDROID_DATA_ROOT", Path.Combine(Path.GetTempPath(), "menu-tests-" + Guid.NewGuid().ToString("N")));
            AndroidStandIn.Phone.Install(typeof(AndroidSecureSettings).Assembly);
            var osSettings = new AndroidSettings();
            var systemIO = new AndroidSystemIO();
            m_AppSettings = new AppSettings(new AndroidSecureSettings());
            var logger = new FileLogger(new DefaultLogFormatter(), osSettings, systemIO, m_AppSettings);
            logger.Initialize();
            Logger.Initialize(logger);
            // Xamarin.Forms needs platform services before any view model touches Device; the
            // proxy supplies them without a running app.
            Xamarin.Forms.Device.PlatformServices = DispatchProxy.Create<Xamarin.Forms.Internals.IPlatformServices, CoreTests.AndroidPlatformProxy>();

            m_Database = EmptyDatabase.Open(osSettings, systemIO);
            m_Repository = new DataRepository(m_Database, m_AppSettings);

            // DispatchProxy.Create returns the interface, but the object is also a
            // NavigationRecorder, reached by casting through object and handed the shared list.
            var navigation = DispatchProxy.Create<IMobileNavigationService, NavigationRecorder>();
            ((NavigationRecorder)(object)navigation).Calls = m_Navigation;
            // The default container is process-wide, so earlier tests' registrations are cleared
            // before this test's services go in.
            SimpleIoc.Default.Reset();
            SimpleIoc.Default.Register(() => navigation);
            // Telemetry, dialogs and keyboard calls are answered by DefaultsProxy; nothing they do
            // is checked here.
            SimpleIoc.Default.Register(() => DispatchProxy.Create<ITelemetryManager, CoreTests.DefaultsProxy>());
            SimpleIoc.Default.Register(() => DispatchProxy.Create<IDialogs, CoreTests.DefaultsProxy>());
            SimpleIoc.Default.Register(() => DispatchProxy.Create<IKeyboardManager, CoreTests.DefaultsProxy>());
            // The factories return this test's own repository and settings, so what a test seeds
            // or changes is what the view models see.
            SimpleIoc.Default.Register<IRepository>(() => m_Repository);
            SimpleIoc.Default.Register<IAppSettings>(() => m_AppSettings);
            // As FieldApplication registers them.
            SimpleIoc.Default.Register<IApplicationVersion, ApplicationVersion>();
            SimpleIoc.Default.Register<ICurrentModelManager, CurrentModelManager>();
            SimpleIoc.Default.Register<ILicenseCheck, LicenseCheck>();
            SimpleIoc.Default.Register(() => DispatchProxy.Create<IDriveByState, CoreTests.DefaultsProxy>());
            SimpleIoc.Default.Register(() => DispatchProxy.Create<IRadioHelper, CoreTests.DefaultsProxy>());
            SimpleIoc.Default.Register<IIdentityConnectivityService, IdentityConnectivityService>();
            SimpleIoc.Default.Register<IUserManager, UserManager>();
            // The view models are registered by type; the container builds them from the
            // interfaces registered above.
            SimpleIoc.Default.Register<MainViewModel>();
            SimpleIoc.Default.Register<RouteListViewModel>();
            SimpleIoc.Default.Register<MultiRouteSelectViewModel>();
            SimpleIoc.Default.Register<SettingsViewModel>();
        }

        public void Dispose()
        {
            // Closing the database and the log stream lets the next test open its own in a fresh
            // folder.
            m_Database.Close();
            Logger.Default.CloseStream();
        }

        // Job: after log-on the menu opens each of its pages as the root of the detail.
        [Theory]
        [InlineData("Routes", "RouteListView")]
        [InlineData("Meter List", "RouteDetailListView")]
        [InlineData("Map", "MeterMapView")]
        [InlineData("Alerts", "AlertsView")]
        [InlineData("Incoming Reads", "IncomingReadsView")]
        [InlineData("Radio Reads", "ReadResultsView")]
        [InlineData("Endpoint Tracking", "EndpointTrackingView")]
        [InlineData("Route Statistics", "RouteStatisticsView")]
        [InlineData("Messages", "MessageListView")]
        [InlineData("Sync", "SyncDataView")]
        [InlineData("Settings", "SettingsView")]
        public void EachMenuItemOpensItsPage(string text, string pageKey)
        {
            // Each InlineData pairs a menu entry's text with the page key it should pass; Single
            // fails if the text is missing or repeated.
            var menu = FieldApplication.Locator.GetViewModel<MainViewModel>();

            menu.MenuItems.Single(item => item.Text == text).Command.Execute(null);

            // Exactly one navigation is expected, so a menu item that navigates twice or also
            // opens another page fails.
            Assert.Equal(new[] { "UpdateDetail " + pageKey }, m_Navigation);
            // Without a licence the device reads walk-by only.
            Assert.Equal("Walk-by", menu.LicenseLevel);
        }

        // Job: the routes page lists the loaded routes with their progress; a tapped route becomes the
        // one active route and its meters are shown; the multi-route button stops the active routes.
        [Fact]
        public async Task RoutesAreListedWithProgressAndATappedRouteBecomesTheActiveOne()
        {
            // R1 has four sessions: Keyed and Skipped count as done and the two Missed do not, so
            // 2 of 4 gives 0.5. R2's WalkBy out of 2 also gives 0.5.
            var first = AddRoute("R1", ReadCodeType.Keyed, ReadCodeType.Skipped, ReadCodeType.Missed, ReadCodeType.Missed);
            AddRoute("R2", ReadCodeType.WalkBy, ReadCodeType.Missed);
            var routes = FieldApplication.Locator.GetViewModel<RouteListViewModel>();

            await routes.RefreshDataAsync();

            // Each row's display value joins DisplayId and FileId, so route R1 with file F shows
            // as R1F; rows are sorted because the list's own order is not asserted.
            Assert.Equal(new[] { ("R1F", 0.5f), ("R2F", 0.5f) },
                routes.Routes.OrderBy(r => r.DisplayId).Select(r => (r.DisplayRouteIdFileId, r.PercentComplete)).ToArray());
            Assert.Equal(4, routes.Routes.Single(r => r.DisplayId == "R1").TotalMeterSessionCount);
            Assert.False(routes.NoRouteDataExists);

            var tapped = routes.Routes.Single(r => r.Id == first.Id);
            // Tapping makes this route the only active one, marks it selected and sends the detail
            // to the meter list.
            routes.RouteTappedCommand.Execute(tapped);

            Assert.Equal(new[] { tapped }, routes.CurrentModelManager.ActiveRoutes);
            Assert.True(tapped.IsSelected && routes.IsAnyRouteSelected);
            Assert.Equal(new[] { "UpdateDetail MeterList" }, m_Navigation);

            // A refresh keeps the active route's row and selection.
            await routes.RefreshDataAsync();
            // The same instance, not an equal one: the refresh must reuse the active route's row
            // rather than rebuild it.
            Assert.Same(tapped, routes.Routes.Single(r => r.Id == first.Id));

            // The first MultiRouteCommand only stops the active routes and clears the selection;
            // the second, with none active, navigates to the multi-route selection.
            routes.MultiRouteCommand.Execute(null);
            Assert.Empty(routes.CurrentModelManager.ActiveRoutes);
            Assert.False(tapped.IsSelected);
            routes.MultiRouteCommand.Execute(null);
            Assert.Equal("NavigateTo MultiRouteSelectView", m_Navigation.Last());
        }

        // Job: several routes are ticked and walked together.
        [Fact]
        public async Task TickedRoutesAreWalkedTogether()
        {
            // Three one-meter routes are added; all are ticked, then R2 is unticked, so only R1
            // and R3 should become active.
            AddRoute("R1", ReadCodeType.Missed);
            AddRoute("R2", ReadCodeType.Missed);
            AddRoute("R3", ReadCodeType.Missed);
            var select = FieldApplication.Locator.GetViewModel<MultiRouteSelectViewModel>();
            // select.Routes is read only after OnAppearing has completed.
            await select.OnAppearing();

            select.PerformSelectAllSelection(true);
            select.Routes.Single(r => r.Model.DisplayId == "R2").IsSelected = false;
            select.StartWalkByCommand.Execute(null);

            // This model manager comes from the same container the view model was built from, and
            // SimpleIoc keeps one instance per registration by default.
            var manager = SimpleIoc.Default.GetInstance<ICurrentModelManager>();
            Assert.Equal(new[] { "R1", "R3" }, manager.ActiveRoutes.Select(r => r.DisplayId).OrderBy(id => id).ToArray());
            Assert.Equal(new[] { "UpdateDetail MeterList" }, m_Navigation);
        }

        // Job: the settings page shows the stored settings and saves the changed ones.
        [Fact]
        public void SettingsAreShownAndSaved()
        {
            // Stored before the view model is resolved, so the value the view model shows comes
            // from the saved settings.
            m_AppSettings.ServicesUrlString = "http://127.0.0.1:5080/";
            var settings = FieldApplication.Locator.GetViewModel<SettingsViewModel>();
            Assert.Equal("http://127.0.0.1:5080/", settings.ServicesUrlString);

            settings.ServicesUrlString = "http://127.0.0.1:5081/";
            settings.DriveByMissedAlertRangeUnit = MissedAlertRangeUnit.Meters;
            settings.SaveCommand.Execute(null);

            // A new AppSettings on the same secure storage reads what SaveCommand persisted. The
            // port 5081 is taken from the saved URL, and the settings page is marked as shown.
            var stored = new AppSettings(new AndroidSecureSettings());
            Assert.Equal(("http://127.0.0.1:5081/", 5081, MissedAlertRangeUnit.Meters, true),
                (stored.ServicesUrlString, stored.RemotePort, stored.DriveByMissedAlertRangeUnit, stored.HasShownSettingsPage));
        }

        // Fault: MainView comes on screen after the start (at log-on); each page its menu puts in the
        // detail must still appear, as the routes page loads its routes when it appears.
        [Fact]
        public void AfterLogOnThePagesTheMenuOpensAppear()
        {
            AddRoute("R1", ReadCodeType.Missed);
            // This user name is the one entered at log-on below.
            m_Repository.Insert(new User { UserName = "jsmith" });
            // No listener of an app an earlier test started hears this log-on.
            GalaSoft.MvvmLight.Messaging.Messenger.Reset();
            // The app installs the phone's platform again (a test's constructor may have set another).
            FormsInitialized.SetValue(null, false);
            // Kept so the test can tell when the launched app has replaced Application.Current.
            var before = Xamarin.Forms.Application.Current;
            // Attached before the launch; RunUntil then advances it in 50 ms steps.
            AndroidStandIn.MainLoop.Attach();
            AndroidStandIn.Phone.Launch(typeof(MainActivity).Assembly);
            try
            {
                // Waits until MainActivity is current and a new Application exists, so the locator
                // holds the launched app's view models.
                RunUntil(() => AndroidStandIn.Phone.CurrentActivity is MainActivity && Xamarin.Forms.Application.Current != before);
                var logon = FieldApplication.Locator.GetViewModel<LogonViewModel>();
                logon.UserName = "jsmith";
                logon.SignOnCommand.Execute(null);
                // After log-on the main page is MainView, and its menu items are reached only
                // through its BindingContext.
                RunUntil(() => Xamarin.Forms.Application.Current.MainPage is Views.MainView);
                var main = (Views.MainView)Xamarin.Forms.Application.Current.MainPage;

                // Opening another page before Routes means the routes page is one the menu put in
                // the detail later, not the first detail shown.
                foreach (var text in new[] { "Sync", "Routes" })
                {
                    ((MainViewModel)main.BindingContext).MenuItems.Single(item => item.Text == text).Command.Execute(null);
                }
                // The routes page is the current page of the detail's NavigationPage. RunUntil
                // does not fail when its limit runs out, so an empty list is caught by the assert
                // below.
                var routes = (Views.RouteListView)((Xamarin.Forms.NavigationPage)main.Detail).CurrentPage;
                RunUntil(() => routes.ViewModel.Routes.Count > 0);

                Assert.Equal(new[] { "R1" }, routes.ViewModel.Routes.Select(r => r.DisplayId).ToArray());
            }
            finally
            {
                // Finishing the activity, running its pending work and then resetting the
                // messenger and the Forms flag leaves no app or listener behind for later tests.
                AndroidStandIn.Phone.CurrentActivity?.Finish();
                AndroidStandIn.MainLoop.RunPending();
                GalaSoft.MvvmLight.Messaging.Messenger.Reset();
                FormsInitialized.SetValue(null, false);
            }
        }

        /// <summary>
        /// Found by reflection on the Xamarin.Forms.Forms type in the assembly of MainActivity's
        /// base class; setting it false makes the next platform start initialize Forms again.
        /// </summary>
        private static readonly PropertyInfo FormsInitialized =
            typeof(MainActivity).BaseType.Assembly.GetType("Xamarin.Forms.Forms").GetProperty("IsInitialized");

        /// <summary>
        /// Advances the main loop 50 ms at a time for at most 200 steps, about 10 seconds of loop
        /// time, and returns as soon as done is true; it never throws on timeout.
        /// </summary>
        private static void RunUntil(Func<bool> done)
        {
            for (int i = 0; i < 200 && !done(); i++)
            {
                AndroidStandIn.MainLoop.RunFor(50);
            }
        }

        private Route AddRoute(string displayId, params ReadCodeType[] reads)
        {
            // A new Route already has its Id before it is inserted, so RouteId can be set to the
            // route's own Id.
            var route = new Route { DisplayId = displayId, FileId = "F" };
            route.RouteId = route.Id;
            m_Repository.Insert(route);
            var sequence = 0;
            // Each read code adds a customer, a meter and a meter session numbered 1, 2, ... in
            // order, with meters named after the route, such as R1-1 and R1-2.
            foreach (var read in reads)
            {
                sequence++;
                var customer = new Customer { RouteId = route.Id, FullName = "C" + sequence, FullAddress = sequence + " Oak Street", SequenceNumber = sequence };
                m_Repository.Insert(customer);
                var meter = new Meter { RouteId = route.Id, CustomerId = customer.Id, MeterNumber = displayId + "-" + sequence, GalrivanSequenceNumber = sequence };
                m_Repository.InsertMeter(meter);
                m_Repository.InsertMeterSession(new MeterSession { RouteId = route.Id, MeterId = meter.Id, ReadCode = read, SequenceNumber = sequence });
            }
            return route;
        }

        /// <summary>
        /// Records each navigation as "method argument".
        /// </summary>
        public class NavigationRecorder : CoreTests.DefaultsProxy
        {
            public List<string> Calls { get; set; }

            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                // args[0] is read, so every recorded navigation method needs at least one
                // argument; DefaultsProxy then answers the call.
                Calls.Add(targetMethod.Name + " " + args[0]);
                return base.Invoke(targetMethod, args);
            }
        }
    }
}
