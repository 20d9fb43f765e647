/*
 * Drives the read-validation flow through the real view models on a fresh SQLite database. Each
 * test gets its own data folder, a new MvvmLight container holding the repository, settings, model
 * manager and meter session helper, and one seeded route of three meters. A test opens a meter on
 * the reading screen and keys digits through its keyboard commands. It then checks three places:
 * the navigation calls recorded in m_Navigation, the session as written to the database (read
 * through a second repository), and the manager's current session. The re-entry and meter-number
 * pages are built only after the keyed read, and the assertions show they take the pending read
 * and condition from the state the manager already holds.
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
    /// A keyed read checked against its high/low limits on the reading screen, keyed again on the
    /// re-entry page, and the meter number verified first when the session validates by it: through
    /// the view models on the app's repository and a SQLite database holding a route of three
    /// meters (previous read 1000; usage limits Low2 1, Low1 5, Hi1 50, Hi2 100). The navigation
    /// service is a recorder.
    /// </summary>
    [Collection("PhoneDataFolder")]
    public class ReadValidationTests : IDisposable
    {
        /// <summary>
        /// Closed in Dispose; StoredSession opens a second repository on this same database to see
        /// what was really written.
        /// </summary>
        private readonly SqliteDatabaseManager m_Database;
        private readonly DataRepository m_Repository;
        private readonly AppSettings m_AppSettings;
        private readonly CurrentModelManager m_Manager;
        /// <summary>
        /// Filled by the navigation recorder with entries such as "NavigateTo
        /// ReadValidationReEntryView" or "GoBackTo RouteDetailView"; tests compare the whole list
        /// or only its last entry.
        /// </summary>
        private readonly List<string> m_Navigation = new List<string>();
        private readonly IMobileNavigationService m_NavigationService;
        /// <summary>
        /// Records the alerts shown; the re-entry theory casts it back to the recorder to look for
        /// the mismatch alert text.
        /// </summary>
        private readonly IDialogs m_Dialogs = HeadEndTests.DialogsRecorder.Create();
        /// <summary>
        /// Shared by every re-entry view model built in a test and registered in the container
        /// under IMeterSessionHelper.
        /// </summary>
        private readonly MeterSessionHelper m_MeterSessionHelper;
        private readonly Route m_Route;

        public ReadValidationTests()
        {
            // xUnit makes a new class instance for every test, so each test gets a unique data
            // root and starts from an empty database and empty secure settings.
            Environment.SetEnvironmentVariable("ANDROID_DATA_ROOT", Path.Combine(Path.GetTempPath(), "validation-tests-" + Guid.NewGuid().ToString("N")));
            AndroidStandIn.Phone.Install(typeof(AndroidSecureSettings).Assembly);
            var osSettings = new AndroidSettings();
            var systemIO = new AndroidSystemIO();
            m_AppSettings = new AppSettings(new AndroidSecureSettings()) { DeviceId = "device-1", UserName = "jsmith" };
            var logger = new FileLogger(new DefaultLogFormatter(), osSettings, systemIO, m_AppSettings);
            logger.Initialize();
            Logger.Initialize(logger);
            // The Xamarin.Forms view models need platform services; a dispatch proxy answers those
            // calls.
            Xamarin.Forms.Device.PlatformServices = DispatchProxy.Create<Xamarin.Forms.Internals.IPlatformServices, CoreTests.AndroidPlatformProxy>();

            m_Database = EmptyDatabase.Open(osSettings, systemIO);
            m_Repository = new DataRepository(m_Database, m_AppSettings);
            m_Manager = new CurrentModelManager(m_Repository, m_AppSettings);
            // DispatchProxy.Create returns the interface type, so the recorder is reached by
            // casting back through object to hand it the shared call list.
            m_NavigationService = DispatchProxy.Create<IMobileNavigationService, CodesPagesTests.NavigationRecorder>();
            ((CodesPagesTests.NavigationRecorder)(object)m_NavigationService).Calls = m_Navigation;
            NotificationHelper.Initialize(Proxy<IVibrate>(), Proxy<INotificationAudio>());
            var statistics = new RouteStatisticsManager(m_Manager, Proxy<IServerCommunicationController>(), m_AppSettings, m_Repository, Proxy<IUserManager>());
            m_MeterSessionHelper = new MeterSessionHelper(m_Repository, m_AppSettings, statistics);
            // Reset comes first so that registrations left by an earlier test instance, which
            // capture that instance's repository and database, do not answer this one.
            SimpleIoc.Default.Reset();
            SimpleIoc.Default.Register<IRepository>(() => m_Repository);
            SimpleIoc.Default.Register<IAppSettings>(() => m_AppSettings);
            SimpleIoc.Default.Register<ICurrentModelManager>(() => m_Manager);
            SimpleIoc.Default.Register<IMeterSessionHelper>(() => m_MeterSessionHelper);

            // Seeding needs the repository, so it runs last.
            m_Route = AddRoute();
        }

        public void Dispose()
        {
            // Releases this test's database and log stream before the next instance opens new
            // ones.
            m_Database.Close();
            Logger.Default.CloseStream();
        }

        // Job: a read keyed out of its limits is not saved but asks for re-entry; the same reading
        // keyed again is stored with its condition, and the reading screen moves on.
        [Fact]
        public async Task AReadOutOfItsLimitsIsKeyedAgainAndTheConfirmedValueStored()
        {
            var screen = await OpenMeterAsync(1);
            // 1200 against the previous read of 1000 is a usage of 200, above Hi2 (100), so the
            // save is held back and the re-entry page is opened.
            await KeyAsync(screen, "1200");

            Assert.Equal(new[] { "NavigateTo ReadValidationReEntryView" }, m_Navigation);
            // Missed is the seeded code, so the first entry was not written.
            Assert.Equal(ReadCodeType.Missed, StoredSession(1).ReadCode);

            var reEntry = new ReadValidationReEntryViewModel(m_NavigationService, m_Repository, m_Manager, m_MeterSessionHelper, Proxy<ITelemetryManager>(), m_Dialogs);
            Assert.Equal("1200", reEntry.PendingRead);
            Assert.Equal("High2 Condition", reEntry.ValidationCondition);
            // Keying the same 1200 again confirms the read.
            await KeyAsync(reEntry, "1200");

            var stored = StoredSession(1);
            Assert.Equal(ReadCodeType.Keyed, stored.ReadCode);
            Assert.Equal("1200", stored.MeterValue);
            Assert.Equal(ReadConditionType.Hi2Failure, stored.ReadCondition);
            Assert.True(stored.IsReEntry);
            // After the confirmed save the app goes back to the reading screen, and the current
            // meter has moved on to the second one.
            Assert.Equal("GoBackTo RouteDetailView", m_Navigation.Last());
            Assert.Equal("AB10002", m_Manager.CurrentMeterSessionInfo.MeterNumber);
        }

        // Job: a session validated by meter number asks for the meter number before the re-entry;
        // the last four characters of the meter number (or XXXX) pass, a wrong or short number is
        // refused and the page stays.
        [Theory]
        [InlineData("0001", true)]
        [InlineData("xxxx", true)]
        [InlineData("0002", false)]
        [InlineData("001", false)]
        public async Task TheMeterNumberIsVerifiedBeforeTheReEntry(string entry, bool accepted)
        {
            // Switches the first meter's session to meter-number validation before the reading
            // screen loads it.
            var session = m_Repository.GetMeterSessionsByRouteId(m_Route.RouteId).Single(item => item.SequenceNumber == 1);
            session.TypeOfReadValidation = ReadValidationType.MeterNumber;
            m_Repository.UpdateMeterSession(session);
            var screen = await OpenMeterAsync(1);
            // 1070 is a usage of 70, between Hi1 (50) and Hi2 (100), which gives the High1
            // condition asserted below.
            await KeyAsync(screen, "1070");
            Assert.Equal(new[] { "NavigateTo MeterNumberValidationView" }, m_Navigation);

            var page = new MeterNumberValidationViewModel(m_NavigationService, m_Repository, m_Manager, Proxy<ITelemetryManager>(), m_Dialogs);
            Assert.Equal("High1 Condition", page.ValidationCondition);
            // Rows: "0001" is the last four characters of AB10001; "xxxx" passes in lower case;
            // "0002" does not match; "001" is too short.
            page.MeterNumberEntry = entry;

            Assert.Equal(accepted, await page.VerifyMeterNumberEntry());
            Assert.Equal(accepted, m_Navigation.Contains("NavigateTo ReadValidationReEntryView"));
            Assert.Equal(accepted, m_Manager.CurrentMeterSessionInfo.MeterSession.IsReEntry);
            // In every row nothing is saved yet; a passing meter number only leads on to the
            // re-entry.
            Assert.Equal(ReadCodeType.Missed, StoredSession(1).ReadCode);
        }

        // Rule: the usage since the previous read is checked against the outer limits first, then
        // the inner ones; a read within them is saved at once and the screen moves on; an empty
        // entry does nothing.
        [Theory]
        [InlineData("1030", ReadConditionType.None, null)]
        [InlineData("1050", ReadConditionType.None, null)]
        [InlineData("1051", ReadConditionType.Hi1Failure, "High1 Condition")]
        [InlineData("1101", ReadConditionType.Hi2Failure, "High2 Condition")]
        [InlineData("1004", ReadConditionType.Lo1Failure, "Low1 Condition")]
        [InlineData("1000", ReadConditionType.Lo2Failure, "Low2 Condition")]
        [InlineData("", ReadConditionType.None, null)]
        public async Task TheKeyedReadIsCheckedAgainstItsLimits(string reading, ReadConditionType condition, string shown)
        {
            var screen = await OpenMeterAsync(1);
            // Usage is the reading minus 1000. 1030 (30) and 1050 (50) pass, which shows Hi1 is
            // inclusive. 1051 (51) fails Hi1, 1101 (101) fails Hi2 and is reported as Hi2, not
            // Hi1. 1004 (4) is under Low1 (5) and 1000 (0) is under Low2 (1).
            await KeyAsync(screen, reading);

            // The condition is read from the manager's in-memory session, because a held-back read
            // never reaches the database.
            var session = m_Manager.AllMeterSessionInfoProxyList.Single(item => item.MeterNumber == "AB10001").MeterSession;
            Assert.Equal(condition, session.ReadCondition);
            // A read is saved only when something was keyed and no condition was raised; an empty
            // entry leaves the session Missed and the meter unchanged.
            var saved = reading != string.Empty && shown == null;
            Assert.Equal(saved ? ReadCodeType.Keyed : ReadCodeType.Missed, StoredSession(1).ReadCode);
            Assert.Equal(saved ? "AB10002" : "AB10001", m_Manager.CurrentMeterSessionInfo.MeterNumber);
            // Only a failed check navigates; a saved read and an empty entry record no navigation
            // at all.
            Assert.Equal(shown == null ? new string[0] : new[] { "NavigateTo ReadValidationReEntryView" }, m_Navigation);
            if (shown != null)
            {
                Assert.Equal(shown, new ReadValidationReEntryViewModel(m_NavigationService, m_Repository, m_Manager, m_MeterSessionHelper, Proxy<ITelemetryManager>(), m_Dialogs).ValidationCondition);
            }
        }

        // Rule: on re-entry, another reading within the limits replaces the first and is saved;
        // another reading out of them becomes the pending read and is asked for again; Clear drops
        // the reading and returns to the reading screen.
        [Theory]
        [InlineData("1030", "1030", ReadConditionType.None)]
        [InlineData("1300", null, ReadConditionType.Hi2Failure)]
        [InlineData(null, null, ReadConditionType.None)]
        public async Task TheReEntryReplacesOrAsksAgain(string reEntered, string stored, ReadConditionType condition)
        {
            var screen = await OpenMeterAsync(1);
            // Every row starts from a pending 1200, which fails Hi2.
            await KeyAsync(screen, "1200");
            var reEntry = new ReadValidationReEntryViewModel(m_NavigationService, m_Repository, m_Manager, m_MeterSessionHelper, Proxy<ITelemetryManager>(), m_Dialogs);

            if (reEntered == null)
            {
                // Clear instead of a second reading: nothing is saved, and the screen goes back.
                reEntry.ClearCurrentReadingCommand.Execute(null);
            }
            else
            {
                await KeyAsync(reEntry, reEntered);
            }

            var session = StoredSession(1);
            Assert.Equal(stored == null ? ReadCodeType.Missed : ReadCodeType.Keyed, session.ReadCode);
            // MeterValue may be null on an unsaved session, so both sides fall back to empty
            // before comparing.
            Assert.Equal(stored ?? string.Empty, session.MeterValue ?? string.Empty);
            Assert.Equal(condition, m_Manager.CurrentMeterSessionInfo.MeterSession.ReadCondition);
            // 1300 (usage 300) also fails Hi2 and becomes the new pending read. After 1030 is
            // saved or after Clear, the pending read stays 1200.
            Assert.Equal(reEntered == "1300" ? "1300" : "1200", reEntry.PendingRead);
            // The mismatch alert appears only when a second out-of-limit reading differs from the
            // first.
            Assert.Equal(reEntered == "1300", ((HeadEndTests.DialogsRecorder)(object)m_Dialogs).Alerts.Contains("Read Validation Failure: The readings do not match. Key the reading again."));
            // Every case except the second failure leaves the re-entry page by going back to the
            // reading screen.
            Assert.Equal(reEntered != "1300", m_Navigation.Last() == "GoBackTo RouteDetailView");
        }

        private async Task<RouteDetailViewModel> OpenMeterAsync(int sequence)
        {
            // The route must be active before LoadAllItems, which loads the sessions that
            // SetCurrentMeterSession then looks the meter up among.
            m_Manager.ActiveRoutes.Add(m_Repository.GetRoutes().Single(r => r.Id == m_Route.Id));
            await m_Manager.LoadAllItems();
            // Sequence 1 selects meter AB10001, 2 selects AB10002, and so on.
            m_Manager.SetCurrentMeterSession(m_Manager.AllMeterSessionInfoProxyList.Single(item => item.MeterNumber == "AB1000" + sequence).MeterId);
            var screen = new RouteDetailViewModel(m_NavigationService, m_Repository, m_Manager, m_AppSettings, Proxy<ITelemetryManager>(), Proxy<IDriveByState>(),
                Proxy<IServerCommunicationController>(), m_Dialogs, Proxy<IRadioManager>(), Proxy<IRadioHelper>(), Proxy<ICurrentLocationManager>(),
                new ViewControlFactory(), Proxy<IAuthTokenHelper>(), Proxy<ILicenseCheck>(), Proxy<IRadioRegistrar>());
            // Gives the manager this screen as its current route details before any key is
            // pressed.
            m_Manager.CurrentRouteDetails = screen;
            return screen;
        }

        /// <summary>
        /// dynamic lets one helper drive both the reading screen and the re-entry view model, which
        /// share the command names but not a type. An empty reading sends only Done.
        /// </summary>
        private static async Task KeyAsync(dynamic page, string reading)
        {
            foreach (var key in reading)
            {
                // Each character goes in as its own key, as a tap on the custom keyboard would.
                page.CustomKeyboardCommand.Execute(key.ToString());
            }
            page.CustomKeyboardDoneCommand.Execute(null);
            // Done runs its save asynchronously; let it finish.
            await Task.Delay(200);
        }

        // As stored in the database (a new repository, not the app's cache of loaded sessions).
        private MeterSession StoredSession(int sequence)
        {
            // A new DataRepository avoids the sessions cached in m_Repository, so a held-back read
            // cannot show up here.
            return new DataRepository(m_Database, m_AppSettings).GetMeterSessionsByRouteId(m_Route.RouteId).Single(session => session.SequenceNumber == sequence);
        }

        /// <summary>
        /// Each proxy answers every call with the default value of its return type.
        /// </summary>
        private static T Proxy<T>() => DispatchProxy.Create<T, CoreTests.DefaultsProxy>();

        private Route AddRoute()
        {
            var route = new Route { DisplayId = "R1", FileId = "F" };
            // Copies the Id the new Route already holds, because sessions are later fetched by
            // RouteId and the route itself by Id.
            route.RouteId = route.Id;
            m_Repository.Insert(route);
            for (var sequence = 1; sequence <= 3; sequence++)
            {
                var customer = new Customer { RouteId = route.Id, FullName = "C" + sequence, FullAddress = sequence + " Oak Street", SequenceNumber = sequence };
                m_Repository.Insert(customer);
                var meter = new Meter { RouteId = route.Id, CustomerId = customer.Id, MeterNumber = "AB1000" + sequence, GalrivanSequenceNumber = sequence };
                m_Repository.InsertMeter(meter);
                // All three sessions start Missed with previous read 1000 and the same limits, so
                // any meter is checked the same way.
                m_Repository.InsertMeterSession(new MeterSession
                {
                    RouteId = route.Id, MeterId = meter.Id, ReadCode = ReadCodeType.Missed, SequenceNumber = sequence, ReadMethod = ReadMethod.Manual,
                    NumberDials = 6, PreviousRead = 1000, Low2 = 1, Low1 = 5, Hi1 = 50, Hi2 = 100
                });
            }
            return route;
        }
    }
}
