using Galrivan.Mobile.Field.Common.CoreApplication.AppControllers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Field.Common.Core.Logging;
using Galrivan.Mobile.Field.Common.CoreApplication;
using Galrivan.Mobile.Field.Common.CoreApplication.Auth;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.PerformanceTiming;
using Galrivan.Mobile.Field.Common.CoreApplication.Services.Geolocation;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Galrivan.Mobile.Field.Droid;
using Galrivan.Mobile.Radio.Communication;
using Galrivan.Mobile.Radio.Communication.SRead;
using Galrivan.Mobile.Radio.SRead;
using Xunit;

namespace Galrivan.Tests
{
    /// <summary>
    /// The radio screens through their view models, on the app's repository, a SQLite database and
    /// the simulated MC3: the reading screen's read buttons, incoming reads, radio reads, alerts.
    /// </summary>
    [Collection("RadioProcessState")]
    public class RadioScreensTests : IDisposable
    {
        /// <summary>The phone's main loop: what is posted to it runs at once.</summary>
        public class InlineMainThread : CoreTests.AndroidPlatformProxy
        {
            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                if (targetMethod.Name == "BeginInvokeOnMainThread")
                {
                    ((Action)args[0])();
                    return null;
                }
                return base.Invoke(targetMethod, args);
            }
        }

        private readonly SqliteDatabaseManager m_Database;
        private readonly DataRepository m_Repository;
        private readonly AppSettings m_AppSettings;
        private readonly CurrentModelManager m_Manager;
        private readonly IDialogs m_Dialogs;
        private readonly IMobileNavigationService m_Navigation;
        private readonly List<string> m_Navigated = new List<string>();
        private readonly List<string> m_Display;

        public RadioScreensTests()
        {
            Environment.SetEnvironmentVariable("ANDROID_DATA_ROOT", Path.Combine(Path.GetTempPath(), "radio-screens-tests-" + Guid.NewGuid().ToString("N")));
            AndroidStandIn.Phone.Install(typeof(AndroidRadioRegistrar).Assembly);
            var osSettings = new AndroidSettings();
            m_AppSettings = new AppSettings(new AndroidSecureSettings())
            {
                ChoiceConnectRadioType = RadioType.Virtual.ToString(),
                ChoiceConnectRadioName = "MC3 Simulator",
                ChoiceConnectRadioPort = "Fake01",
            };
            var logger = new FileLogger(new DefaultLogFormatter(), osSettings, new AndroidSystemIO(), m_AppSettings);
            logger.Initialize();
            Logger.Initialize(logger);
            PerformanceTimingManager.Initialize(new GalrivanPerformanceTimingManager());
            ThreadHelper.Initialize();
            Xamarin.Forms.Device.PlatformServices = DispatchProxy.Create<Xamarin.Forms.Internals.IPlatformServices, InlineMainThread>();
            m_Database = EmptyDatabase.Open(osSettings, new AndroidSystemIO());
            m_Repository = new DataRepository(m_Database, m_AppSettings);
            m_Manager = new CurrentModelManager(m_Repository, m_AppSettings);
            // The user answers yes to the radio's questions; its alerts are kept.
            m_Dialogs = DispatchProxy.Create<IDialogs, CodesPagesTests.Confirming>();
            m_Navigation = DispatchProxy.Create<IMobileNavigationService, MenuAndRoutesTests.NavigationRecorder>();
            ((MenuAndRoutesTests.NavigationRecorder)(object)m_Navigation).Calls = m_Navigated;

            SimpleIoc.Default.Reset();
            SimpleIoc.Default.Register<IRadioRegistrar>(() => new AndroidRadioRegistrar());
            SimpleIoc.Default.Register<IGeolocator>(() => new Geolocator());
            SimpleIoc.Default.Register<IAppSettings>(() => m_AppSettings);
            SimpleIoc.Default.Register<ICurrentLocationManager, CurrentLocationManager>();
            SimpleIoc.Default.Register<IRepository>(() => m_Repository);
            SimpleIoc.Default.Register<ICurrentModelManager>(() => m_Manager);
            SimpleIoc.Default.Register<ILicenseCheck, LicenseCheck>();
            LicenseCheckTests.RegisterLicence(() => m_Licence);
            SimpleIoc.Default.Register<IRadioManager, RadioManager>();
            SimpleIoc.Default.Register<IDriveByState, DriveByState>();
            SimpleIoc.Default.Register(() => m_Dialogs);
            SimpleIoc.Default.Register<IRadioHelper, RadioHelper>();
            // The phone's display, held on while reading continuously.
            var display = LicenseCheckTests.Answering<IDisplayManager>.With(new Dictionary<string, Func<object>>
            {
                ["LockDisplayOn"] = () => null,
                ["ReleaseLockedDisplay"] = () => null,
            }, out var displayCalls);
            m_Display = displayCalls.Calls;
            SimpleIoc.Default.Register(() => display);
            SimpleIoc.Default.Register<IReadContinuousModeAppManager, ReadContinuousModeAppManager>();
            SimpleIoc.Default.Register<IMeterSessionHelper>(() => new MeterSessionHelper(m_Repository, m_AppSettings,
                DispatchProxy.Create<IRouteStatisticsManager, CoreTests.DefaultsProxy>()));
            SimpleIoc.Default.Register(() => DispatchProxy.Create<ISurveyHelper, CoreTests.DefaultsProxy>());
            // A fresh data controller, on this test's repository (an earlier test's may be cached).
            typeof(AppDataController).GetField("m_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        public void Dispose()
        {
            var manager = SimpleIoc.Default.GetInstance<IRadioManager>();
            manager.RequestCancelAsync().Wait();
            manager.ChoiceConnectRadio?.Disconnect().Wait();
            Toolbelt.DeregisterRadio<IChoiceConnectRadio>();
            Toolbelt.GPSRadio = null;
            m_Database.Close();
            Logger.Default?.CloseStream();
            Logger.Initialize(null);
            SimpleIoc.Default.Reset();
        }

        private static void WaitFor(Func<bool> condition)
        {
            var deadline = DateTime.UtcNow.AddSeconds(10);
            while (!condition() && DateTime.UtcNow < deadline)
            {
                Thread.Sleep(20);
            }
        }

        private ITelemetryManager Telemetry => DispatchProxy.Create<ITelemetryManager, CoreTests.DefaultsProxy>();

        private RouteDetailViewModel ReadingScreen() => new RouteDetailViewModel(m_Navigation, m_Repository, m_Manager, m_AppSettings, Telemetry,
            SimpleIoc.Default.GetInstance<IDriveByState>(), null, m_Dialogs, SimpleIoc.Default.GetInstance<IRadioManager>(),
            SimpleIoc.Default.GetInstance<IRadioHelper>(), null, null, null, SimpleIoc.Default.GetInstance<ILicenseCheck>(), null);

        private IncomingReadsViewModel IncomingReads() => new IncomingReadsViewModel(m_Navigation, m_Repository, m_Manager, m_AppSettings, Telemetry,
            SimpleIoc.Default.GetInstance<IDriveByState>(), null, m_Dialogs, SimpleIoc.Default.GetInstance<IRadioManager>(),
            SimpleIoc.Default.GetInstance<IRadioHelper>(), null, null, null, SimpleIoc.Default.GetInstance<ILicenseCheck>(), null);

        private AlertsViewModel Alerts() => new AlertsViewModel(m_Navigation, Telemetry, m_Dialogs, m_Manager, m_AppSettings,
            SimpleIoc.Default.GetInstance<IDriveByState>(), SimpleIoc.Default.GetInstance<IRadioHelper>());

        // Job: on the reading screen, Read Endpoint of a walk-by meter reads its endpoint from the
        // radio; the read is stored with the meter's session, appears in incoming reads and radio
        // reads, and the radio stops.
        [Fact]
        public async Task ReadEndpointStoresTheRadioReadAndListsIt()
        {
            await LoadRoute();
            var incoming = IncomingReads();
            await incoming.OnAppearing();
            Assert.Equal(new[] { "M-2" }, incoming.EndpointCollection.Select(item => item.MeterNumber).ToArray());
            var radioReads = new ReadResultsViewModel(m_Navigation, Telemetry, m_Dialogs, SimpleIoc.Default.GetInstance<IRadioManager>(),
                SimpleIoc.Default.GetInstance<IRadioHelper>(), m_AppSettings, SimpleIoc.Default.GetInstance<ILicenseCheck>());
            await radioReads.OnAppearing();
            m_Manager.CurrentMeterSessionInfo = m_Manager.AllMeterSessionInfoProxyList.Single(item => item.MeterNumber == "M-1");
            var screen = ReadingScreen();

            screen.ReadAMRCommand.Execute(null);
            var manager = SimpleIoc.Default.GetInstance<IRadioManager>();
            WaitFor(() => manager.TargetedReadFound && manager.State == RadioState.Stopped);

            var session = m_Repository.GetMeterSession(m_Manager.CurrentMeterSessionInfo.MeterSessionId);
            Assert.Equal((ReadCodeType.WalkBy, "0000001012"), (session.ReadCode, session.RawRead));
            // The new read comes first.
            Assert.Equal(new[] { "M-1", "M-2" }, incoming.EndpointCollection.Select(item => item.MeterNumber).ToArray());
            Assert.EndsWith("(2 of 2)", incoming.PanelText);
            var row = Assert.Single(radioReads.FilteredEndpoints, item => item.EndpointID == 3100001);
            Assert.Equal(1012u, row.ReadValue);
            Assert.Equal(RadioState.Stopped, manager.State);

            // Radio Reads opened after the read (a page made anew) lists it too.
            var later = new ReadResultsViewModel(m_Navigation, Telemetry, m_Dialogs, manager,
                SimpleIoc.Default.GetInstance<IRadioHelper>(), m_AppSettings, SimpleIoc.Default.GetInstance<ILicenseCheck>());
            await later.OnAppearing();
            Assert.Equal(1012u, Assert.Single(later.FilteredEndpoints, item => item.EndpointID == 3100001).ReadValue);
            Assert.Equal(radioReads.FilterText, later.FilterText);
        }

        // Rule: the incoming reads page reads its header as it binds, before it appears; right
        // after log-on no meter list has set the current filter yet.
        [Fact]
        public void IncomingReadsHeaderIsReadBeforeAnyMeterListSetsTheFilter()
        {
            Assert.EndsWith("(0 of 0)", IncomingReads().PanelText);
        }

        private string m_Licence;

        // Job: the drive-by item of a list page (incoming reads) reads continuously through the
        // radio manager only with the drive-by licence, which the licence stand-in never gives:
        // without it the user is told the radio's refusal; with it (given here through the licence
        // session) the active routes' radio meters are read, the display held on, until the item
        // is tapped again.
        [Fact]
        public async Task DriveByItemReadsContinuouslyOnlyWithItsLicence()
        {
            await LoadRoute();
            var incoming = IncomingReads();
            var manager = SimpleIoc.Default.GetInstance<IRadioManager>();
            var alerts = ((HeadEndTests.DialogsRecorder)(object)m_Dialogs).Alerts;

            incoming.ReadContinuousCommand.Execute(null);
            WaitFor(() => alerts.Count > 0);
            Assert.Equal(new[] { "Radio: Drive-by is not licensed" }, alerts);
            Assert.False(manager.IsInRunningState);

            m_Licence = "DriveBy";
            await SimpleIoc.Default.GetInstance<ILicenseCheck>().SetLicenseStatus(SimpleIoc.Default.GetInstance<IAuthTokenHelper>(), SimpleIoc.Default.GetInstance<IServerCommunicationController>());
            incoming.ReadContinuousCommand.Execute(null);
            var missed = m_Manager.AllMeterSessionInfoProxyList.Single(item => item.MeterNumber == "M-1");
            WaitFor(() => m_Repository.GetMeterSession(missed.MeterSessionId).ReadCode == ReadCodeType.DriveBy);
            Assert.Equal(DriveByModeState.DriveByStarted, incoming.DrivebyState.CurrentDrivebyState);
            Assert.Equal("0000001012", m_Repository.GetMeterSession(missed.MeterSessionId).RawRead);

            incoming.ReadContinuousCommand.Execute(null);
            WaitFor(() => manager.State == RadioState.Stopped);
            Assert.Equal(DriveByModeState.DriveByStopped, incoming.DrivebyState.CurrentDrivebyState);
            Assert.Equal(new[] { "LockDisplayOn", "ReleaseLockedDisplay" }, m_Display);
            Assert.Single(alerts);
        }

        // Job: a meter whose read raised an alert is listed on the alerts page; tapping it opens it
        // on the reading screen.
        [Fact]
        public async Task AlertRaisedIsListed()
        {
            await LoadRoute();
            var meter = m_Manager.AllMeterSessionInfoProxyList.Single(item => item.MeterNumber == "M-3");
            var session = meter.MeterSession;
            session.Alerts = "High read";
            m_Manager.UpdateMeterInformation(meter.Meter, session);

            var alerts = Alerts();
            await alerts.OnAppearing();

            Assert.Equal(new[] { "M-3" }, alerts.MetersToDisplay.MainMeterList.Select(item => item.MeterNumber).ToArray());
            Assert.Equal(new[] { "High read" }, alerts.ValidationList.Select(item => item.Item).ToArray());
            await alerts.DisplayDetailsPageAsync(alerts.MetersToDisplay.MainMeterList[0]);
            Assert.Same(meter, m_Manager.CurrentMeterSessionInfo);
            Assert.Equal(new[] { "UpdateDetail RouteDetailView" }, m_Navigated);
        }

        // Rule: a radio read whose endpoint reports a tamper the app decodes for its type (the
        // simulator's 60W 3100005, its cable cut), on a session told to notify on tamper, lists
        // the meter on the alerts page with that tamper.
        [Fact]
        public async Task ATamperHeardByTheRadioIsListedWithIt()
        {
            await LoadRoute();
            AddMeter(m_Manager.ActiveRoutes.Single(), 5, ReadMethod.WalkBy, 3100005, ReadCodeType.Missed);
            await m_Manager.LoadAllItems(true);
            m_Manager.CurrentMeterSessionInfo = m_Manager.AllMeterSessionInfoProxyList.Single(item => item.MeterNumber == "M-5");
            m_Manager.CurrentMeterSessionInfo.MeterSession.NotifyOnTamperDetection = true;

            ReadingScreen().ReadAMRCommand.Execute(null);
            var manager = SimpleIoc.Default.GetInstance<IRadioManager>();
            WaitFor(() => manager.TargetedReadFound && manager.State == RadioState.Stopped);
            var alerts = Alerts();
            await alerts.OnAppearing();

            Assert.Equal(new[] { "M-5" }, alerts.MetersToDisplay.MainMeterList.Select(item => item.MeterNumber).ToArray());
            Assert.Equal(new[] { "Detached" }, alerts.TamperList.Select(item => item.Item).ToArray());
        }

        // Rule: the reading screen's read modes start the radio only as the licence allows:
        // drive-by (continuous) needs the drive-by licence, which the licence stand-in never
        // gives; Read Any and Read Ahead start it, and the same button stops it again.
        [Theory]
        [InlineData(RadioCommandMode.Continuous, false)]
        [InlineData(RadioCommandMode.ReadAny, true)]
        [InlineData(RadioCommandMode.ReadAhead, true)]
        public async Task ReadButtonStartsTheRadioInItsMode(RadioCommandMode mode, bool starts)
        {
            await LoadRoute();
            m_Manager.CurrentMeterSessionInfo = m_Manager.AllMeterSessionInfoProxyList.First();
            var screen = ReadingScreen();
            var manager = SimpleIoc.Default.GetInstance<IRadioManager>();

            var button = mode == RadioCommandMode.Continuous ? screen.ReadContinuousCommand
                : mode == RadioCommandMode.ReadAny ? screen.ReadAnyCommand : screen.ReadAheadCommand;

            button.Execute(null);
            WaitFor(() => (manager.State == RadioState.Started) == starts && manager.EndpointList.Count > 0);
            Assert.Equal(starts, manager.IsInRunningState);
            // Read Ahead takes the meters still missed, the others every radio meter.
            Assert.Equal(mode == RadioCommandMode.ReadAhead ? 1 : 2, manager.EndpointList.Count);
            if (starts)
            {
                button.Execute(null);
                WaitFor(() => manager.State == RadioState.Stopped);
                Assert.False(manager.IsInRunningState);
            }
        }

        // Rule: the incoming reads list's status filter: Incoming keeps the meters read over the
        // radio, Done every read or skipped meter, Missed the meters not read.
        [Theory]
        [InlineData(StatusType.Incoming, new[] { "M-2" })]
        [InlineData(StatusType.Done, new[] { "M-2", "M-4" })]
        [InlineData(StatusType.Missed, new[] { "M-1", "M-3" })]
        public async Task IncomingReadsStatusFilter(StatusType status, string[] expected)
        {
            await LoadRoute();
            var incoming = IncomingReads();
            await incoming.OnAppearing();

            incoming.CurrentMeterSessionFilter = status;
            incoming.ApplyFilterCommand.Execute(null);

            Assert.Equal(expected, incoming.EndpointCollection.Select(item => item.MeterNumber).OrderBy(x => x).ToArray());
        }

        // Rule: the alerts filter: with Or a meter with a chosen tamper or a chosen validation
        // alert is listed, with And it needs both; an unticked route's meters are left out.
        [Theory]
        [InlineData(AlertsRelationship.Or, true, new[] { "M-2", "M-3" })]
        [InlineData(AlertsRelationship.And, true, new[] { "M-2" })]
        [InlineData(AlertsRelationship.Or, false, new string[0])]
        public async Task AlertsFilter(AlertsRelationship relationship, bool routeTicked, string[] expected)
        {
            await LoadRoute();
            foreach (var (number, tamper, alert) in new[] { ("M-2", true, "Low read"), ("M-3", false, "High read") })
            {
                var meter = m_Manager.AllMeterSessionInfoProxyList.Single(item => item.MeterNumber == number);
                meter.MeterSession.HasTamper = tamper;
                meter.MeterSession.Alerts = alert;
                m_Manager.UpdateMeterInformation(meter.Meter, meter.MeterSession);
            }
            var alerts = Alerts();
            await alerts.OnAppearing();

            alerts.AlertsRelationship = relationship;
            alerts.RouteAlertsList.Single().Checked = routeTicked;
            // A garbage collection while the page is shown leaves its commands working.
            GC.Collect();
            alerts.ApplyFilterCommand.Execute(null);

            Assert.Equal(expected, alerts.MetersToDisplay.MainMeterList.Select(item => item.MeterNumber).OrderBy(x => x).ToArray());
        }

        /// <summary>
        /// Route R1, made active and loaded: M-1 walk-by, endpoint 3100001, missed; M-2 walk-by,
        /// endpoint 3100002, read; M-3 keyed, missed; M-4 keyed, read.
        /// </summary>
        private async Task LoadRoute()
        {
            var route = new Route { DisplayId = "R1", FileId = "F" };
            route.RouteId = route.Id;
            m_Repository.Insert(route);
            AddMeter(route, 1, ReadMethod.WalkBy, 3100001, ReadCodeType.Missed);
            AddMeter(route, 2, ReadMethod.WalkBy, 3100002, ReadCodeType.WalkBy);
            AddMeter(route, 3, ReadMethod.Manual, 0, ReadCodeType.Missed);
            AddMeter(route, 4, ReadMethod.Manual, 0, ReadCodeType.Keyed);
            m_Manager.ActiveRoutes.Add(m_Repository.GetRoutes().Single(r => r.Id == route.Id));
            await m_Manager.LoadAllItems(true);
        }

        private void AddMeter(Route route, int sequence, ReadMethod method, uint endpointId, ReadCodeType read)
        {
            var customer = new Customer { RouteId = route.Id, FullName = "Customer " + sequence, FullAddress = sequence + " Oak Street", SequenceNumber = sequence };
            m_Repository.Insert(customer);
            var meter = new Meter { RouteId = route.Id, CustomerId = customer.Id, MeterNumber = "M-" + sequence, GalrivanSequenceNumber = sequence, MeterCategory = MeterCategoryType.Water };
            m_Repository.InsertMeter(meter);
            m_Repository.InsertMeterSession(new MeterSession
            {
                RouteId = route.Id, MeterId = meter.Id, ReadCode = read, SequenceNumber = sequence, ReadMethod = method, EndpointId = endpointId, NumberDials = 6,
                ReadDateTimeTicks = read == ReadCodeType.Missed ? 0 : 100 + sequence,
            });
        }
    }
}
