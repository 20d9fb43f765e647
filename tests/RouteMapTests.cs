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
using Galrivan.Mobile.Field.Common.CoreApplication.Auth;
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Services.DriveByMissedAlert;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Galrivan.Mobile.Field.Droid;
using Xunit;

namespace Galrivan.Tests
{
    /// <summary>
    /// The route map (MeterMapView, menu Map) through its view model on the app's repository and a
    /// SQLite database holding two active routes: R1 with M-1 and M-2 located (M-2 read) and M-3
    /// without a location, R2 with M-4 at M-1's place.
    /// </summary>
    [Collection("PhoneDataFolder")]
    public class RouteMapTests : IDisposable
    {
        private readonly SqliteDatabaseManager m_Database;
        private readonly DataRepository m_Repository;
        private readonly AppSettings m_AppSettings;
        private readonly CurrentModelManager m_Manager;
        private readonly List<string> m_Navigation = new List<string>();
        private readonly IMobileNavigationService m_NavigationService;
        private readonly Route m_Route1;
        private readonly Route m_Route2;

        public RouteMapTests()
        {
            Environment.SetEnvironmentVariable("ANDROID_DATA_ROOT", Path.Combine(Path.GetTempPath(), "routemap-tests-" + Guid.NewGuid().ToString("N")));
            AndroidStandIn.Phone.Install(typeof(AndroidSecureSettings).Assembly);
            var osSettings = new AndroidSettings();
            var systemIO = new AndroidSystemIO();
            m_AppSettings = new AppSettings(new AndroidSecureSettings()) { DeviceId = "device-1", UserName = "jsmith" };
            var logger = new FileLogger(new DefaultLogFormatter(), osSettings, systemIO, m_AppSettings);
            logger.Initialize();
            Logger.Initialize(logger);
            Xamarin.Forms.Device.PlatformServices = DispatchProxy.Create<Xamarin.Forms.Internals.IPlatformServices, CoreTests.AndroidPlatformProxy>();

            m_Database = EmptyDatabase.Open(osSettings, systemIO);
            m_Repository = new DataRepository(m_Database, m_AppSettings);
            m_Manager = new CurrentModelManager(m_Repository, m_AppSettings);
            m_NavigationService = DispatchProxy.Create<IMobileNavigationService, CodesPagesTests.NavigationRecorder>();
            ((CodesPagesTests.NavigationRecorder)(object)m_NavigationService).Calls = m_Navigation;
            SimpleIoc.Default.Reset();
            SimpleIoc.Default.Register<IRepository>(() => m_Repository);
            SimpleIoc.Default.Register<IAppSettings>(() => m_AppSettings);
            SimpleIoc.Default.Register<ICurrentModelManager>(() => m_Manager);

            m_Route1 = AddRoute("R1", (1, 45.51, ReadCodeType.Missed), (2, 45.52, ReadCodeType.Keyed), (3, 0, ReadCodeType.Missed));
            m_Route2 = AddRoute("R2", (4, 45.51, ReadCodeType.Missed));
            m_Manager.ActiveRoutes.Add(m_Route1);
            m_Manager.ActiveRoutes.Add(m_Route2);
        }

        public void Dispose()
        {
            m_Database.Close();
            Logger.Default.CloseStream();
        }

        // Job: menu Map opens the route map with a pin for each active route's meter that has a
        // location; a tapped pin lists the meters at its place, and a meter tapped there becomes
        // the current one on the reading screen.
        [Fact]
        public async Task TheRouteMapPinsTheActiveRoutesMetersAndOpensATappedMeter()
        {
            var map = NewMap();
            await map.OnAppearing();

            Assert.Equal(new[] { "C1", "C2", "C4" }, map.Meters.Select(pin => pin.Name).OrderBy(name => name));
            Assert.Equal(new[] { m_Route1.Id, m_Route2.Id }, map.ActiveRouteList.Where(route => route.Checked).Select(route => route.Item));

            map.ShowDetailCommand.Execute(map.Meters.Single(pin => pin.Name == "C1"));
            Assert.True(map.IsPopupVisible);
            Assert.Equal(new[] { "M-1", "M-4" }, map.CurrentSelectedItems.Select(item => item.MeterNumber).OrderBy(number => number));
            map.ItemClickedCommand.Execute(map.CurrentSelectedItems.Single(item => item.MeterNumber == "M-4"));

            Assert.Equal("M-4", m_Manager.CurrentMeterSessionInfo.MeterNumber);
            Assert.False(map.IsPopupVisible);
            Assert.Equal(new[] { "UpdateDetail RouteDetailView " }, m_Navigation);
        }

        // Rules: Apply keeps the pins of the checked routes and the chosen status; select-all
        // (told the current state) unchecks every route, leaving no pin, or checks them all
        // again; Clear puts back every route and status.
        [Theory]
        [InlineData("R1", StatusType.All, false, "C1 C2")]
        [InlineData("R2", StatusType.All, false, "C4")]
        [InlineData("R1 R2", StatusType.Done, false, "C2")]
        [InlineData("", StatusType.All, false, "")]
        [InlineData("R2", StatusType.Done, true, "C1 C2 C4")]
        public async Task TheFilterKeepsThePinsOfTheCheckedRoutesAndStatus(string checkedRoutes, StatusType status, bool clear, string pins)
        {
            var map = NewMap();
            await map.OnAppearing();

            map.SelectAllRouteCommand.Execute(true);
            Assert.False(map.ChildMeterSession.Selected);
            foreach (var route in map.ActiveRouteList)
            {
                route.Checked = checkedRoutes.Split(' ').Contains(route.Item == m_Route1.Id ? "R1" : "R2");
            }
            map.CurrentMeterSessionFilter = status;
            map.ApplyFilterCommand.Execute(null);
            if (clear)
            {
                map.ClearFilterCommand.Execute(null);
            }

            Assert.Equal(pins, string.Join(" ", map.Meters.Select(pin => pin.Name).OrderBy(name => name)));
            Assert.Equal(pins != "", map.HasItems);

            map.SelectAllRouteCommand.Execute(false);
            Assert.True(map.ActiveRouteList.All(route => route.Checked) && map.ChildMeterSession.Selected && map.SelectAllChecked);
        }

        // Fault: the map opened before any route is chosen (after a restart) loaded no route, the
        // route statistics' start on no meter threw and the map's start stopped there; it shows no
        // pin, and opened again once a route is chosen, the route's located meters.
        [Fact]
        public async Task TheMapBeforeARouteIsChosenPinsTheRouteChosenThen()
        {
            new RouteStatisticsManager(m_Manager, Proxy<IServerCommunicationController>(), m_AppSettings, m_Repository, Proxy<IUserManager>());
            m_Manager.ActiveRoutes.Clear();

            var map = NewMap();
            await map.OnAppearing();
            Assert.Empty(map.Meters);
            Assert.False(map.HasItems);

            m_Manager.ActiveRoutes.Add(m_Route1);
            map = NewMap();
            await map.OnAppearing();
            Assert.Equal(new[] { "C1", "C2" }, map.Meters.Select(pin => pin.Name).OrderBy(name => name));
        }

        private MapViewModel NewMap()
        {
            return new MapViewModel(m_NavigationService, m_Repository, m_Manager, m_AppSettings, Proxy<ITelemetryManager>(), Proxy<IDriveByState>(),
                Proxy<IServerCommunicationController>(), Proxy<IDialogs>(), Proxy<IRadioManager>(), Proxy<IRadioHelper>(), Proxy<ICurrentLocationManager>(),
                Proxy<IViewControlFactory>(), Proxy<IAuthTokenHelper>(), Proxy<ILicenseCheck>(), Proxy<IRadioRegistrar>(), Proxy<IMissedAlertService>());
        }

        private static T Proxy<T>() => DispatchProxy.Create<T, CoreTests.DefaultsProxy>();

        /// <summary>
        /// A route of this device with a customer, meter and session per (sequence, latitude, read
        /// code); latitude 0 is no location.
        /// </summary>
        private Route AddRoute(string displayId, params (int sequence, double latitude, ReadCodeType readCode)[] meters)
        {
            var route = new Route { DisplayId = displayId, FileId = "F", DeviceId = m_AppSettings.DeviceId };
            route.RouteId = route.Id;
            m_Repository.Insert(route);
            foreach (var (sequence, latitude, readCode) in meters)
            {
                var customer = new Customer { RouteId = route.Id, FullName = "C" + sequence, FullAddress = sequence + " Oak Street", SequenceNumber = sequence };
                m_Repository.Insert(customer);
                var meter = new Meter { RouteId = route.Id, CustomerId = customer.Id, MeterNumber = "M-" + sequence, GalrivanSequenceNumber = sequence,
                    Latitude = latitude, Longitude = latitude == 0 ? 0 : -73.5 };
                m_Repository.InsertMeter(meter);
                m_Repository.InsertMeterSession(new MeterSession { RouteId = route.Id, MeterId = meter.Id, SequenceNumber = sequence, ReadMethod = ReadMethod.Manual, ReadCode = readCode });
            }
            return m_Repository.GetRoutes().Single(r => r.Id == route.Id);
        }
    }
}
