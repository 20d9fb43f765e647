using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Field.Common.Core.Logging;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Droid;
using Xunit;

namespace Galrivan.Tests
{
    /// <summary>
    /// The current model manager on the app's own services as the app joins them: the data layer on
    /// a real SQLite file in the phone's data folder, and the settings in the phone's settings.
    /// </summary>
    [Collection("PhoneDataFolder")]
    public partial class CoreServicesModelTests : IDisposable
    {
        private readonly SqliteDatabaseManager m_Database;
        private readonly DataRepository m_Repository;
        private readonly AppSettings m_AppSettings;

        public CoreServicesModelTests()
        {
            Environment.SetEnvironmentVariable("ANDROID_DATA_ROOT", Path.Combine(Path.GetTempPath(), "core-model-tests-" + Guid.NewGuid().ToString("N")));
            AndroidStandIn.Phone.Install(typeof(AndroidSecureSettings).Assembly);
            var osSettings = new AndroidSettings();
            var systemIO = new AndroidSystemIO();
            var appSettings = m_AppSettings = new AppSettings(new AndroidSecureSettings());
            var logger = new FileLogger(new DefaultLogFormatter(), osSettings, systemIO, appSettings);
            logger.Initialize();
            // This makes the logger the static Logger.Default, whose stream Dispose closes.
            Logger.Initialize(logger);
            // The platform proxy answers RuntimePlatform as Android and gives a default value for
            // everything else.
            Xamarin.Forms.Device.PlatformServices = System.Reflection.DispatchProxy.Create<Xamarin.Forms.Internals.IPlatformServices, CoreTests.AndroidPlatformProxy>();

            m_Database = EmptyDatabase.Open(osSettings, systemIO);
            m_Repository = new DataRepository(m_Database, appSettings);
            // Reset clears any registrations left by earlier tests. Code that resolves IRepository
            // through SimpleIoc then gets the same repository this test inserts into.
            SimpleIoc.Default.Reset();
            SimpleIoc.Default.Register<IRepository>(() => m_Repository);
        }

        public void Dispose()
        {
            m_Database.Close();
            Logger.Default.CloseStream();
        }

        // A route's progress: its sessions counted by status, from the route's own sessions only.
        [Fact]
        public async Task RouteProgressCountsTheRouteSessionsByStatus()
        {
            var route = AddRoute("R1");
            var customer = AddCustomer(route, "Ann", "1 Oak Street", 1);
            AddMeterSession(route, customer, "M-1", ReadCodeType.Missed, 1);
            AddMeterSession(route, customer, "M-2", ReadCodeType.Skipped, 2);
            AddMeterSession(route, AddCustomer(route, "Bob", "2 Oak Street", 2), "M-3", ReadCodeType.Keyed, 3);
            var other = AddRoute("R2");
            AddMeterSession(other, AddCustomer(other, "Di", "4 Elm Street", 1), "M-5", ReadCodeType.Keyed, 1);
            // The route is fetched back through GetRoutes, so the helper works on the stored row
            // and not on the object that was inserted.
            var model = m_Repository.GetRoutes().Single(r => r.Id == route.Id);

            await new RouteHelper(m_Repository, model).Initialize(model);

            // R1 has three sessions: Missed, Skipped and Keyed. That gives total 3, read 1,
            // skipped 1, missed 1, and processed 2 (the read one plus the skipped one). The Keyed
            // session on R2 is not counted.
            Assert.Equal((3, 1, 1, 1, 2), (model.TotalMeterSessionCount, model.ReadMeterSessionCount, model.SkippedMeterSessionCount,
                model.MissedMeterSessionCount, model.ProcessedMeterSessionCount));
            // 2 processed of 3 gives 0.66 exactly, so the percentage is cut to two places and not
            // rounded to 0.67. The route is not complete while one session is still missed.
            Assert.Equal((0.66f, "2 of 3", false), (model.PercentComplete, model.ProgressStatus, model.IsRouteComplete));
        }

        private Route AddRoute(string displayId)
        {
            var route = new Route { DisplayId = displayId, FileId = "F" };
            // The route row carries its own id as RouteId.
            route.RouteId = route.Id;
            m_Repository.Insert(route);
            return route;
        }

        private Customer AddCustomer(Route route, string name, string address, int sequence)
        {
            var customer = new Customer { RouteId = route.Id, FullName = name, FullAddress = address, SequenceNumber = sequence };
            m_Repository.Insert(customer);
            return customer;
        }

        private void AddMeterSession(Route route, Customer customer, string meterNumber, ReadCodeType readCode, int sequence)
        {
            // The meter points at both the route and the customer, and the session points at the
            // route and the meter. This lets the route's sessions be found by RouteId.
            var meter = new Meter { RouteId = route.Id, CustomerId = customer.Id, MeterNumber = meterNumber, GalrivanSequenceNumber = sequence };
            m_Repository.InsertMeter(meter);
            m_Repository.InsertMeterSession(new MeterSession { RouteId = route.Id, MeterId = meter.Id, ReadCode = readCode, SequenceNumber = sequence });
        }
    }
}
