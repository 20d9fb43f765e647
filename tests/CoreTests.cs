using Galrivan.Mobile.Field.Common.CoreApplication.AppControllers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.DataStructures;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Field.Common.Core.Logging;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.PerformanceTiming;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using SQLite;
using Xunit;
using IOFileAccess = Galrivan.Mobile.Common.Enumerations.FileAccess;
using IOFileMode = Galrivan.Mobile.Common.Enumerations.FileMode;
using IOFileShare = Galrivan.Mobile.Common.Enumerations.FileShare;
using ISystemIO = Galrivan.Mobile.Common.Interfaces.ISystemIO;

namespace Galrivan.Tests
{
    /// <summary>
    /// The data layer the field jobs rest on: SqliteDatabaseManager and the built DataRepository on a
    /// real SQLite file in a temporary folder.
    /// </summary>
    public class CoreTests : IDisposable
    {
        /// <summary>
        /// This is the per-test folder holding the template, the live database, the logs and any
        /// route or delta files; Dispose deletes it.
        /// </summary>
        private readonly string m_Dir;
        private readonly TestOSSettings m_OSSettings;
        private readonly SqliteDatabaseManager m_Database;
        private readonly DataRepository m_Repository;
        private readonly IAppSettings m_AppSettings;

        public CoreTests()
        {
            // A new Guid for each test instance keeps the tests' folders apart.
            m_Dir = Path.Combine(Path.GetTempPath(), "galrivan-core-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_Dir);
            m_OSSettings = new TestOSSettings(m_Dir);
            var systemIO = new TestSystemIO();
            // Every settings getter returns null, 0 or false, so the repository and logger run on
            // default settings.
            var appSettings = m_AppSettings = DispatchProxy.Create<IAppSettings, DefaultsProxy>();

            var logger = new FileLogger(new DefaultLogFormatter(), m_OSSettings, systemIO, appSettings);
            logger.Initialize();
            Logger.Initialize(logger);
            // The static logger and performance timing manager are set up before any database call
            // uses them.
            PerformanceTimingManager.Initialize(new GalrivanPerformanceTimingManager());
            Xamarin.Forms.Device.PlatformServices = DispatchProxy.Create<Xamarin.Forms.Internals.IPlatformServices, AndroidPlatformProxy>();

            // The server's schema template, empty.sqlite, holds every table; a new install starts
            // from a copy of it.
            File.WriteAllBytes(Path.Combine(m_Dir, "empty.sqlite"), new byte[0]);
            // This manager opens empty.sqlite instead of the live file. Initialize with
            // updateSchema creates the tables in the file written just above.
            var template = new SqliteDatabaseManager(systemIO, new TestOSSettings(m_Dir, "empty.sqlite"));
            // Result blocks until Initialize finishes, and the test fails here if it returns
            // false.
            Assert.True(template.Initialize(updateSchema: true).Result);
            // The template is closed before it is copied, so the copy comes from a file no
            // connection holds open.
            template.Close();
            // The copy becomes the live database at DatabasePath (field.sqlite), which the second
            // manager then opens.
            File.Copy(Path.Combine(m_Dir, "empty.sqlite"), m_OSSettings.DatabasePath);

            m_Database = new SqliteDatabaseManager(systemIO, m_OSSettings);
            Assert.True(m_Database.Initialize(updateSchema: true).Result);
            m_Repository = new DataRepository(m_Database, appSettings);
        }

        public void Dispose()
        {
            m_Database.Close();
            Logger.Default.CloseStream();
            // This runs after the database and log are closed, because the folder being deleted
            // holds both files.
            Directory.Delete(m_Dir, true);
        }

        // Job: a route's meter session is read, saved and read back, and the meter list shows it.
        [Fact]
        public void MeterSessionSavedAndReadBackThroughTheMeterList()
        {
            var route = AddRoute("R1");
            // The session starts as Missed and is then changed to a walk-by read before saving.
            var session = AddMeterSession(route, "Ada Lovelace", "1 Oak Street", "M-100", ReadCodeType.Missed, 1);

            session.ReadCode = ReadCodeType.WalkBy;
            session.MeterValue = "00123";
            session.ReadDateTime = new DateTimeOffset(2024, 3, 15, 14, 30, 0, TimeSpan.Zero);
            session.TroubleCode3 = "T9";
            // The assert below shows that the codes fill slots 1 and 2 and that the T9 already in
            // slot 3 stays.
            session.ApplyTroubleCodes(new List<string> { "T1", "T2" }, "gate locked");
            m_Repository.UpdateMeterSession(session);

            // A separate connection reads the file directly, so this checks what was written to
            // disk, not what the repository holds.
            var stored = new SQLiteConnection(m_OSSettings.DatabasePath).Table<MeterSession>().Single();
            Assert.Equal(ReadCodeType.WalkBy, stored.ReadCode);
            Assert.Equal("00123", stored.MeterValue);
            Assert.Equal(session.ReadDateTime, stored.ReadDateTime);
            Assert.Equal(new[] { "T1", "T2", "T9", null, null, null }, new[] { stored.TroubleCode1, stored.TroubleCode2, stored.TroubleCode3, stored.TroubleCode4, stored.TroubleCode5, stored.TroubleCode6 });
            Assert.Equal("gate locked", stored.TroubleMessage);

            // An empty search text with All fields lists every session on the route.
            var proxy = m_Repository.GetMeterSessionInfoProxies<MeterSessionInfoProxy>(StatusType.All, MeterSessionSearchFields.All, SortType.RouteSequence, "", new[] { route.Id }).Single();
            Assert.Equal(session.Id, proxy.MeterSessionId);
            Assert.Equal("R1", proxy.DisplayId);
            Assert.Equal("Ada Lovelace", proxy.FullName);
            Assert.Equal("M-100", proxy.MeterNumber);
            // A WalkBy read code counts as Read. Because of that, the one session is done and none
            // are left not done.
            Assert.Equal(MeterReadStatus.Read, proxy.MeterReadStatus);
            Assert.Equal(1, m_Repository.GetDoneCount());
            Assert.Equal(0, m_Repository.GetNotDoneCount());
        }

        // The list's status filter: Missed is unread, Skipped is skipped, Done is read or skipped.
        [Theory]
        [InlineData(StatusType.Missed, new[] { "M-1" })]
        [InlineData(StatusType.Skipped, new[] { "M-2" })]
        [InlineData(StatusType.Done, new[] { "M-2", "M-3" })]
        [InlineData(StatusType.No_Read, new[] { "M-1", "M-2" })]
        [InlineData(StatusType.All, new[] { "M-1", "M-2", "M-3" })]
        public void MeterListFiltersByReadStatus(StatusType filter, string[] expectedMeters)
        {
            var route = AddRoute("R1");
            AddMeterSession(route, "A", "1 Oak", "M-1", ReadCodeType.Missed, 1);
            AddMeterSession(route, "B", "2 Oak", "M-2", ReadCodeType.Skipped, 2);
            AddMeterSession(route, "C", "3 Oak", "M-3", ReadCodeType.Keyed, 3);

            // Missed gives only M-1. Skipped gives M-2. Done gives the skipped M-2 and the Keyed
            // read M-3. No_Read gives the unread and skipped sessions M-1 and M-2. A null search
            // text matches like an empty one.
            var list = m_Repository.GetMeterSessionInfoProxies<MeterSessionInfoProxy>(filter, MeterSessionSearchFields.All, SortType.RouteSequence, null, new[] { route.Id });

            Assert.Equal(expectedMeters, list.Select(p => p.MeterNumber).ToArray());
        }

        // Search matches only the chosen field, takes the text as a bound value, and stays inside the
        // routes given.
        [Theory]
        [InlineData(MeterSessionSearchFields.CustomerName, "smith", new[] { "M-1" })]
        [InlineData(MeterSessionSearchFields.CustomerAddress, "Elm", new[] { "M-2" })]
        [InlineData(MeterSessionSearchFields.MeterNumber, "M-2", new[] { "M-2" })]
        [InlineData(MeterSessionSearchFields.All, "Oak", new[] { "M-1" })]
        [InlineData(MeterSessionSearchFields.All, "O'Brien", new string[0])]
        public void MeterListSearchesTheChosenField(MeterSessionSearchFields field, string text, string[] expectedMeters)
        {
            var route = AddRoute("R1");
            var other = AddRoute("R2");
            AddMeterSession(route, "John Smith", "1 Oak Street", "M-1", ReadCodeType.Missed, 1);
            AddMeterSession(route, "Mary Jones", "2 Elm Street", "M-2", ReadCodeType.Missed, 2);
            AddMeterSession(other, "Paul Smith", "3 Elm Street", "M-3", ReadCodeType.Missed, 1);

            // "smith" leaves out M-3 because its route R2 is not in the list given. "O'Brien"
            // returns an empty list and no SQL error, which shows the text is bound and not
            // spliced into the query.
            var list = m_Repository.GetMeterSessionInfoProxies<MeterSessionInfoProxy>(StatusType.All, field, SortType.RouteSequence, text, new[] { route.Id });

            Assert.Equal(expectedMeters, list.Select(p => p.MeterNumber).ToArray());
        }

        // Route progress counts the route's own meters (a new-service meter added in the field is
        // left out) by read code; RF reads are walk-by and drive-by reads.
        [Fact]
        public void RouteProgressCountsTheRoutesOwnMeters()
        {
            var route = AddRoute("R1");
            AddMeterSession(route, "A", "1 Oak", "M-1", ReadCodeType.Missed, 1);
            AddMeterSession(route, "B", "2 Oak", "M-2", ReadCodeType.Skipped, 2);
            var walkBy = AddMeterSession(route, "C", "3 Oak", "M-3", ReadCodeType.WalkBy, 3);
            // M-4 is a Keyed read that is then marked as new service, so the progress counts leave
            // it out.
            var newService = AddMeterSession(route, "D", "4 Oak", "M-4", ReadCodeType.Keyed, 4);
            var newMeter = m_Repository.GetMeter(newService.MeterId);
            newMeter.NewServiceFlag = true;
            m_Repository.UpdateMeter(newMeter);
            // A WalkBy read code alone is not an RF read; HasRFReads turns true only after
            // ReadMethod is set below.
            Assert.False(m_Repository.HasRFReads(route.Id));

            walkBy.ReadMethod = ReadMethod.WalkBy;
            m_Repository.UpdateMeterSession(walkBy);

            // Four sessions minus the new-service one gives a total of 3. Missed is M-1 and
            // skipped is M-2. Processed is 2, the skipped M-2 plus the walk-by M-3.
            Assert.Equal(3, m_Repository.GetTotalRouteMeterSessionCount(route.Id));
            Assert.Equal(1, m_Repository.GetMissedMeterSessionCount(route.Id));
            Assert.Equal(1, m_Repository.GetSkippedMeterSessionCount(route.Id));
            Assert.Equal(2, m_Repository.GetProcessedMeterSessionCount(route.Id));
            Assert.True(m_Repository.HasRFReads(route.Id));
        }

        [Fact]
        public void MeterListRejectsAStatusItCannotFilterOn()
        {
            var route = AddRoute("R1");

            // The Alert status has no list filter, so the call throws instead of returning a list.
            Assert.Throws<InvalidOperationException>(() => m_Repository.GetMeterSessionInfoProxies<MeterSessionInfoProxy>(StatusType.Alert, MeterSessionSearchFields.All, SortType.RouteSequence, "", new[] { route.Id }));
        }

        // Log-on finds the user by name (offline) or by the sign-in service's id in either GUID form
        // (online).
        [Theory]
        [InlineData("reader1", null)]
        [InlineData("READER1", null)]
        [InlineData(null, "D")]
        [InlineData(null, "N")]
        public void LogOnFindsTheUserByNameOrCloudId(string userName, string idFormat)
        {
            var cloudId = Guid.NewGuid();
            // The id is stored in "N" form (no dashes). The second user is a non-matching row with
            // a dashed id.
            m_Repository.Insert(new User { UserName = "reader1", CloudUserID = cloudId.ToString("N"), RoleName = "Reader", ProfileName = "Default" });
            m_Repository.Insert(new User { UserName = "reader2", CloudUserID = Guid.NewGuid().ToString("D") });

            // The "READER1" row shows name look-up ignores case. The "D" row shows that a dashed
            // id still finds the user stored without dashes.
            var user = userName != null ? m_Repository.GetUser(userName) : m_Repository.GetUserById(cloudId.ToString(idFormat));

            Assert.Equal("reader1", user.UserName);
            Assert.Equal("Reader", user.RoleName);
        }

        // The user list comes with the server's template: updating from it replaces the users the
        // log-on looks up.
        [Fact]
        public void UsersAreReplacedFromTheTemplate()
        {
            m_Repository.Insert(new User { UserName = "former", CloudUserID = Guid.NewGuid().ToString("N") });
            // The using block closes the template connection before the update reads that file.
            using (var template = new SQLiteConnection(Path.Combine(m_Dir, "empty.sqlite")))
            {
                template.Insert(new User { UserName = "reader1", CloudUserID = Guid.NewGuid().ToString("N") });
            }

            // The update swaps the live User table for the template's, so the user that exists
            // only in the live file is removed.
            m_Database.UpdateTablesFromEmptyDatabase().Wait();

            Assert.Equal("reader1", m_Repository.GetUser("reader1").UserName);
            Assert.Null(m_Repository.GetUser("former"));
        }

        [Fact]
        public void AnUnknownUserIsNotFound()
        {
            m_Repository.Insert(new User { UserName = "reader1", CloudUserID = Guid.NewGuid().ToString("N") });

            Assert.Null(m_Repository.GetUser("nobody"));
            // Both look-ups return null for no match; neither throws.
            Assert.Null(m_Repository.GetUserById(Guid.NewGuid().ToString()));
        }

        // Upload: the delta file holds the unloaded route's rows, not the other route's, and says
        // which kind of session made it.
        [Fact]
        public void DeltaFileHoldsTheUnloadedRouteOnly()
        {
            var route = AddRoute("R1");
            var other = AddRoute("R2");
            var session = AddMeterSession(route, "A", "1 Oak", "M-1", ReadCodeType.Keyed, 1);
            AddMeterSession(other, "B", "2 Oak", "M-2", ReadCodeType.Missed, 1);
            // This statistic belongs to R1, so the delta carries exactly one statistic row.
            m_Repository.InsertUserStatistic(new UserStatistics { EventType = UserStatisticsType.StartOfRoute, RouteId = route.Id, EventDateTime = DateTime.Now });
            m_Repository.Insert(new DataCollector { AddBufferedReadsUnattended = false });
            // Code that resolves these services through SimpleIoc during export gets this test's
            // repository and settings.
            Register<IRepository>(m_Repository);
            Register<IAppSettings>(m_AppSettings);
            // A fresh controller, on this test's repository (an earlier test's may be cached).
            typeof(AppDataController).GetField("m_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

            // The export returns the path of a new SQLite file holding only the listed routes.
            string deltaFile = m_Database.GenerateDeltaDatabase(new[] { new RouteBaseInfo { Id = route.Id, DisplayId = "R1", FileId = "F1" } }, CommunicationSessionTypes.ManualUnload);

            using (var delta = new SQLiteConnection(deltaFile))
            {
                Assert.Equal(new[] { route.Id }, delta.Table<Route>().Select(r => r.Id).ToArray());
                Assert.Equal(new[] { session.Id }, delta.Table<MeterSession>().Select(s => s.Id).ToArray());
                Assert.Single(delta.Table<UserStatistics>());
                // The delta records which kind of session produced it as an int in
                // CommunicationSessionInfo.
                Assert.Equal((int)CommunicationSessionTypes.ManualUnload, delta.ExecuteScalar<int>("SELECT CommSessionType FROM CommunicationSessionInfo"));
            }
        }

        [Fact]
        public void NoDeltaFileWhenNoRouteIsUnloaded()
        {
            AddRoute("R1");

            // With no route given, no file is made and the result is null.
            Assert.Null(m_Database.GenerateDeltaDatabase(new RouteBaseInfo[0], CommunicationSessionTypes.SyncAndAdd));
        }

        // Download: a route file from the server is merged into the live database over the columns
        // both have.
        [Fact]
        public void MergedRouteFileAddsItsRows()
        {
            string routeFile = Path.Combine(m_Dir, "route.sqlite");
            string routeId;
            using (var server = new SQLiteConnection(routeFile))
            {
                // The route file has only these two tables, so the merge must cope with tables
                // that only the live database has.
                server.CreateTable<Route>();
                server.CreateTable<MeterSession>();
                var route = new Route { DisplayId = "R9", FileId = "F9" };
                routeId = route.Id;
                server.Insert(route);
                // The session points at a meter id with no meter row and has no read, so after the
                // merge it counts as not done.
                server.Insert(new MeterSession { RouteId = route.Id, MeterId = "m1", ReadOrder = 0 });
            }

            m_Database.MergeSqliteDBIntoCurrentDatabase(routeFile, false);

            // The merged route can be found by its id in the live repository.
            Assert.Equal("R9", m_Repository.GetRouteByRouteId(routeId).DisplayId);
            Assert.Single(m_Repository.GetMeterSessionsByRouteId(routeId));
            Assert.Equal(1, m_Repository.GetNotDoneCount());
        }

        /// <summary>
        /// What the composition root does for the services the app's singletons look up.
        /// </summary>
        // The meter list's route check list: the unchecked route's meters leave the list when the
        // filter is applied, and clearing the filter brings them back.
        [Fact]
        public async Task RouteCheckListLimitsTheMeterListToTheCheckedRoutes()
        {
            var first = AddRoute("R1");
            AddMeterSession(first, "Ann", "1 Oak Street", "M-1", ReadCodeType.Missed, 1);
            var second = AddRoute("R2");
            AddMeterSession(second, "Bob", "2 Elm Street", "M-2", ReadCodeType.Keyed, 1);
            var manager = new CurrentModelManager(m_Repository, m_AppSettings);
            // The routes are ordered by DisplayId, so R1 comes before R2 in the manager's active
            // routes.
            manager.ActiveRoutes.AddRange(m_Repository.GetRoutes().OrderBy(r => r.DisplayId));
            // The manager's lists are loaded before the meter list is built on top of it.
            await manager.LoadAllItems();
            var meterList = new MeterList(m_Repository, manager, m_AppSettings);

            // Unchecking R2 takes effect only when Apply runs; until then the filtered list is
            // unchanged.
            meterList.ActiveRouteList.Single(item => item.Item == second.Id).Checked = false;
            await meterList.Apply();
            Assert.Equal(new[] { "M-1" }, manager.FilteredMeterSessionInfoProxyList.Select(p => p.MeterNumber).ToArray());

            await meterList.Clear();
            // The names are sorted before comparing because this test does not check the order
            // after Clear.
            Assert.Equal(new[] { "M-1", "M-2" }, manager.FilteredMeterSessionInfoProxyList.Select(p => p.MeterNumber).OrderBy(n => n).ToArray());
            // Clear also ticks every route again in the check list.
            Assert.True(meterList.ActiveRouteList.All(item => item.Checked));
        }

        /// <summary>
        /// A meter list on the route detail base, with only the services its filter uses.
        /// </summary>
        private class MeterList : RouteDetailViewModelBase
        {
            public MeterList(IRepository repository, ICurrentModelManager manager, IAppSettings appSettings)
                : base(null, repository, manager, appSettings, null, null, null, null, null, null, null, null, null, null, null)
            {
                // This sets up the route check list, ActiveRouteList, which the test then unticks
                // and reads back.
                SetRouteFilterList("meters");
            }

            /// <summary>
            /// Apply and Clear expose the base class's protected filter methods to the test.
            /// </summary>
            public Task Apply() => ApplyFilter();

            public Task Clear() => ClearFilter();
        }

        private static void Register<T>(T instance) where T : class
        {
            // An existing registration, possibly left by an earlier test, is removed before this
            // instance is registered.
            if (SimpleIoc.Default.IsRegistered<T>())
            {
                SimpleIoc.Default.Unregister<T>();
            }
            SimpleIoc.Default.Register<T>(() => instance);
        }

        private Route AddRoute(string displayId)
        {
            // As in the server's route files, a route row carries its own id as RouteId too.
            var route = new Route { DisplayId = displayId, FileId = "F" + displayId };
            route.RouteId = route.Id;
            m_Repository.Insert(route);
            return route;
        }

        /// <summary>
        /// Ids are used as links before the rows are inserted, which shows each object has its Id
        /// before it is stored.
        /// </summary>
        private MeterSession AddMeterSession(Route route, string name, string address, string meterNumber, ReadCodeType readCode, int sequence)
        {
            var customer = new Customer { RouteId = route.Id, FullName = name, FullAddress = address, SequenceNumber = sequence };
            var meter = new Meter { RouteId = route.Id, CustomerId = customer.Id, MeterNumber = meterNumber, GalrivanSequenceNumber = sequence };
            var session = new MeterSession { RouteId = route.Id, MeterId = meter.Id, ReadCode = readCode, SequenceNumber = sequence };
            // Rows are inserted parent first: customer, then meter, then session.
            m_Repository.Insert(customer);
            m_Repository.InsertMeter(meter);
            m_Repository.InsertMeterSession(session);
            // The session is returned as read back from the database, so tests change and save the
            // stored version.
            return m_Repository.GetMeterSession(session.Id);
        }

        /// <summary>
        /// App settings with every value at its default.
        /// </summary>
        public class DefaultsProxy : DispatchProxy
        {
            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                var type = targetMethod.ReturnType;
                // Value types get their default (0, false, the first enum value), while void and
                // reference types such as strings get null.
                return type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
            }
        }

        /// <summary>
        /// The Xamarin.Forms platform as far as the data layer asks for it (the runtime platform).
        /// </summary>
        public class AndroidPlatformProxy : DefaultsProxy
        {
            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                // Only the RuntimePlatform getter is answered, as Android; every other member
                // falls back to a default value.
                return targetMethod.Name == "get_RuntimePlatform" ? Xamarin.Forms.Device.Android : base.Invoke(targetMethod, args);
            }
        }

        private class TestOSSettings : IOSSettings
        {
            private readonly string m_FileName;
            /// <summary>
            /// The live database defaults to field.sqlite; the template's manager passes
            /// empty.sqlite instead.
            /// </summary>
            public TestOSSettings(string dir, string fileName = "field.sqlite") { DataPath = dir; m_FileName = fileName; }
            public string DataPath { get; }
            public string DatabasePath => Path.Combine(DataPath, m_FileName);
            /// <summary>
            /// The SD card path points at the same folder, so log files are written inside the test
            /// folder too.
            /// </summary>
            public string SDCardPath => DataPath;
            public string BackupPath => Path.Combine(DataPath, "Backups");
            public int MaximumBackups => 3;
        }

        private class TestSystemIO : ISystemIO
        {
            /// <summary>
            /// Each value is mapped to the System.IO enum member with the same name. A name that
            /// System.IO lacks makes Enum.Parse throw.
            /// </summary>
            public Stream CreateStream(string path, IOFileMode fileMode, IOFileAccess fileAccess, IOFileShare fileShare) =>
                new FileStream(path, (System.IO.FileMode)Enum.Parse(typeof(System.IO.FileMode), fileMode.ToString()), (System.IO.FileAccess)Enum.Parse(typeof(System.IO.FileAccess), fileAccess.ToString()), (System.IO.FileShare)Enum.Parse(typeof(System.IO.FileShare), fileShare.ToString()));
            public Stream GetReadStream(string filename) => File.OpenRead(filename);
            /// <summary>
            /// The file is appended to when append is true and otherwise created fresh or
            /// overwritten.
            /// </summary>
            public Stream GetWriteStream(string filename, bool append = false) => new FileStream(filename, append ? System.IO.FileMode.Append : System.IO.FileMode.Create);
            public bool DirectoryExists(string path) => Directory.Exists(path);
            public string DirectoryCreate(string path) => Directory.CreateDirectory(path).FullName;
            public bool FileExists(string path) => File.Exists(path);
            public void FileCopy(string source, string dest) => File.Copy(source, dest);
            public void FileCopy(string source, string dest, bool overwrite) => File.Copy(source, dest, overwrite);
            public string[] DirectoryGetFiles(string path) => Directory.GetFiles(path);
            public string[] DirectoryGetFiles(string path, string searchPattern) => Directory.GetFiles(path, searchPattern);
            public string[] DirectoryGetFiles(string path, string searchPattern, bool allDirectories) => Directory.GetFiles(path, searchPattern, allDirectories ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
            /// <summary>
            /// Console output is dropped.
            /// </summary>
            public void ConsoleWriteLine(string message) { }
            public byte[] FileReadAllBytes(string fileName) => File.ReadAllBytes(fileName);
            public void FileDelete(string fileName) => File.Delete(fileName);
            public void FileMove(string source, string dest) => File.Move(source, dest);
            public DateTime GetFileCreationDateTime(string fileName) => File.GetCreationTime(fileName);
        }
    }
}
