/*
 * Tests the reading screen's view model on a real SQLite repository and model manager. Each test
 * seeds its own route, whose meters are numbered display id, dash, sequence. It then loads the
 * route into the manager, makes one meter current and builds the screen on mostly
 * default-answering proxies. Tests then press keyboard, clear and paging commands and check the
 * reading text and the manager's current meter. The last theory uses only the control factory,
 * with no database.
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
    /// The meter-reading screen's view model (RouteDetailViewModel) on the real repository, model
    /// manager and control factory: the reading panel, keying a reading, paging between meters.
    /// </summary>
    [Collection("PhoneDataFolder")]
    public class ReadingScreenTests : IDisposable
    {
        private readonly SqliteDatabaseManager m_Database;
        private readonly DataRepository m_Repository;
        private readonly AppSettings m_AppSettings;
        private readonly CurrentModelManager m_Manager;
        /// <summary>
        /// Receives navigation calls through the recorder wired up in OpenReadingScreenAsync; no
        /// test here asserts on it.
        /// </summary>
        private readonly List<string> m_Navigation = new List<string>();

        public ReadingScreenTests()
        {
            // A unique data root per test instance keeps each test's SQLite file and secure
            // settings apart.
            Environment.SetEnvironmentVariable("ANDROID_DATA_ROOT", Path.Combine(Path.GetTempPath(), "reading-tests-" + Guid.NewGuid().ToString("N")));
            AndroidStandIn.Phone.Install(typeof(AndroidSecureSettings).Assembly);
            var osSettings = new AndroidSettings();
            var systemIO = new AndroidSystemIO();
            m_AppSettings = new AppSettings(new AndroidSecureSettings());
            var logger = new FileLogger(new DefaultLogFormatter(), osSettings, systemIO, m_AppSettings);
            logger.Initialize();
            Logger.Initialize(logger);
            Xamarin.Forms.Device.PlatformServices = DispatchProxy.Create<Xamarin.Forms.Internals.IPlatformServices, CoreTests.AndroidPlatformProxy>();

            m_Database = EmptyDatabase.Open(osSettings, systemIO);
            m_Repository = new DataRepository(m_Database, m_AppSettings);
            m_Manager = new CurrentModelManager(m_Repository, m_AppSettings);
            // Clears registrations from an earlier test instance before this one's repository,
            // settings and manager are registered.
            SimpleIoc.Default.Reset();
            SimpleIoc.Default.Register<IRepository>(() => m_Repository);
            SimpleIoc.Default.Register<IAppSettings>(() => m_AppSettings);
            SimpleIoc.Default.Register<ICurrentModelManager>(() => m_Manager);
        }

        public void Dispose()
        {
            m_Database.Close();
            Logger.Default.CloseStream();
        }

        // Job: the reading screen shows the current meter session, and the reading keyed on its
        // keyboard is edited with the back and clear keys.
        [Theory]
        [InlineData(new[] { "1", "2", "3" }, 0, false, "123")]
        [InlineData(new[] { "1", "2", "3" }, 1, false, "12")]
        [InlineData(new[] { "4" }, 2, false, "")]
        [InlineData(new[] { "5", "6" }, 0, true, "")]
        public async Task TheReadingIsKeyedOnTheScreensKeyboard(string[] keys, int backs, bool clear, string expected)
        {
            var route = AddRoute("R1", 3);
            // Opens meter R1-2, the middle one, so paging has a neighbour on each side.
            var screen = await OpenReadingScreenAsync(route, 2);

            Assert.Equal("R1-2", screen.CurrentModelManager.CurrentMeterSessionInfo.MeterNumber);
            // The keyboard and the reading box are both shown for the current meter before any key
            // is pressed.
            Assert.True(screen.IsKeyboardVisible && screen.IsMeterReadTextBoxVisible);

            // Rows: 1, 2, 3 give "123"; one back drops the last digit to "12". Two backs on a
            // single "4" end empty, so back on an empty reading leaves it empty. Clear wipes "56".
            foreach (var key in keys)
            {
                screen.CustomKeyboardCommand.Execute(key);
            }
            for (var i = 0; i < backs; i++)
            {
                screen.CustomKeyboardBackCommand.Execute(null);
            }
            if (clear)
            {
                screen.ClearCurrentReadingCommand.Execute(null);
            }

            // MeterReadTextBoxContents holds the reading as built up by the keys.
            Assert.Equal(expected, screen.MeterReadTextBoxContents);
        }

        // Rule: Next and Previous page in the system's processing direction (against it for
        // Previous); a new meter starts with an empty reading.
        [Theory]
        [InlineData(PageChangeType.Next, false, "R1-3")]
        [InlineData(PageChangeType.Previous, false, "R1-1")]
        [InlineData(PageChangeType.Next, true, "R1-1")]
        [InlineData(PageChangeType.Previous, true, "R1-3")]
        public async Task PagingMovesToTheNeighbouringMeter(PageChangeType change, bool backToFront, string expected)
        {
            var route = AddRoute("R1", 3);
            var screen = await OpenReadingScreenAsync(route, 2);
            if (backToFront)
            {
                // Reverses the processing direction, so Next now goes from meter 2 to meter 1 and
                // Previous to meter 3.
                screen.ChangeProcessingDirectionCommand.Execute(null);
            }
            // A 7 keyed before paging shows that the reading is not carried over to the new meter.
            screen.CustomKeyboardCommand.Execute("7");

            // ChangePageCommand takes the PageChangeType as its parameter.
            screen.ChangePageCommand.Execute(change);

            Assert.Equal(expected, screen.CurrentModelManager.CurrentMeterSessionInfo.MeterNumber);
            Assert.Equal(string.Empty, screen.MeterReadTextBoxContents);
        }

        // Rule: the control factory gives the reading area's panels by their names, and nothing
        // for a name it does not know.
        [Theory]
        [InlineData("ReadigDialog", typeof(ReadingDialog))]
        [InlineData("MultiplierValidationControl", typeof(MultiplierValidationControl))]
        [InlineData("ReadingDialog", null)]
        public void TheControlFactoryGivesThePanelByName(string name, Type expected)
        {
            // "ReadigDialog", spelled as it stands, is the name mapped to ReadingDialog;
            // "ReadingDialog" is not known and gives null.
            IReadingDialog control = new ViewControlFactory().GetControlByName(name);

            // control?.GetType() turns a null control into a null type, which matches the expected
            // null.
            Assert.Equal(expected, control?.GetType());
        }

        private async Task<RouteDetailViewModel> OpenReadingScreenAsync(Route route, int sequence)
        {
            // The route must be active before LoadAllItems so that its sessions are loaded and the
            // meter can be found on the next line.
            m_Manager.ActiveRoutes.Add(m_Repository.GetRoutes().Single(r => r.Id == route.Id));
            await m_Manager.LoadAllItems();
            m_Manager.SetCurrentMeterSession(m_Manager.AllMeterSessionInfoProxyList.Single(item => item.MeterNumber == route.DisplayId + "-" + sequence).MeterId);
            // The recorder is handed the shared list by a cast through object, since the proxy is
            // typed as the interface.
            var navigation = DispatchProxy.Create<IMobileNavigationService, MenuAndRoutesTests.NavigationRecorder>();
            ((MenuAndRoutesTests.NavigationRecorder)(object)navigation).Calls = m_Navigation;
            var screen = new RouteDetailViewModel(navigation, m_Repository, m_Manager, m_AppSettings, Proxy<ITelemetryManager>(), Proxy<IDriveByState>(),
                Proxy<IServerCommunicationController>(), Proxy<IDialogs>(), Proxy<IRadioManager>(), Proxy<IRadioHelper>(), Proxy<ICurrentLocationManager>(),
                new ViewControlFactory(), Proxy<IAuthTokenHelper>(), Proxy<ILicenseCheck>(), Proxy<IRadioRegistrar>());
            return screen;
        }

        /// <summary>
        /// Every call on the proxy answers with the default value of its return type.
        /// </summary>
        private static T Proxy<T>() => DispatchProxy.Create<T, CoreTests.DefaultsProxy>();

        private Route AddRoute(string displayId, int meters)
        {
            var route = new Route { DisplayId = displayId, FileId = "F" };
            // Copies the Id the new Route already holds, because sessions are later fetched by
            // RouteId.
            route.RouteId = route.Id;
            m_Repository.Insert(route);
            for (var sequence = 1; sequence <= meters; sequence++)
            {
                var customer = new Customer { RouteId = route.Id, FullName = "C" + sequence, FullAddress = sequence + " Oak Street", SequenceNumber = sequence };
                m_Repository.Insert(customer);
                var meter = new Meter { RouteId = route.Id, CustomerId = customer.Id, MeterNumber = displayId + "-" + sequence, GalrivanSequenceNumber = sequence };
                m_Repository.InsertMeter(meter);
                // The sessions carry no limits or previous read; these tests key readings but
                // never press Done.
                m_Repository.InsertMeterSession(new MeterSession { RouteId = route.Id, MeterId = meter.Id, ReadCode = ReadCodeType.Missed, SequenceNumber = sequence, ReadMethod = ReadMethod.Manual });
            }
            return route;
        }
    }
}
