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
using Galrivan.Mobile.Field.Common.CoreApplication.PerformanceTiming;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Galrivan.Mobile.Field.Droid;
using Xamarin.Forms;
using Xunit;

namespace Galrivan.Tests
{
    /// <summary>
    /// The meter list (RouteDetailListViewModel) of the active routes on the app's repository and a
    /// SQLite database: its search, filters and sort order. The services the list does not use are
    /// left out; the navigation service is a recorder.
    /// </summary>
    [Collection("PhoneDataFolder")]
    public class RouteDetailListTests : IDisposable
    {
        private readonly SqliteDatabaseManager m_Database;
        private readonly DataRepository m_Repository;
        private readonly AppSettings m_AppSettings;
        private readonly CurrentModelManager m_Manager;
        private readonly List<string> m_Navigation = new List<string>();
        private readonly RouteDetailListViewModel m_MeterList;

        public RouteDetailListTests()
        {
            Environment.SetEnvironmentVariable("ANDROID_DATA_ROOT", Path.Combine(Path.GetTempPath(), "meterlist-tests-" + Guid.NewGuid().ToString("N")));
            AndroidStandIn.Phone.Install(typeof(AndroidSecureSettings).Assembly);
            var osSettings = new AndroidSettings();
            var systemIO = new AndroidSystemIO();
            m_AppSettings = new AppSettings(new AndroidSecureSettings());
            var logger = new FileLogger(new DefaultLogFormatter(), osSettings, systemIO, m_AppSettings);
            logger.Initialize();
            Logger.Initialize(logger);
            PerformanceTimingManager.Initialize(new GalrivanPerformanceTimingManager());
            // The test thread is the app's main thread: the list is filled on it.
            ThreadHelper.Initialize();
            Xamarin.Forms.Device.PlatformServices = DispatchProxy.Create<Xamarin.Forms.Internals.IPlatformServices, CoreTests.AndroidPlatformProxy>();

            m_Database = EmptyDatabase.Open(osSettings, systemIO);
            m_Repository = new DataRepository(m_Database, m_AppSettings);

            var navigation = DispatchProxy.Create<IMobileNavigationService, MenuAndRoutesTests.NavigationRecorder>();
            ((MenuAndRoutesTests.NavigationRecorder)(object)navigation).Calls = m_Navigation;
            var dialogs = DispatchProxy.Create<IDialogs, CoreTests.DefaultsProxy>();
            SimpleIoc.Default.Reset();
            // What a meter's survey model looks up.
            SimpleIoc.Default.Register(() => dialogs);
            SimpleIoc.Default.Register<IRepository>(() => m_Repository);
            SimpleIoc.Default.Register(() => DispatchProxy.Create<ISurveyHelper, CoreTests.DefaultsProxy>());

            m_Manager = new CurrentModelManager(m_Repository, m_AppSettings);
            m_MeterList = new RouteDetailListViewModel(navigation, m_Repository, m_Manager, m_AppSettings,
                DispatchProxy.Create<ITelemetryManager, CoreTests.DefaultsProxy>(), DispatchProxy.Create<IDriveByState, CoreTests.DefaultsProxy>(),
                null, dialogs, null, null, null, null, null, null, null);
        }

        public void Dispose()
        {
            m_Database.Close();
            Logger.Default.CloseStream();
        }

        // Job: a route is chosen and the meter list shows its meters, in route order; choosing a
        // meter makes it the current one and opens the reading screen.
        [Fact]
        public async Task MeterListShowsTheMetersOfTheActiveRoute()
        {
            var route = AddRoute();
            m_Manager.ActiveRoutes.Add(route);

            await m_MeterList.OnAppearing();

            Assert.Equal("R1F", m_MeterList.Title);
            Assert.Equal(new[] { "M-1", "M-2", "M-3" }, Shown());
            Assert.Equal(new[] { route.Id }, m_MeterList.ActiveRouteList.Select(item => item.Item).ToArray());

            var chosen = m_MeterList.MetersToDisplay.MainMeterList[1];
            m_MeterList.OnRowSelected(chosen);
            Assert.Same(chosen, m_Manager.CurrentMeterSessionInfo);
            Assert.Equal(new[] { "UpdateDetail RouteDetailView" }, m_Navigation);
        }

        // Rule: the search keeps the meters whose chosen field contains the text (any case); a
        // search that finds nothing says so; clearing it shows every meter again.
        [Theory]
        [InlineData(MeterSessionSearchFields.CustomerName, "ANN", new[] { "M-1" }, false)]
        [InlineData(MeterSessionSearchFields.CustomerAddress, "elm", new[] { "M-2", "M-3" }, false)]
        [InlineData(MeterSessionSearchFields.All, "m-3", new[] { "M-3" }, false)]
        [InlineData(MeterSessionSearchFields.MeterNumber, "zz", new string[0], true)]
        public async Task SearchNarrowsTheList(MeterSessionSearchFields field, string text, string[] expected, bool failed)
        {
            m_Manager.ActiveRoutes.Add(AddRoute());
            await m_MeterList.OnAppearing();

            m_MeterList.SearchByField = field;
            m_MeterList.SearchByFieldValue = text;
            m_MeterList.ApplySearchCommand.Execute(null);

            Assert.Equal(expected, Shown());
            Assert.Equal(failed, m_MeterList.DisplaySearchFailedMessage);

            m_MeterList.ClearSearchCommand.Execute(null);
            Assert.Equal(new[] { "M-1", "M-2", "M-3" }, Shown());
        }

        // Rule: before any field is chosen the search looks in every field; a text found nowhere
        // empties the list and says so, and the filter header counts what is shown.
        [Fact]
        public async Task SearchLooksInEveryFieldUntilOneIsChosen()
        {
            m_Manager.ActiveRoutes.Add(AddRoute());
            await m_MeterList.OnAppearing();
            Assert.Equal("Show All: (3 of 3)", m_MeterList.FilterText);

            m_MeterList.SearchByFieldValue = "elm";
            m_MeterList.ApplySearchCommand.Execute(null);
            Assert.Equal(new[] { "M-2", "M-3" }, Shown());
            Assert.False(m_MeterList.DisplaySearchFailedMessage);

            m_MeterList.SearchByFieldValue = "zz";
            m_MeterList.ApplySearchCommand.Execute(null);
            Assert.Empty(Shown());
            Assert.True(m_MeterList.DisplaySearchFailedMessage);
            Assert.Equal("Show All: (0 of 3)", m_MeterList.FilterText);
            Assert.False(m_MeterList.IsSearching);
        }

        // Rule: the status and category pickers of the filter keep the matching meters, which the
        // header names and counts (nothing kept says so); the sort shows the newest read first and
        // toggles back to route order.
        [Theory]
        [InlineData(StatusType.Done, MeterCategoryFilter.All, new[] { "M-1", "M-2" }, "Filter: Done (2 of 3)")]
        [InlineData(StatusType.Missed, MeterCategoryFilter.All, new[] { "M-3" }, "Filter: Missed (1 of 3)")]
        [InlineData(StatusType.Skipped, MeterCategoryFilter.All, new[] { "M-2" }, "Filter: Skipped (1 of 3)")]
        [InlineData(StatusType.All, MeterCategoryFilter.Gas, new[] { "M-2" }, "Filter: Gas (1 of 3)")]
        [InlineData(StatusType.Alert, MeterCategoryFilter.Gas, new string[0], "Filter: Multiple (0 of 3)")]
        public async Task FilterKeepsTheMatchingMeters(StatusType status, MeterCategoryFilter category, string[] expected, string header)
        {
            m_Manager.ActiveRoutes.Add(AddRoute());
            await m_MeterList.OnAppearing();

            m_MeterList.CurrentMeterSessionFilter = status;
            m_MeterList.CurrentMeterCategoryFilter = category;
            m_MeterList.CurrentReadMethodFilter = ReadMethodFilter.AllFilters;
            m_MeterList.ApplyFilterCommand.Execute(null);

            Assert.Equal(expected, Shown());
            Assert.Equal(header, m_MeterList.FilterText);
            Assert.Equal(expected.Length > 0, m_MeterList.HasItems);

            m_MeterList.ClearFilterCommand.Execute(null);
            Assert.Equal(new[] { "M-1", "M-2", "M-3" }, Shown());
        }

        [Fact]
        public async Task SortByReadTimePutsTheNewestReadFirst()
        {
            m_Manager.ActiveRoutes.Add(AddRoute());
            await m_MeterList.OnAppearing();

            m_MeterList.CurrentSortByType = SortType.ReadTime;
            m_MeterList.ApplyFilterCommand.Execute(null);
            Assert.Equal(new[] { "M-2", "M-1", "M-3" }, Shown());

            m_MeterList.CurrentSortByType = SortType.RouteSequence;
            m_MeterList.ApplyFilterCommand.Execute(null);
            Assert.Equal(new[] { "M-1", "M-2", "M-3" }, Shown());
        }

        // Rule: a row's image tells the meter's state (read, read with an alarm, skipped, unread at
        // normal or high priority); the current meter's row is marked, and the mark follows the
        // meter chosen.
        [Fact]
        public async Task RowsShowTheirStateAndMarkTheCurrentMeter()
        {
            var route = AddRoute();
            AddMeter(route, 4, "Di", "4 Elm Street", MeterCategoryType.Water, ReadCodeType.Missed, 0, ReadPriorityType.Must);
            AddMeter(route, 5, "Ed", "5 Elm Street", MeterCategoryType.Water, ReadCodeType.Keyed, 300, tamper: true);
            m_Manager.ActiveRoutes.Add(route);
            await m_MeterList.OnAppearing();

            var rows = m_MeterList.MetersToDisplay.MainMeterList.ToList();
            Assert.Equal(new[] { MeterSessionState.Read, MeterSessionState.Skipped, MeterSessionState.Unread, MeterSessionState.UnreadPriority, MeterSessionState.ReadAlarm },
                rows.Select(row => row.ImageState));
            Assert.Equal(new[] { Color.LightBlue, Color.Default, Color.Default, Color.Default, Color.Default }, rows.Select(row => row.BackgroundColor));

            m_MeterList.OnRowSelected(rows[2]);
            Assert.Equal(new[] { Color.Default, Color.Default, Color.LightBlue, Color.Default, Color.Default }, rows.Select(row => row.BackgroundColor));
        }

        private string[] Shown()
        {
            return m_MeterList.MetersToDisplay.MainMeterList.Select(item => item.MeterNumber).ToArray();
        }

        /// <summary>
        /// Route R1: Ann's water meter read first, Bob's gas meter skipped later, Cy's water meter missed.
        /// </summary>
        private Route AddRoute()
        {
            var route = new Route { DisplayId = "R1", FileId = "F" };
            route.RouteId = route.Id;
            m_Repository.Insert(route);
            AddMeter(route, 1, "Ann", "1 Oak Street", MeterCategoryType.Water, ReadCodeType.Keyed, 100);
            AddMeter(route, 2, "Bob", "2 Elm Street", MeterCategoryType.Gas, ReadCodeType.Skipped, 200);
            AddMeter(route, 3, "Cy", "3 Elm Street", MeterCategoryType.Water, ReadCodeType.Missed, 0);
            // As the routes page has it: read back from the repository.
            return m_Repository.GetRoutes().Single(r => r.Id == route.Id);
        }

        private void AddMeter(Route route, int sequence, string name, string address, MeterCategoryType category, ReadCodeType read, long readTicks,
            ReadPriorityType priority = ReadPriorityType.Normal, bool tamper = false)
        {
            var customer = new Customer { RouteId = route.Id, FullName = name, FullAddress = address, SequenceNumber = sequence };
            m_Repository.Insert(customer);
            var meter = new Meter { RouteId = route.Id, CustomerId = customer.Id, MeterNumber = "M-" + sequence, GalrivanSequenceNumber = sequence, MeterCategory = category };
            m_Repository.InsertMeter(meter);
            m_Repository.InsertMeterSession(new MeterSession { RouteId = route.Id, MeterId = meter.Id, ReadCode = read, SequenceNumber = sequence, ReadDateTimeTicks = readTicks,
                ReadPriority = priority, HasTamper = tamper });
        }
    }
}
