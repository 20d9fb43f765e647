using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;
using Galrivan.HeadEnd;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Field.Common.Core.Logging;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.PerformanceTiming;
using Galrivan.Mobile.Field.Common.CoreApplication.Services.Geolocation;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Galrivan.Mobile.Field.Droid;
using Galrivan.Mobile.Radio.Communication.SRead.Endpoints;
using Galrivan.Mobile.Radio.Communication.SRead.Simulator;
using Galrivan.Mobile.Radio.Communication.SRead.Simulator.PacketBuilders;
using Galrivan.Mobile.Radio.SRead;
using Xunit;

namespace Galrivan.Tests
{
    /// <summary>
    /// Endpoint tracking of lost meters through its view models, on the app's repository and a
    /// SQLite database filled from the head-end stand-in's route file.
    /// </summary>
    [Collection("RadioProcessState")]
    public class EndpointTrackingTests : IDisposable
    {
        private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "endpoint-tracking-tests-" + Guid.NewGuid().ToString("N"));
        private readonly SqliteDatabaseManager m_Database;
        private readonly DataRepository m_Repository;
        private readonly AppSettings m_AppSettings;
        private readonly IDialogs m_Dialogs;
        private readonly IMobileNavigationService m_Navigation;
        /// <summary>
        /// Filled by the Navigation proxy with one entry per navigation call.
        /// </summary>
        private readonly List<string> m_Navigated = new List<string>();

        public EndpointTrackingTests()
        {
            // Set before anything reads the data root, so the installed app, the settings, the
            // logs and the database all use this folder.
            Environment.SetEnvironmentVariable("ANDROID_DATA_ROOT", m_Dir);
            AndroidStandIn.Phone.Install(typeof(AndroidRadioRegistrar).Assembly);
            var osSettings = new AndroidSettings();
            m_AppSettings = new AppSettings(new AndroidSecureSettings());
            var logger = new FileLogger(new DefaultLogFormatter(), osSettings, new AndroidSystemIO(), m_AppSettings);
            logger.Initialize();
            Logger.Initialize(logger);
            PerformanceTimingManager.Initialize(new GalrivanPerformanceTimingManager());
            ThreadHelper.Initialize();
            Xamarin.Forms.Device.PlatformServices = DispatchProxy.Create<Xamarin.Forms.Internals.IPlatformServices, RadioScreensTests.InlineMainThread>();
            m_Database = EmptyDatabase.Open(osSettings, new AndroidSystemIO());
            m_Repository = new DataRepository(m_Database, m_AppSettings);
            // Every ConfirmAsync is answered yes; the recorded calls are discarded.
            m_Dialogs = LicenseCheckTests.Answering<IDialogs>.With(new Dictionary<string, Func<object>>
            {
                ["ConfirmAsync"] = () => Task.FromResult(true),
            }, out _);
            // Create returns the proxy typed as the interface, so it is cast through object to
            // reach its Calls list.
            m_Navigation = DispatchProxy.Create<IMobileNavigationService, Navigation>();
            ((Navigation)(object)m_Navigation).Calls = m_Navigated;
            // The container is process-wide, so it is reset before registering to drop
            // registrations left by earlier tests.
            SimpleIoc.Default.Reset();
            SimpleIoc.Default.Register<IGeolocator>(() => new Geolocator());
            SimpleIoc.Default.Register<IAppSettings>(() => m_AppSettings);
            // Registered by type, so the container builds the location manager when it is first
            // resolved.
            SimpleIoc.Default.Register<ICurrentLocationManager, CurrentLocationManager>();

            // The head-end's route file, as a sync merges it.
            using (var store = new HeadEndStore(Path.Combine(AppContext.BaseDirectory, "headend-data.json"), Path.Combine(m_Dir, "server")))
            {
                // Finds every route for device-1 with no further filters, writes them to a route
                // file and merges that into the empty database as a sync would; the head-end data
                // is read from the test output folder.
                var file = store.WriteRouteFile("device-1", store.FindRoutes("device-1", null, new string[0]));
                m_Database.MergeSqliteDBIntoCurrentDatabase(file, false);
            }
        }

        /// <summary>Records the pages asked for; each navigation is done at once.</summary>
        public class Navigation : DispatchProxy
        {
            public List<string> Calls { get; set; }

            /// <summary>
            /// Each call adds the method name and its first argument, if any; methods declared to
            /// return Task get a completed task so awaits finish at once, and every other return
            /// type gets null.
            /// </summary>
            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                Calls.Add(targetMethod.Name + " " + (args.Length > 0 ? args[0] : null));
                return targetMethod.ReturnType == typeof(Task) ? Task.CompletedTask : null;
            }
        }

        public void Dispose()
        {
            // The database, the logger's stream, the logger itself and the container are all
            // released, so nothing set in the constructor reaches the next test.
            m_Database.Close();
            Logger.Default?.CloseStream();
            Logger.Initialize(null);
            SimpleIoc.Default.Reset();
        }

        private ITelemetryManager Telemetry => DispatchProxy.Create<ITelemetryManager, CoreTests.DefaultsProxy>();

        /// <summary>
        /// Builds the list view model with null for three dependencies, default-returning proxies
        /// for the rest and the location manager from the container.
        /// </summary>
        private EndpointTrackingViewModel Tracking() => new EndpointTrackingViewModel(m_Navigation, Telemetry, m_Dialogs, m_Repository, m_AppSettings,
            null, DispatchProxy.Create<IRadioManager, CoreTests.DefaultsProxy>(), null, SimpleIoc.Default.GetInstance<ICurrentLocationManager>(),
            DispatchProxy.Create<INotificationAudio, CoreTests.DefaultsProxy>());

        /// <summary>
        /// A read as the radio delivers it: an SCM+ packet from a 100W endpoint with the given id
        /// and a reading of 98765.
        /// </summary>
        private static RadioRead Heard(uint endpointId) =>
            new RadioRead(ChoiceConnectEndpointFactory.BuildEndpoint(new ScmPlusPacketBuilder(EndpointType.Endpoint100W) { EndpointId = endpointId, Reading = 98765 }));

        // Job: the tracking page lists the lost meters the head-end sent; the radio hears one, which
        // is stored as its read and becomes Heard; its detail assigns the phone's location and
        // stores it.
        [Fact]
        public async Task LostMetersAreListedMarkedWhenHeardAndLocated()
        {
            var tracking = Tracking();
            // Loads the lost meters from the merged route file: 3100010 and 3100020, with one
            // tracking pin and neither highlighted yet.
            await tracking.RefreshAsync();
            Assert.Equal(new uint[] { 3100010, 3100020 }, tracking.FilteredLostMeters.Select(m => m.EndpointId));
            Assert.Single(tracking.TrackingPins);
            Assert.All(tracking.FilteredLostMeters, m => Assert.Equal(Xamarin.Forms.Color.Default, m.BackgroundColor));

            tracking.RadioReadReceived(null, Heard(3100010));
            // 3100001 is not a lost meter, so this read changes nothing.
            tracking.RadioReadReceived(null, Heard(3100001));
            var heard = tracking.FilteredLostMeters.Single(m => m.EndpointId == 3100010);
            Assert.Equal(LostMeterState.Heard, heard.State);
            // Only the heard meter turns light green; its reading shows the packet's 98765, its
            // read is stored under the lost meter id "lost-3100010", and its Heard state is saved.
            Assert.Equal(Xamarin.Forms.Color.LightGreen, heard.BackgroundColor);
            Assert.Equal(Xamarin.Forms.Color.Default, tracking.FilteredLostMeters.Single(m => m.EndpointId == 3100020).BackgroundColor);
            Assert.Equal("98765", heard.Reading);
            Assert.Single(m_Repository.GetLostMeterReads("lost-3100010"));
            Assert.Equal(LostMeterState.Heard, m_Repository.GetLostMeters().Single(m => m.EndpointId == 3100010).State);

            // Tapping opens the detail view modally, which shows up only as a recorded navigation
            // entry.
            tracking.LostMeterTappedCommand.Execute(heard);
            Assert.Contains("PushModalAsync EndpointTrackingDetailView", m_Navigated);

            // The proxy creates no page, so the detail is built here; the non-public
            // SetDisplayValuesToModelValues is invoked by reflection to load the model into the
            // editable fields first.
            var detail = new EndpointTrackingDetailViewModel(m_Navigation, m_Repository, Telemetry, m_Dialogs, null,
                SimpleIoc.Default.GetInstance<ICurrentLocationManager>(), null) { Model = heard };
            typeof(EndpointTrackingDetailViewModel).GetMethod("SetDisplayValuesToModelValues", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(detail, null);
            detail.InitializeGPSManager();
            // Choosing Located with a position and saving stores the position as the assigned
            // latitude and longitude strings, parsed back here to compare.
            detail.SelectedState = "Located";
            heard.Latitude = 37.5;
            heard.Longitude = -122.25;
            await detail.Save();
            var stored = m_Repository.GetLostMeters().Single(m => m.EndpointId == 3100010);
            Assert.Equal(LostMeterState.Located, stored.State);
            Assert.Equal(37.5, double.Parse(stored.AssignedLatitude));
            Assert.Equal(-122.25, double.Parse(stored.AssignedLongitude));
        }

        // Rule: the detail of an estimated meter saved without edits leaves its assigned position
        // as it was; the estimate does not become the assigned position.
        [Fact]
        public async Task AnEstimatedMeterSavedUnchangedKeepsItsAssignedPosition()
        {
            var tracking = Tracking();
            await tracking.RefreshAsync();
            var estimated = tracking.FilteredLostMeters.Single(m => m.EndpointId == 3100020);

            // No location manager is given, so nothing can supply a new position.
            var detail = new EndpointTrackingDetailViewModel(m_Navigation, m_Repository, Telemetry, m_Dialogs, null, null, null) { Model = estimated };
            typeof(EndpointTrackingDetailViewModel).GetMethod("SetDisplayValuesToModelValues", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(detail, null);
            // Saved with only its loaded values, the meter stays Estimated and its assigned
            // position stays null.
            await detail.Save();

            var stored = m_Repository.GetLostMeters().Single(m => m.EndpointId == 3100020);
            Assert.Equal((LostMeterState.Estimated, null, null), (stored.State, stored.AssignedLatitude, stored.AssignedLongitude));
        }

        /// <summary>
        /// Of the two lost meters, 3100010 is not heard and is gas, and 3100020 is heard or
        /// estimated; the search "20" matches only 3100020, and clearing always brings both back.
        /// </summary>
        [Theory]
        [InlineData(LostMeterStateFilter.All, MeterCategoryFilter.All, "", new uint[] { 3100010, 3100020 })]
        [InlineData(LostMeterStateFilter.NotHeard, MeterCategoryFilter.All, "", new uint[] { 3100010 })]
        [InlineData(LostMeterStateFilter.HeardEstimated, MeterCategoryFilter.All, "", new uint[] { 3100020 })]
        [InlineData(LostMeterStateFilter.Located, MeterCategoryFilter.All, "", new uint[0])]
        [InlineData(LostMeterStateFilter.All, MeterCategoryFilter.Gas, "", new uint[] { 3100010 })]
        [InlineData(LostMeterStateFilter.All, MeterCategoryFilter.All, "20", new uint[] { 3100020 })]
        public async Task TheFilterKeepsTheMatchingLostMeters(LostMeterStateFilter state, MeterCategoryFilter category, string endpointId, uint[] expected)
        {
            var tracking = Tracking();
            await tracking.RefreshAsync();
            // State, category and search text are all set first, then applied together by
            // ApplyFilterCommand.
            tracking.CurrentLostMeterStatusFilter = state;
            tracking.CurrentMeterCategoryFilter = category;
            tracking.EndpointIdSearchValue = endpointId;
            tracking.ApplyFilterCommand.Execute(null);
            Assert.Equal(expected, tracking.FilteredLostMeters.Select(m => m.EndpointId));
            tracking.ClearFilterCommand.Execute(null);
            Assert.Equal(2, tracking.FilteredLostMeters.Count);
        }

        // A located meter may go back only to the state its hears support (0: not heard, 1-3:
        // heard, 4 or more with an estimate: estimated).
        [Theory]
        [InlineData(0, "Not Heard")]
        [InlineData(2, "Heard")]
        [InlineData(4, "Estimated")]
        public void ALocatedMeterOffersTheStateItsHearsSupport(int hears, string offered)
        {
            // Estimated coordinates are set so that four or more hears can offer Estimated.
            var meter = new LostMeter { Id = "m", State = LostMeterState.Located, EstimatedLatitude = "37.1", EstimatedLongitude = "-122.1" };
            for (int i = 0; i < hears; i++)
            {
                // Each read added counts as one hear.
                meter.LostMeterReads.Add(new LostMeterRead { LostMeterId = "m" });
            }
            var detail = new EndpointTrackingDetailViewModel(m_Navigation, m_Repository, Telemetry, m_Dialogs, null, null, null) { Model = meter };
            // The offered list is the state the hears support, followed by Located, the meter's
            // current state.
            Assert.Equal(new[] { offered, "Located" }, detail.ValidDisplayStateList);
        }
    }
}
