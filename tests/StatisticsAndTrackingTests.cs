/*
 * Exercises RouteStatisticsViewModel and ReseqByReadOrderSelectViewModel against a SQLite database
 * opened fresh for each test instance. The constructor wires settings, logger, database,
 * repository and model manager, then registers them in SimpleIoc's default container. Each test
 * seeds routes through AddRoute and may make them active through ActivateAsync. It then calls the
 * page's OnAppearing and checks either the page's lists or the route as read back from the
 * repository. Every other dependency is a DispatchProxy over CoreTests.DefaultsProxy, and Dispose
 * closes the database and the log stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Field.Common.Core.Logging;
using Galrivan.Mobile.Field.Common.CoreApplication;
using Galrivan.Mobile.Field.Common.CoreApplication.Auth;
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Galrivan.Mobile.Field.Droid;
using Xunit;

namespace Galrivan.Tests
{
    /// <summary>
    /// Route statistics (RouteStatisticsViewModel) and resequencing routes by read order
    /// (ReseqByReadOrderSelectViewModel), through their view models on the app's repository, model
    /// manager and a SQLite database. (Endpoint tracking is not in the build yet.)
    /// </summary>
    [Collection("PhoneDataFolder")]
    public class StatisticsAndTrackingTests : IDisposable
    {
        private readonly SqliteDatabaseManager m_Database;
        private readonly DataRepository m_Repository;
        private readonly AppSettings m_AppSettings;
        private readonly CurrentModelManager m_Manager;
        /// <summary>
        /// The navigation recorder built in the constructor is given this list as its Calls, so
        /// navigation requests from the view models are appended here.
        /// </summary>
        private readonly List<string> m_Navigation = new List<string>();
        private readonly IMobileNavigationService m_NavigationService;

        public StatisticsAndTrackingTests()
        {
            // Each instance gets its own GUID-named folder under the temp path, set before any
            // settings, logger or database object is built. The PhoneDataFolder collection makes
            // xUnit run these tests one after another rather than in parallel.
            Environment.SetEnvironmentVariable("ANDROID_DATA_ROOT", Path.Combine(Path.GetTempPath(), "statistics-tests-" + Guid.NewGuid().ToString("N")));
            AndroidStandIn.Phone.Install(typeof(AndroidSecureSettings).Assembly);
            var osSettings = new AndroidSettings();
            var systemIO = new AndroidSystemIO();
            m_AppSettings = new AppSettings(new AndroidSecureSettings()) { DeviceId = "device-1", UserName = "jsmith" };
            var logger = new FileLogger(new DefaultLogFormatter(), osSettings, systemIO, m_AppSettings);
            logger.Initialize();
            // The file logger is initialized before it becomes the static default; Dispose later
            // closes its stream through Logger.Default.
            Logger.Initialize(logger);
            // Xamarin.Forms' static platform services are pointed at a proxy, so Forms calls made
            // while the view models run have a target outside an app.
            Xamarin.Forms.Device.PlatformServices = DispatchProxy.Create<Xamarin.Forms.Internals.IPlatformServices, CoreTests.AndroidPlatformProxy>();

            m_Database = EmptyDatabase.Open(osSettings, systemIO);
            m_Repository = new DataRepository(m_Database, m_AppSettings);
            m_Manager = new CurrentModelManager(m_Repository, m_AppSettings);
            // DispatchProxy.Create returns the interface type, so the next line casts through
            // object to reach the recorder instance and hand it m_Navigation.
            m_NavigationService = DispatchProxy.Create<IMobileNavigationService, CodesPagesTests.NavigationRecorder>();
            ((CodesPagesTests.NavigationRecorder)(object)m_NavigationService).Calls = m_Navigation;
            // This statistics manager is used only as a constructor argument of the
            // MeterSessionHelper registered below.
            var statistics = new RouteStatisticsManager(m_Manager, Proxy<IServerCommunicationController>(), m_AppSettings, m_Repository, Proxy<IUserManager>());
            // SimpleIoc.Default is process-wide, so it is reset before registering; otherwise
            // registrations from an earlier test would still be present.
            SimpleIoc.Default.Reset();
            SimpleIoc.Default.Register<IRepository>(() => m_Repository);
            SimpleIoc.Default.Register<IAppSettings>(() => m_AppSettings);
            SimpleIoc.Default.Register<ICurrentModelManager>(() => m_Manager);
            SimpleIoc.Default.Register<IMeterSessionHelper>(() => new MeterSessionHelper(m_Repository, m_AppSettings, statistics));
        }

        public void Dispose()
        {
            // The database is closed before the log stream, so anything logged while closing can
            // still be written.
            m_Database.Close();
            Logger.Default.CloseStream();
        }

        // Job: a reading keyed on the reading screen shows on the route statistics page as a
        // read keyed meter of its route.
        [Fact]
        public async Task AKeyedReadShowsInTheRouteStatistics()
        {
            // The route has three meters, all missed, so before the reading is keyed every count
            // is zero read and three missed.
            var route = AddRoute("R1", ReadCodeType.Missed, ReadCodeType.Missed, ReadCodeType.Missed);
            await ActivateAsync(route);
            // The reading screen works on the current meter session, which is set here to meter
            // R1-1.
            m_Manager.SetCurrentMeterSession(m_Manager.AllMeterSessionInfoProxyList.Single(item => item.MeterNumber == "R1-1").MeterId);
            var screen = new RouteDetailViewModel(m_NavigationService, m_Repository, m_Manager, m_AppSettings, Proxy<ITelemetryManager>(), Proxy<IDriveByState>(),
                Proxy<IServerCommunicationController>(), Proxy<IDialogs>(), Proxy<IRadioManager>(), Proxy<IRadioHelper>(), Proxy<ICurrentLocationManager>(),
                new ViewControlFactory(), Proxy<IAuthTokenHelper>(), Proxy<ILicenseCheck>(), Proxy<IRadioRegistrar>());
            // Keys 4 then 2 followed by Done key the value 42 onto R1-1.
            foreach (var key in new[] { "4", "2" })
            {
                screen.CustomKeyboardCommand.Execute(key);
            }
            screen.CustomKeyboardDoneCommand.Execute(null);

            var page = StatisticsPage();
            await page.OnAppearing();

            var shown = Assert.Single(page.Routes);
            Assert.False(page.IsLoading);
            // Three meters, of which R1-1 is now read and two are still missed, give 3 total, 1
            // read, 0 skipped and 2 missed.
            Assert.Equal(new[] { 3, 1, 0, 2 }, new[] { shown.TotalMeterSessionCount, shown.ReadMeterSessionCount, shown.SkippedMeterSessionCount, shown.MissedMeterSessionCount });
            // AddRoute gives every meter the Manual method, so the keyed counts match the overall
            // ones.
            Assert.Equal(new[] { 3, 1, 0, 2 }, new[] { shown.TotalKeyedCount, shown.KeyedReadCount, shown.SkippedKeyedCount, shown.MissedKeyedCount });
            // R1F is the display id R1 joined to the file id F that AddRoute sets.
            Assert.Equal("R1F", shown.DisplayRouteIdFileId);
        }

        // Rule: each meter counts under its read method (radio: walk-by and drive-by; keyed:
        // manual; wand; optical) as read, skipped or missed.
        [Theory]
        [InlineData(ReadMethod.WalkBy, ReadCodeType.Keyed, "radio", 1, 0, 0)]
        [InlineData(ReadMethod.DriveBy, ReadCodeType.Skipped, "radio", 0, 1, 0)]
        [InlineData(ReadMethod.Manual, ReadCodeType.Skipped, "keyed", 0, 1, 0)]
        [InlineData(ReadMethod.ScannedRemote, ReadCodeType.Missed, "wand", 0, 0, 1)]
        [InlineData(ReadMethod.Optical, ReadCodeType.Keyed, "optical", 1, 0, 0)]
        public async Task EachMeterCountsUnderItsReadMethod(ReadMethod method, ReadCodeType readCode, string counted, int read, int skipped, int missed)
        {
            // A single meter, so only one of the four method groups can hold a count.
            AddRoute("R1", method, readCode);
            var page = StatisticsPage();

            await page.OnAppearing();

            var route = Assert.Single(page.Routes);
            var byMethod = new Dictionary<string, int[]>
            {
                ["radio"] = new[] { route.RadioReadCount, route.SkippedRadioCount, route.MissedRadioCount },
                ["keyed"] = new[] { route.KeyedReadCount, route.SkippedKeyedCount, route.MissedKeyedCount },
                ["wand"] = new[] { route.WandReadCount, route.SkippedWandCount, route.MissedWandCount },
                ["optical"] = new[] { route.OpticalReadCount, route.SkippedOpticalCount, route.MissedOpticalCount },
            };
            // The expected bucket holds the read, skipped and missed triple from the inline data,
            // and every other method's triple must be all zeros.
            Assert.Equal(new[] { read, skipped, missed }, byMethod[counted]);
            Assert.All(byMethod.Where(entry => entry.Key != counted), entry => Assert.Equal(new[] { 0, 0, 0 }, entry.Value));
        }

        // Job: a completed route ticked on Resequence by Read Order is stored with the flag that
        // asks for its resequencing by read order.
        [Fact]
        public async Task ARouteTickedForResequencingByReadOrderIsStored()
        {
            // Keyed plus Skipped leaves no missed meter, so the route is complete and is listed.
            var route = AddRoute("R1", ReadCodeType.Keyed, ReadCodeType.Skipped);
            await ActivateAsync(route);
            var page = new ReseqByReadOrderSelectViewModel(m_NavigationService, Proxy<ITelemetryManager>(), Proxy<IDialogs>(), m_Repository, m_AppSettings);
            await page.OnAppearing();

            var shown = Assert.Single(page.Routes);
            // Only the flag is set and no save is called; the next assertion shows that setting it
            // stores the route.
            shown.ResequenceByReadOrder = true;

            Assert.True(StoredRoute(route).ResequenceByReadOrder);
            // With the only listed route ticked, the select-all box reads as checked.
            Assert.True(page.SelectAllChecked);
            Assert.False(page.NoRoutesFound);
        }

        // Rule: only this device's routes that are active, entirely loaded and complete (no missed
        // meter) can be resequenced by read order.
        [Theory]
        [InlineData(true, true, "device-1", ReadCodeType.Keyed, true)]
        [InlineData(true, true, "DEVICE-1", ReadCodeType.Skipped, true)]
        [InlineData(true, true, "device-1", ReadCodeType.Missed, false)]
        [InlineData(true, false, "device-1", ReadCodeType.Keyed, false)]
        [InlineData(false, true, "device-1", ReadCodeType.Keyed, false)]
        [InlineData(true, true, "device-2", ReadCodeType.Keyed, false)]
        public async Task OnlyCompleteRoutesCanBeResequencedByReadOrder(bool active, bool entirelyLoaded, string deviceId, ReadCodeType secondMeter, bool listed)
        {
            // AddRoute stores the route already loaded and on this device; the inline data then
            // overrides those two values and the route is updated before any activation.
            var route = AddRoute("R1", ReadCodeType.Keyed, secondMeter);
            route.IsEntireRouteLoaded = entirelyLoaded;
            // The DEVICE-1 case shows that the device id comparison ignores case.
            route.DeviceId = deviceId;
            m_Repository.UpdateRoute(route);
            if (active)
            {
                // An inactive route is never added to ActiveRoutes and LoadAllItems is not run for
                // it.
                await ActivateAsync(route);
            }
            var page = new ReseqByReadOrderSelectViewModel(m_NavigationService, Proxy<ITelemetryManager>(), Proxy<IDialogs>(), m_Repository, m_AppSettings);

            await page.OnAppearing();

            // The route is either listed alone or not at all, and NoRoutesFound must be the
            // opposite of listed.
            Assert.Equal(listed ? 1 : 0, page.Routes.Count);
            Assert.Equal(!listed, page.NoRoutesFound);
        }

        // Rule: Select All sets the flag of every listed route and stores each; unticking one
        // route leaves the select-all box as it was.
        [Fact]
        public async Task SelectAllTicksAndStoresEveryRoute()
        {
            var first = AddRoute("R1", ReadCodeType.Keyed);
            var second = AddRoute("R2", ReadCodeType.Skipped);
            await ActivateAsync(first, second);
            var page = new ReseqByReadOrderSelectViewModel(m_NavigationService, Proxy<ITelemetryManager>(), Proxy<IDialogs>(), m_Repository, m_AppSettings);
            await page.OnAppearing();
            Assert.True(page.HaveMultipleRoutesThatCanBeResequenced);

            page.SelectAllChecked = true;
            // The box's property and the selection method are set separately here; the method is
            // what ticks and stores each route.
            page.PerformSelectAllSelection(true);
            Assert.True(StoredRoute(first).ResequenceByReadOrder && StoredRoute(second).ResequenceByReadOrder);

            // Unticking one route stores false for it but leaves SelectAllChecked true.
            page.Routes.Single(r => r.Id == second.Id).ResequenceByReadOrder = false;
            Assert.False(StoredRoute(second).ResequenceByReadOrder);
            Assert.True(page.SelectAllChecked);
        }

        private RouteStatisticsViewModel StatisticsPage()
        {
            return new RouteStatisticsViewModel(m_NavigationService, Proxy<ITelemetryManager>(), Proxy<IDialogs>(), m_Repository, m_Manager);
        }

        private async Task ActivateAsync(params Route[] routes)
        {
            foreach (var route in routes)
            {
                // The repository's copy of each route is added rather than the caller's object,
                // and the model manager loads its items once after all routes are added.
                m_Manager.ActiveRoutes.Add(m_Repository.GetRoutes().Single(r => r.Id == route.Id));
            }
            await m_Manager.LoadAllItems();
        }

        /// <summary>
        /// Reads the route back from the repository, so assertions see what was stored rather than
        /// the in-memory object.
        /// </summary>
        private Route StoredRoute(Route route) => m_Repository.GetRoutes().Single(r => r.Id == route.Id);

        /// <summary>
        /// Every dependency a test does not need is a DispatchProxy over CoreTests.DefaultsProxy.
        /// </summary>
        private static T Proxy<T>() => DispatchProxy.Create<T, CoreTests.DefaultsProxy>();

        private Route AddRoute(string displayId, params ReadCodeType[] readCodes)
        {
            // Every meter given only as a read code is read by the Manual method.
            return AddRoute(displayId, readCodes.Select(code => (ReadMethod.Manual, code)).ToArray());
        }

        private Route AddRoute(string displayId, ReadMethod method, ReadCodeType readCode)
        {
            return AddRoute(displayId, new[] { (method, readCode) });
        }

        /// <summary>
        /// A route of this device, entirely loaded, with one meter for each (read method, read
        /// code); meter n is R1-n.
        /// </summary>
        private Route AddRoute(string displayId, (ReadMethod Method, ReadCodeType ReadCode)[] meters)
        {
            var route = new Route { DisplayId = displayId, FileId = "F", DeviceId = m_AppSettings.DeviceId, IsEntireRouteLoaded = true };
            // RouteId is copied from Id before the insert, so both hold the same value.
            route.RouteId = route.Id;
            m_Repository.Insert(route);
            for (var sequence = 1; sequence <= meters.Length; sequence++)
            {
                // The customer is inserted first because the meter needs its Id, and the meter
                // before the session for the same reason.
                var customer = new Customer { RouteId = route.Id, FullName = "C" + sequence, FullAddress = sequence + " Oak Street", SequenceNumber = sequence };
                m_Repository.Insert(customer);
                var meter = new Meter { RouteId = route.Id, CustomerId = customer.Id, MeterNumber = displayId + "-" + sequence, GalrivanSequenceNumber = sequence };
                m_Repository.InsertMeter(meter);
                // The loop counts from 1 to match sequence numbers and meter names, so the tuple
                // is read at sequence - 1.
                var (method, readCode) = meters[sequence - 1];
                // Only keyed sessions get a meter value of 100, and only missed sessions have no
                // read time.
                m_Repository.InsertMeterSession(new MeterSession { RouteId = route.Id, MeterId = meter.Id, SequenceNumber = sequence, ReadMethod = method, ReadCode = readCode,
                    MeterValue = readCode == ReadCodeType.Keyed ? "100" : null, ReadDateTime = readCode == ReadCodeType.Missed ? (DateTimeOffset?)null : DateTimeOffset.Now });
            }
            return route;
        }
    }
}
