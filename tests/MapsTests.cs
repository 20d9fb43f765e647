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
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Services.Geolocation;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Galrivan.Mobile.Field.Droid;
using Xunit;

namespace Galrivan.Tests
{
    /// <summary>
    /// GPS and maps: capturing a meter's position from the phone's GPS (the geolocator stand-in,
    /// its fix set with PHONE_GPS), the route map's pins and the meters without a location, through
    /// their view models on the app's repository and a SQLite database holding a route of three
    /// meters, two of them with a location.
    /// </summary>
    [Collection("PhoneDataFolder")]
    public class MapsTests : IDisposable
    {
        private readonly SqliteDatabaseManager m_Database;
        private readonly DataRepository m_Repository;
        private readonly AppSettings m_AppSettings;
        private readonly CurrentModelManager m_Manager;
        private readonly List<string> m_Navigation = new List<string>();
        private readonly IMobileNavigationService m_NavigationService;
        private readonly Route m_Route;

        public MapsTests()
        {
            Environment.SetEnvironmentVariable("ANDROID_DATA_ROOT", Path.Combine(Path.GetTempPath(), "maps-tests-" + Guid.NewGuid().ToString("N")));
            Environment.SetEnvironmentVariable("PHONE_GPS", null);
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

            m_Route = AddRoute();
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("PHONE_GPS", null);
            m_Database.Close();
            Logger.Default.CloseStream();
        }

        // Job: Capture GPS on the meter's page stores the phone's position with the meter when the
        // page is left.
        [Fact]
        public async Task TheCapturedPositionIsStoredWithTheMeter()
        {
            Environment.SetEnvironmentVariable("PHONE_GPS", "45.5017,-73.5673,30,5");
            await OpenMeterAsync(3);
            var page = NewCaptureGpsPage();

            await page.OnAppearing();
            Assert.Equal("45.501700", page.GPSCaptureMgr.GPSCaptureLatitude);
            Assert.True(page.GPSCaptureMgr.IsCaptureEnabled);
            page.GPSCaptureMgr.CaptureUndoLocationCommand.Execute(null);
            await page.OnDisappearing();

            var meter = StoredMeter(3);
            Assert.Equal((45.5017, -73.5673, (double?)30), (meter.Latitude, meter.Longitude, meter.Altitude));
        }

        // Rules: capture takes only a fix accurate enough; Undo puts back the meter's own position;
        // with the GPS off nothing is captured and the user is offered the location settings.
        [Theory]
        [InlineData("45.5,-73.5,0,5", 1, 45.5, -73.5)]
        [InlineData("45.5,-73.5,0,500", 1, 0, 0)]
        [InlineData("45.5,-73.5,0,5", 2, 0, 0)]
        [InlineData(null, 1, 0, 0)]
        public async Task CaptureTakesAnAccurateFixAndUndoPutsBackThePosition(string fix, int taps, double latitude, double longitude)
        {
            Environment.SetEnvironmentVariable("PHONE_GPS", fix);
            await OpenMeterAsync(3);
            var page = NewCaptureGpsPage();

            await page.OnAppearing();
            for (int tap = 0; tap < taps; tap++)
            {
                page.GPSCaptureMgr.CaptureUndoLocationCommand.Execute(null);
            }
            await page.OnDisappearing();

            Assert.Equal((latitude, longitude), (StoredMeter(3).Latitude, StoredMeter(3).Longitude));
            Assert.Equal(fix == null, page.GPSCaptureMgr.GPSCaptureError != null);
            Assert.Equal(fix == null ? new[] { "OpenSettings GPS" } : new string[0], m_Navigation);
        }

        // Job: the route map shows a pin for each meter with a location; the meters without one
        // are listed on the missing pins page, whose Make Current makes that meter current and
        // goes back to the page that opened the map.
        [Fact]
        public async Task TheRouteMapPinsTheMetersWithALocationAndListsTheOthers()
        {
            await OpenMeterAsync(1);
            var map = new MeterMapViewModel(m_NavigationService, Proxy<ITelemetryManager>(), Proxy<IDialogs>(), m_Manager, Proxy<IDriveByState>(), Proxy<IRadioHelper>());
            map.Initialize(MapMode.Route);

            Assert.Equal(new[] { "C1", "C2" }, map.PinLocations.Select(pin => pin.Name));
            Assert.Equal("1 of 3 meters have no location", map.PinsLoadedMessage);
            map.MissingPinsCommand.Execute(null);

            var missing = new MissingPinsViewModel(m_NavigationService, Proxy<ITelemetryManager>(), Proxy<IDialogs>(), m_Manager) { TimesToNavigateBack = 2 };
            await missing.OnAppearing();
            Assert.Equal(new[] { "3 Oak Street" }, missing.MeterPinList.Select(pin => pin.Address));
            missing.MeterPinList.Single().MakeCurrentMeterCommand.Execute(missing.TimesToNavigateBack);

            Assert.Equal("M-3", m_Manager.CurrentMeterSessionInfo.MeterNumber);
            Assert.Equal(new[] { "NavigateTo MissingPinsView 2", "GoBack", "GoBack" }, m_Navigation);
        }

        // Rules: the meter map shows only the current meter; a tapped pin offers Make Current
        // unless it is already the current meter, which Make Current then becomes.
        [Theory]
        [InlineData(MapMode.Meter, 2, "C2", false)]
        [InlineData(MapMode.Route, 2, "C1", true)]
        [InlineData(MapMode.Route, 3, "C2", true)]
        public async Task ATappedPinCanBeMadeTheCurrentMeter(MapMode mode, int current, string tapped, bool offered)
        {
            await OpenMeterAsync(current);
            var map = new MeterMapViewModel(m_NavigationService, Proxy<ITelemetryManager>(), Proxy<IDialogs>(), m_Manager, Proxy<IDriveByState>(), Proxy<IRadioHelper>());
            map.Initialize(mode);
            Assert.Equal(mode == MapMode.Meter ? 1 : 2, map.MeterPins.Count);

            var pin = map.MeterPins.Single(p => p.Name == tapped);
            map.ShowDetailCommand.Execute(new Galrivan.Mobile.Field.Common.CoreApplication.AppControllers.ExtendedPin { Name = pin.Name, Address = pin.Address, Latitude = pin.Latitude, Longitude = pin.Longitude });
            Assert.True(map.HasSelectedPin);
            Assert.Equal(offered, map.ShowMakeCurrentMeter);
            map.MakeCurrentMeter.Execute(null);

            Assert.Equal("M-" + tapped.Substring(1), m_Manager.CurrentMeterSessionInfo.MeterNumber);
            Assert.Equal(new[] { "GoBack" }, m_Navigation);
        }

        private CaptureGpsViewModel NewCaptureGpsPage()
        {
            var location = new CurrentLocationManager(new Geolocator());
            // The settings page opened from the GPS-off question is recorded with the navigation.
            var settings = DispatchProxy.Create<ISettingsNavigator, CodesPagesTests.NavigationRecorder>();
            ((CodesPagesTests.NavigationRecorder)(object)settings).Calls = m_Navigation;
            return new CaptureGpsViewModel(m_NavigationService, m_Manager, m_Repository, location, settings, Proxy<ITelemetryManager>(),
                DispatchProxy.Create<IDialogs, CodesPagesTests.Confirming>(), Proxy<IRadioHelper>());
        }

        private async Task OpenMeterAsync(int sequence)
        {
            m_Manager.ActiveRoutes.Add(m_Repository.GetRoutes().Single(r => r.Id == m_Route.Id));
            await m_Manager.LoadAllItems();
            m_Manager.SetCurrentMeterSession(m_Manager.AllMeterSessionInfoProxyList.Single(item => item.MeterNumber == "M-" + sequence).MeterId);
        }

        private Meter StoredMeter(int sequence)
        {
            return m_Repository.GetMetersByRouteId(m_Route.Id).Single(meter => meter.MeterNumber == "M-" + sequence);
        }

        private static T Proxy<T>() => DispatchProxy.Create<T, CoreTests.DefaultsProxy>();

        /// <summary>
        /// Route R1 of this device: M-1 and M-2 have a location, M-3 none.
        /// </summary>
        private Route AddRoute()
        {
            var route = new Route { DisplayId = "R1", FileId = "F", DeviceId = m_AppSettings.DeviceId };
            route.RouteId = route.Id;
            m_Repository.Insert(route);
            foreach (var sequence in new[] { 1, 2, 3 })
            {
                var customer = new Customer { RouteId = route.Id, FullName = "C" + sequence, FullAddress = sequence + " Oak Street", SequenceNumber = sequence };
                m_Repository.Insert(customer);
                var meter = new Meter { RouteId = route.Id, CustomerId = customer.Id, MeterNumber = "M-" + sequence, GalrivanSequenceNumber = sequence,
                    Latitude = sequence == 3 ? 0 : 45.5 + sequence / 100.0, Longitude = sequence == 3 ? 0 : -73.5 };
                m_Repository.InsertMeter(meter);
                m_Repository.InsertMeterSession(new MeterSession { RouteId = route.Id, MeterId = meter.Id, SequenceNumber = sequence, ReadMethod = ReadMethod.Manual, ReadCode = ReadCodeType.Missed });
            }
            return route;
        }
    }
}
