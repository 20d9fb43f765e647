using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Xml.Linq;
using GalaSoft.MvvmLight.Ioc;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Field.Common.Core.Logging;
using Galrivan.Mobile.Field.Common.CoreApplication.AppControllers;
using Galrivan.Mobile.Field.Common.CoreApplication.Auth;
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Services.Geolocation;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Galrivan.Mobile.Field.Droid;
using Galrivan.Mobile.Radio.Communication;
using Galrivan.Mobile.Radio.Communication.SRead;
using Galrivan.Mobile.Radio.Communication.SRead.Simulator;
using Galrivan.Mobile.Radio.Communication.SRead.Simulator.PacketBuilders;
using Galrivan.Mobile.Radio.SRead;
using Xunit;

namespace Galrivan.Tests
{
    /// <summary>
    /// The reading screen's commands (RouteDetailViewModel) on route R200 of the head-end stand-in,
    /// loaded into the app's database: a walk-by meter (Alan Turing), a keyed one (Katherine
    /// Johnson), a pass-by meter with a survey (Hedy Lamarr), a Gen5 meter (Claude Shannon) and an
    /// optical meter that may be read by hand (Margaret Hamilton); the radio is the simulated MC3.
    /// Navigation and dialogs are recorded; the user answers yes.
    /// </summary>
    [Collection("PhoneDataFolder")]
    public class ReadingScreenCommandsTests : IAsyncLifetime
    {
        private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "galrivan-reading-" + Guid.NewGuid().ToString("N"));
        private readonly List<string> m_Calls = new List<string>();
        private SyncedPhone m_Phone;
        private DataRepository m_Repository;
        private AppSettings m_Settings;
        private CurrentModelManager m_Manager;
        private IMobileNavigationService m_Navigation;
        private IDialogs m_Dialogs;

        public async Task InitializeAsync()
        {
            Environment.SetEnvironmentVariable("ANDROID_DATA_ROOT", Path.Combine(m_Dir, "phone"));
            AndroidStandIn.Phone.Install(typeof(AndroidRadioRegistrar).Assembly);
            var settings = m_Settings = new AppSettings(new MemorySecureSettings())
            {
                ChoiceConnectRadioType = RadioType.Virtual.ToString(),
                ChoiceConnectRadioName = "MC3 Simulator",
                ChoiceConnectRadioPort = "Fake01",
            };
            ThreadHelper.Initialize();
            Xamarin.Forms.Device.PlatformServices = DispatchProxy.Create<Xamarin.Forms.Internals.IPlatformServices, RadioScreensTests.InlineMainThread>();
            m_Dialogs = Dialogs.Create(m_Calls);
            m_Phone = await SyncedPhone.StartAsync(m_Dir, settings, phone =>
            {
                var repository = m_Repository = phone.Repository;
                SimpleIoc.Default.Reset();
                SimpleIoc.Default.Register<IRepository>(() => repository);
                SimpleIoc.Default.Register<IAppSettings>(() => settings);
                SimpleIoc.Default.Register<ICurrentModelManager>(() => m_Manager);
                SimpleIoc.Default.Register(() => m_Dialogs);
                SimpleIoc.Default.Register(() => DispatchProxy.Create<ISurveyHelper, CoreTests.DefaultsProxy>());
                SimpleIoc.Default.Register<IRadioRegistrar>(() => new AndroidRadioRegistrar());
                SimpleIoc.Default.Register<IGeolocator>(() => new Geolocator());
                SimpleIoc.Default.Register<ICurrentLocationManager, CurrentLocationManager>();
                SimpleIoc.Default.Register<ILicenseCheck, LicenseCheck>();
                SimpleIoc.Default.Register<IAuthTokenHelper>(() => new AuthTokenHelper(new MemorySecureSettings()));
                SimpleIoc.Default.Register<IServerCommunicationController>(() => phone.Controller);
                SimpleIoc.Default.Register<IRadioManager, RadioManager>();
                SimpleIoc.Default.Register<IRadioHelper, RadioHelper>();
                SimpleIoc.Default.Register<IMeterSessionHelper>(() => new MeterSessionHelper(repository, settings,
                    DispatchProxy.Create<IRouteStatisticsManager, CoreTests.DefaultsProxy>()));
            });
            // The app's data controller (a singleton) reads this phone's database, not the closed one
            // of an earlier test: a radio read is formatted through its endpoint translations.
            AppDataController.Instance.RefreshData();
            m_Navigation = EditPagesTests.Recorder.Create<IMobileNavigationService>(m_Calls);
            m_Manager = new CurrentModelManager(m_Repository, settings);
            m_Manager.ActiveRoutes.Add(m_Repository.GetRoutes().Single(route => route.Id == "route-r200"));
            await m_Manager.LoadAllItems(true);
        }

        public async Task DisposeAsync()
        {
            // The simulated MC3's readings are shared: the radio stops before the next test's loads them.
            var radio = SimpleIoc.Default.GetInstance<IRadioManager>();
            await radio.RequestCancelAsync();
            await WaitForAsync(() => radio.State == RadioState.Stopped);
            radio.ChoiceConnectRadio?.Disconnect().Wait();
            Toolbelt.DeregisterRadio<IChoiceConnectRadio>();
            Toolbelt.GPSRadio = null;
            await m_Phone.DisposeAsync();
            Logger.Default?.CloseStream();
            Logger.Initialize(null);
            SimpleIoc.Default.Reset();
        }

        // Job: the screen's title is the meter's route and file id; the Gen5 meter's MAC address,
        // a wand meter's device id and a skipped meter's reason show from its session.
        [Fact]
        public void TheTitleAndLabelsAreTheCurrentMeterSessions()
        {
            var screen = Open("Claude Shannon");
            Assert.Equal("R200F2", Bound(screen, "CurrentModelManager.CurrentMeterSessionInfo.DisplayRouteIdFileId"));
            Assert.True(screen.IsMACAddressTextVisible && screen.IsReadGen5ButtonVisible);
            Assert.Equal("00:1B:C5:0C:40:04", Bound(screen, "CurrentModelManager.CurrentMeterSessionInfo.MeterSession.MacAddress"));

            var skipped = m_Manager.CurrentMeterSessionInfo = Proxy("Katherine Johnson");
            skipped.MeterSession.DeviceID = "W7001";
            SimpleIoc.Default.GetInstance<IMeterSessionHelper>().ForceSkipReading("11", skipped.MeterSession);
            Assert.Equal("W7001", Bound(screen, "CurrentModelManager.CurrentMeterSessionInfo.MeterSession.DeviceID"));
            Assert.Equal("Skipped: 11 No access", Bound(screen, "CurrentModelManager.CurrentMeterSessionInfo.MeterSession.SkipReasonMsg"));
        }

        // Job: Set Manual Read switches the optical meter to the keyboard and back; the reading
        // keyed on it is saved as a keyed optical read.
        [Fact]
        public async Task SetManualReadSwitchesTheOpticalMeterToKeyedEntryAndBack()
        {
            var screen = Open("Margaret Hamilton");
            Assert.Equal(("Set Manual Read", false), (screen.SetManualCommandText, screen.IsKeyboardVisible));

            screen.SetManualReadCommand.Execute(null);
            Assert.Equal(("Set Optical Read", true), (screen.SetManualCommandText, screen.IsKeyboardVisible));
            Assert.True(Stored("Margaret Hamilton").OverrideOpticalProbeToManual);
            screen.SetManualReadCommand.Execute(null);
            Assert.Equal(("Set Manual Read", false), (screen.SetManualCommandText, screen.IsKeyboardVisible));
            Assert.False(Stored("Margaret Hamilton").OverrideOpticalProbeToManual);

            screen.SetManualReadCommand.Execute(null);
            await KeyAsync(screen, "620100");
            Assert.Equal((ReadCodeType.KeyedOptical, "620100"), (Stored("Margaret Hamilton").ReadCode, Stored("Margaret Hamilton").MeterValue));
        }

        // Rule: only an unread optical meter whose reading is collected by hand when the probe
        // fails may be set to a manual read, also when another optical session of the meter,
        // listed before it, is read already.
        [Theory]
        [InlineData("Margaret Hamilton", true, false, true)]
        [InlineData("Margaret Hamilton", false, false, false)]
        [InlineData("Margaret Hamilton", true, true, false)]
        [InlineData("Katherine Johnson", true, false, false)]
        [InlineData("Margaret Hamilton", true, false, true, true)]
        public void SetManualReadOnlyWhereTheProbeMayFailOverToAKeyedRead(string customer, bool failOver, bool read, bool allowed, bool otherSessionRead = false)
        {
            var tou = m_Repository.GetMeterSessionTOUsByMeterSessionId("route-r200-s5").Single();
            tou.CollectManuallyIfProbeFails = failOver;
            m_Repository.UpdateMeterSessionTOUs(new List<MeterSessionTOU> { tou });
            if (read)
            {
                Proxy(customer).MeterSession.ReadCode = ReadCodeType.Optical;
            }

            var screen = Open(customer);
            if (otherSessionRead)
            {
                Proxy(customer).Meter.MeterMeterSessions.Insert(0, new MeterSession { ReadMethod = ReadMethod.Optical, ReadCode = ReadCodeType.Optical });
            }

            Assert.Equal(allowed, screen.SetManualReadCommand.CanExecute(null));
        }

        // Job: Customer Supplied Read marks the meter's read as the customer's, and the reading
        // indicators show it; chosen again, it clears the mark.
        [Fact]
        public void CustomerSuppliedMarksTheReadAndTheIndicatorsShowIt()
        {
            var screen = Open("Katherine Johnson");
            var indicators = new ReadingIndicatorsView { BindingContext = screen };
            indicators.MeterSessionProxy = m_Manager.CurrentMeterSessionInfo;
            var icon = ((Xamarin.Forms.Grid)indicators.Children.Single()).Children.OfType<Xamarin.Forms.Image>()
                .Single(image => (image.Source as Xamarin.Forms.FileImageSource)?.File == "Customer_Supplied.png");
            Assert.False(icon.IsVisible);

            screen.CustomerSuppliedReadCommand.Execute(null);
            Assert.True(Stored("Katherine Johnson").CustomerSupplied);
            Assert.True(icon.IsVisible);
            Assert.Equal("Clear Customer Supplied Read", screen.CustomerSuppliedCommandText);

            screen.CustomerSuppliedReadCommand.Execute(null);
            Assert.False(Stored("Katherine Johnson").CustomerSupplied);
            Assert.False(icon.IsVisible);
            Assert.Equal("Customer Supplied Read", screen.CustomerSuppliedCommandText);
        }

        // Rule: a broken-mode icon shows only on a meter read with that tool: broken optical probe
        // mode on the optical meter, not broken wand mode.
        [Theory]
        [InlineData(true, false, "BrokenProbeMode.png")]
        [InlineData(false, true, null)]
        public void TheBrokenModeIconShowsOnTheMetersThatNeedThatTool(bool brokenProbe, bool brokenWand, string shown)
        {
            m_Settings.BrokenOpticalProbeModeEnabled = brokenProbe;
            m_Settings.BrokenWandModeEnabled = brokenWand;
            var screen = Open("Margaret Hamilton");
            var indicators = new ReadingIndicatorsView { BindingContext = screen };
            indicators.MeterSessionProxy = m_Manager.CurrentMeterSessionInfo;
            var icon = ((Xamarin.Forms.Grid)indicators.Children.Single()).Children.OfType<Xamarin.Forms.Image>()
                .Single(image => Xamarin.Forms.Grid.GetColumn(image) == 10);

            Assert.Equal(shown, icon.IsVisible ? (icon.Source as Xamarin.Forms.FileImageSource)?.File : null);
        }

        // Job: Survey shows the meter's surveys in the reading area; Complete saves the answers and
        // the read entry comes back.
        [Fact]
        public async Task SurveyShowsTheMetersSurveysAndSavesTheAnswers()
        {
            var screen = Open("Hedy Lamarr");

            screen.MeterSurveyCommand.Execute(null);
            var panel = Assert.IsType<SurveyControl>(screen.ReadingPanel);
            var survey = Assert.Single(screen.SurveyModel.MeterSurveys);
            Assert.Equal("Meter condition", survey.Title);
            survey.Model.SurveyFreeformResponse = "Cover cracked";
            panel.OnDone();
            await WaitForAsync(() => screen.ReadingPanel != panel);

            Assert.IsType<ReadingDialog>(screen.ReadingPanel);
            var stored = m_Repository.GetAll<MeterSurveyInfo>().Single(item => item.MeterId == "route-r200-m3");
            Assert.Equal((SurveyResults.Passed, "Cover cracked"), (stored.SurveyResult, stored.SurveyFreeformResponse));
        }

        // Rule: a route survey asked at route start-up, which has no survey code of its own, takes
        // the yes/no or digit answer its keypad offers.
        [Fact]
        public void RouteStartupRouteSurveyTakesItsAnswer()
        {
            var route = m_Repository.GetRoutes().Single(item => item.DisplayId == "R200");
            var info = new MeterSurveyInfo { RouteId = route.Id, TypeOfSurvey = SurveyType.RouteSurvey1, SurveyDisplayInd = SurveyDisplayIndicator.RouteStartup };
            var survey = new SurveyItem(m_Repository, 1, 1, info, route);

            Assert.True(survey.IsYesNoNumeric);
            survey.YesNoNumericResponse = YesNoNumeric.Yes;
            Assert.Equal("Y", info.SurveyResponse);
        }

        // Rule: R400's start-up survey shown again (after another route and back) shows the answer
        // the user gave it, kept for the route though not yet saved with the meter.
        [Fact]
        public async Task RouteStartupSurveyShownAgainKeepsTheGivenAnswer()
        {
            var routes = m_Repository.GetRoutes().Where(item => item.DisplayId == "R400").ToList();
            var helper = (ISurveyHelper)Activator.CreateInstance(typeof(ISurveyHelper).Assembly.GetType(typeof(ISurveyHelper).Namespace + ".SurveyHelper"));
            var first = new SurveyList(Proxy("Alan Turing").Meter, helper, m_Repository);
            Assert.True(first.HasSurveysOfType(SurveyDisplayIndicator.RouteStartup, routes));
            first.MeterSurveys.Single().YesNoResponse = YesNo.Yes;
            Assert.True(await first.IsDone());

            var again = new SurveyList(Proxy("Alan Turing").Meter, helper, m_Repository);
            Assert.True(again.HasSurveysOfType(SurveyDisplayIndicator.RouteStartup, routes));
            Assert.Equal(YesNo.Yes, again.MeterSurveys.Single().YesNoResponse);
        }

        // Rule: a meter with no surveys says so and keeps the read entry; Cancel leaves the
        // answers as they were.
        [Theory]
        [InlineData("Katherine Johnson", "Surveys: No surveys available to display for this meter.")]
        [InlineData("Hedy Lamarr", null)]
        public async Task SurveyWithoutSurveysOrCancelledStoresNothing(string customer, string alert)
        {
            var screen = Open(customer);

            screen.MeterSurveyCommand.Execute(null);
            if (screen.ReadingPanel is SurveyControl panel)
            {
                screen.SurveyModel.MeterSurveys.Single().Model.SurveyFreeformResponse = "Cover cracked";
                panel.OnCancel();
                await WaitForAsync(() => screen.ReadingPanel != panel);
            }

            Assert.False(screen.ReadingPanel is SurveyControl);
            Assert.Equal(alert != null, m_Calls.Contains("AlertAsync " + alert));
            Assert.Equal(SurveyResults.NotPerformed, m_Repository.GetAll<MeterSurveyInfo>().Single(item => item.MeterId == "route-r200-m3").SurveyResult);
        }

        // Job: Enter on the pass-by meter saves its pass-by read; the next meter comes up and the
        // READ count takes it.
        [Fact]
        public async Task EnterSavesThePassByReadAndMovesOn()
        {
            var screen = Open("Hedy Lamarr");
            Assert.True(screen.IsPassbyReadActive);

            screen.PassByEnterCommand.Execute(null);
            await WaitForAsync(() => m_Manager.CurrentMeterSessionInfo.FullName != "Hedy Lamarr");

            Assert.Equal(ReadCodeType.Passby, Stored("Hedy Lamarr").ReadCode);
            Assert.Equal("Claude Shannon", m_Manager.CurrentMeterSessionInfo.FullName);
            Assert.Equal((1, 4), (screen.AllActiveRoutesReadMeterSessionCount, screen.AllActiveRoutesMissedMeterSessionCount));
        }

        // Rule: Enter shows, and saves, only for a pass-by meter not read yet.
        [Theory]
        [InlineData("Hedy Lamarr", false, true)]
        [InlineData("Hedy Lamarr", true, false)]
        [InlineData("Katherine Johnson", false, false)]
        public async Task EnterOnlyForAnUnreadPassByMeter(string customer, bool read, bool shown)
        {
            var proxy = Proxy(customer);
            if (read)
            {
                proxy.MeterSession.ReadCode = ReadCodeType.Keyed;
            }
            var screen = Open(customer);
            Assert.Equal(shown, screen.IsPassbyReadActive);

            screen.PassByEnterCommand.Execute(null);
            await WaitForAsync(() => !shown || m_Manager.CurrentMeterSessionInfo != proxy);

            Assert.Equal(shown, Stored(customer).ReadCode == ReadCodeType.Passby);
            Assert.Equal(shown, m_Manager.CurrentMeterSessionInfo != proxy);
        }

        // Job and rule: the Gen5 meter's read button reads its endpoint (a targeted radio read) only
        // where the Gen5 licence allows it (the licence stand-in never does); otherwise the user
        // is told.
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public async Task TheGen5ReadNeedsItsLicence(bool licensed)
        {
            SimpleIoc.Default.GetInstance<ILicenseCheck>().GenXCheck = licensed;
            m_Manager.CurrentMeterSessionInfo = Proxy("Claude Shannon");
            var radio = new List<string>();
            var screen = new RouteDetailViewModel(m_Navigation, m_Repository, m_Manager, m_Settings, DispatchProxy.Create<ITelemetryManager, CoreTests.DefaultsProxy>(),
                null, null, m_Dialogs, EditPagesTests.Recorder.Create<IRadioManager>(radio), EditPagesTests.Recorder.Create<IRadioHelper>(radio), null, new Controls(), null,
                SimpleIoc.Default.GetInstance<ILicenseCheck>(), null);

            screen.ReadGenXCommand.Execute(null);
            await WaitForAsync(() => radio.Contains("StartRadio TargetedRead") || m_Calls.Any(call => call.StartsWith("AlertAsync")));

            Assert.Equal(licensed, radio.Contains("ProcessMSIFromBuffer " + m_Manager.CurrentMeterSessionInfo) && radio.Contains("StartRadio TargetedRead"));
            Assert.Equal(!licensed, m_Calls.Contains("AlertAsync License: This device is not licensed to read Gen5 meters."));
        }

        // Job: Read Ahead saves the radio read of another meter, and the READ and MISSED counts
        // on the screen follow.
        [Fact]
        public async Task ReadAheadOfAnotherMeterRefreshesTheCounts()
        {
            // The simulated MC3 as the app ships it, less its GPS sentences (their queue outlives the test).
            XDocument simulator;
            using (var asset = Android.App.Application.Context.Assets.Open("ChoiceConnectSimulator.xml"))
            {
                simulator = XDocument.Load(asset);
            }
            simulator.Root.Element("NMEASentences")?.Remove();
            Directory.CreateDirectory(Path.GetDirectoryName(new AndroidRadioRegistrar().Simulator));
            simulator.Save(new AndroidRadioRegistrar().Simulator);
            var screen = Open("Katherine Johnson");
            await screen.OnAppearing();
            var raised = new List<string>();
            screen.PropertyChanged += (sender, e) => raised.Add(e.PropertyName);

            screen.ReadAheadCommand.Execute(null);
            var radio = SimpleIoc.Default.GetInstance<IRadioManager>();
            await WaitForAsync(() => radio.State == RadioState.Started);
            // Alan Turing's endpoint is heard (again, should its first bubble-up have gone out
            // before the radio listened).
            FakeSerialPort.AddExpectedReading(new ScmPacketBuilder(EndpointType.Endpoint40W) { EndpointId = 3100003, Reading = 2015 }.ToPacket(), 0);
            await WaitForAsync(() => raised.Contains(nameof(RouteDetailViewModel.AllActiveRoutesReadMeterSessionCount)));

            Assert.Equal(ReadCodeType.WalkBy, Stored("Alan Turing").ReadCode);
            Assert.Contains(nameof(RouteDetailViewModel.AllActiveRoutesMissedMeterSessionCount), raised);
            Assert.Equal((1, 4), (screen.AllActiveRoutesReadMeterSessionCount, screen.AllActiveRoutesMissedMeterSessionCount));
            Assert.Equal("Katherine Johnson", m_Manager.CurrentMeterSessionInfo.FullName);
        }

        // Job: a skip saved on the skip codes page counts as SKIPPED, and the screen moves on.
        [Fact]
        public async Task ASkipRefreshesTheCountsAndMovesOn()
        {
            var screen = Open("Katherine Johnson");
            m_Manager.CurrentRouteDetails = screen;
            var skip = new SkipCodesViewModel(m_Navigation, m_Repository, m_Manager, SimpleIoc.Default.GetInstance<IMeterSessionHelper>(),
                DispatchProxy.Create<ITelemetryManager, CoreTests.DefaultsProxy>(), m_Dialogs, SimpleIoc.Default.GetInstance<IRadioHelper>());
            skip.EnteredCode = "10";

            await skip.SaveAsync();

            Assert.Equal(ReadCodeType.Skipped, Stored("Katherine Johnson").ReadCode);
            Assert.Equal((0, 1, 4), (screen.AllActiveRoutesReadMeterSessionCount, screen.AllActiveRoutesSkippedMeterSessionCount, screen.AllActiveRoutesMissedMeterSessionCount));
            Assert.Equal("Hedy Lamarr", m_Manager.CurrentMeterSessionInfo.FullName);
        }

        // Job: back on the reading screen goes to the meter list instead of leaving the app.
        [Fact]
        public void BackReturnsToTheMeterList()
        {
            var screen = Open("Alan Turing");

            Assert.True(screen.OnBackButtonPressed());

            Assert.Equal(new[] { "NavigateToMeterListAsync False" }, m_Calls);
        }

        // Rule: after a log-on (a restart, with no synchronisation) the user's data collector
        // profile is read, so the read validation re-entry page can ask it.
        [Fact]
        public void ALogOnReadsTheUsersProfile()
        {
            typeof(DataCollectorProfileManager).GetField("m_DataCollectorProfileManager", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            m_Manager.CurrentMeterSessionInfo = Proxy("Katherine Johnson");
            var logOn = Activator.CreateInstance(typeof(ApplicationManager).Assembly.GetType("Galrivan.Mobile.Field.Common.CoreApplication.Events.OfflineLogonSuccessfulEvent"), "jsmith");

            typeof(ApplicationManager).GetMethod("OnLogonSuccessful", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(new ApplicationManager(null, null, null, null, null), new[] { logOn });

            var reEntry = new ReadValidationReEntryViewModel(m_Navigation, m_Repository, m_Manager, SimpleIoc.Default.GetInstance<IMeterSessionHelper>(),
                DispatchProxy.Create<ITelemetryManager, CoreTests.DefaultsProxy>(), m_Dialogs);
            Assert.False(reEntry.CanShowPendingRead);
        }

        private RouteDetailViewModel Open(string customer)
        {
            m_Manager.CurrentMeterSessionInfo = Proxy(customer);
            var screen = new RouteDetailViewModel(m_Navigation, m_Repository, m_Manager, m_Settings, DispatchProxy.Create<ITelemetryManager, CoreTests.DefaultsProxy>(),
                new DriveByState(m_Settings, SimpleIoc.Default.GetInstance<IRadioManager>(), m_Manager), null, m_Dialogs, SimpleIoc.Default.GetInstance<IRadioManager>(),
                SimpleIoc.Default.GetInstance<IRadioHelper>(), null, new Controls(), null, SimpleIoc.Default.GetInstance<ILicenseCheck>(), null);
            m_Calls.Clear();
            return screen;
        }

        private MeterSessionInfoProxy Proxy(string customer) => m_Manager.AllMeterSessionInfoProxyList.Single(item => item.FullName == customer);

        private MeterSession Stored(string customer) => m_Repository.GetMeterSession(Proxy(customer).MeterSessionId);

        /// <summary>The text a label bound to the path shows on the screen.</summary>
        private static string Bound(RouteDetailViewModel screen, string path)
        {
            var label = new Xamarin.Forms.Label { BindingContext = screen };
            label.SetBinding(Xamarin.Forms.Label.TextProperty, new Xamarin.Forms.Binding(path));
            string text = label.Text;
            label.RemoveBinding(Xamarin.Forms.Label.TextProperty);
            return text;
        }

        private static async Task KeyAsync(RouteDetailViewModel screen, string reading)
        {
            foreach (char key in reading)
            {
                screen.CustomKeyboardCommand.Execute(key.ToString());
            }
            screen.CustomKeyboardDoneCommand.Execute(null);
            await WaitForAsync(() => screen.MeterReadTextBoxContents == string.Empty);
        }

        private static async Task WaitForAsync(Func<bool> condition, int seconds = 10)
        {
            for (int i = 0; i < seconds * 20 && !condition(); i++)
            {
                await Task.Delay(50);
            }
        }

        /// <summary>
        /// The app's control factory, with a reading dialog for the read entry panel (whose page
        /// resources are the app's).
        /// </summary>
        private class Controls : IViewControlFactory
        {
            private readonly ViewControlFactory m_Factory = new ViewControlFactory();

            public IReadingDialog GetControlByName(string name) =>
                m_Factory.GetControlByName(name == ViewControlFactory.MAIN_METER_READING_CONTROL ? ViewControlFactory.READING_DIALOG_CONTROL : name);

            public ISimpleNavigationControl GetSimpleNavigationControlByName(string name) => m_Factory.GetSimpleNavigationControlByName(name);
        }

        /// <summary>The dialogs: alerts are recorded, and every question is answered yes.</summary>
        public class Dialogs : DispatchProxy
        {
            private List<string> m_Calls;

            public static IDialogs Create(List<string> calls)
            {
                var dialogs = DispatchProxy.Create<IDialogs, Dialogs>();
                ((Dialogs)(object)dialogs).m_Calls = calls;
                return dialogs;
            }

            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                if (targetMethod.Name == nameof(IDialogs.AlertAsync) && args[0] is string message)
                {
                    m_Calls.Add("AlertAsync " + (args[1] == null ? "" : args[1] + ": ") + message);
                }
                var type = targetMethod.ReturnType;
                return type == typeof(Task) ? Task.CompletedTask
                    : type == typeof(Task<bool>) ? Task.FromResult(true)
                    : type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
            }
        }
    }
}
