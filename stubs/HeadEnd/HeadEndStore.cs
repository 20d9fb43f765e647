// Stand-in for the head-end data server's store (not part of the project): a SQLite file holding the
// users, code tables and routes, built at the server's start from a plain data file. Its tables are
// made by sqlite-net CreateTable over the project's own entity classes, so every file the server
// cuts from it has the app's schema.
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Newtonsoft.Json.Linq;
using SQLite;

namespace Galrivan.HeadEnd
{
    public class HeadEndStore : IDisposable
    {
        /// <summary>Tables of a route, each keyed to it by RouteId (the Route row's own RouteId is its Id).</summary>
        public static readonly string[] RouteTables = { "Route", "Customer", "Meter", "MeterSession", "MeterSessionAdvancedAMR", "OpticalRead", "MeterSessionTOU", "MeterSurveyInfo" };

        /// <summary>
        /// Every table of the app's database (the entity classes its database manager creates): a new
        /// install's empty.sqlite holds them all, since the app cuts its upload files from it.
        /// </summary>
        public static readonly string[] AppTables =
        {
            "AdvancedAMRRead", "AutoCommSessionParameters", "BadAuthResponse", "Customer", "DataCollector", "DataCollectorProfile", "DataCollectorRole",
            "DemandResult", "EndpointEventLog", "EndpointRead", "EndpointTranslation", "FeatureFlag", "HandheldParameters", "InstructionLocationCode",
            "LeakSensorOutput", "LeakSensorOutputReading", "Metadata", "Meter", "MeterSession", "MeterSessionAdvancedAMR", "MeterSurveyInfo", "Photo",
            "RegisterRead", "Route", "SecureReadingKey", "SkipCode", "SurveyCode", "SurveyResponseCode", "SystemMessage", "TOUDemandResult", "TOUEnergyRead",
            "TotalDemandResult", "TotalEnergyRead", "TroubleCode", "User", "UserPreference", "Filter", "GGRDValveStatusOutput", "UserStatistics",
            "DisplayConfigurationItem", "ReadTypeCode", "WandTranslation", "MeterTypeCode", "ReadItem", "ReadItemList", "DCDataRevInfo", "OpticalRead",
            "MeterSessionTOU", "LostMeter", "LostMeterRead", "SecureSessionKey", "CommunicationSessionInfo", "GenXIntervalData", "GenXIntervalConfig",
            "GenXRegisterRead", "GenXScalarConfig"
        };

        /// <summary>
        /// The lost meters for endpoint tracking: the app clears them before it merges any file, so
        /// they go with the routes, the session's last file.
        /// </summary>
        public static readonly string[] TrackingTables = { "LostMeter", "LostMeterRead" };

        /// <summary>The tables a new install's empty.sqlite carries rows of.</summary>
        public static readonly string[] InstallTables = { "User", "FeatureFlag" };

        /// <summary>The roles, profile and settings file's tables.</summary>
        public static readonly string[] UserDataTables = { "DataCollector", "DataCollectorRole", "DataCollectorProfile", "HandheldParameters", "AutoCommSessionParameters" };

        private readonly object m_Lock = new object();
        private readonly SQLiteConnection m_Db;
        private readonly List<string> m_CodeTables = new List<string>();

        public string StorePath { get; }
        public string WorkingDirectory { get; }
        public string MinimumAppVersion { get; }

        /// <summary>
        /// Builds the store afresh in <paramref name="workingDirectory"/> from the data file.
        /// </summary>
        public HeadEndStore(string dataFile, string workingDirectory)
        {
            WorkingDirectory = workingDirectory;
            Directory.CreateDirectory(workingDirectory);
            StorePath = Path.Combine(workingDirectory, "headend.sqlite");
            File.Delete(StorePath);
            m_Db = new SQLiteConnection(StorePath, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex, true);
            m_Db.Execute("CREATE TABLE Credential (UserName TEXT PRIMARY KEY COLLATE NOCASE, Password TEXT)");
            m_Db.Execute("CREATE TABLE Heartbeat (DeviceId TEXT, UserId TEXT, ReceivedUtcTicks INTEGER, DoneCount INTEGER, NotDoneCount INTEGER)");
            m_Db.Execute("CREATE TABLE LogFile (DeviceId TEXT, FileName TEXT, Data BLOB, ReceivedUtcTicks INTEGER)");

            var data = JObject.Parse(File.ReadAllText(dataFile));
            MinimumAppVersion = (string)data["MinimumAppVersion"] ?? "0.0";
            foreach (var name in RouteTables.Concat(InstallTables).Concat(UserDataTables).Concat(TrackingTables).Append("DCDataRevInfo"))
            {
                CreateTable(m_Db, name);
            }
            m_Db.RunInTransaction(() =>
            {
                foreach (var table in ((JObject)data["Tables"]).Properties())
                {
                    if (!RouteTables.Concat(InstallTables).Concat(UserDataTables).Concat(TrackingTables).Contains(table.Name) && table.Name != "DCDataRevInfo")
                    {
                        CreateTable(m_Db, table.Name);
                        m_CodeTables.Add(table.Name);
                    }
                    foreach (JObject row in table.Value)
                    {
                        InsertRow(table.Name, row);
                    }
                }
            });
        }

        /// <summary>Creates a table from the project's entity class of that name.</summary>
        public static void CreateTable(SQLiteConnection db, string name)
        {
            var type = typeof(User).Assembly.GetType(typeof(User).Namespace + "." + name)
                ?? throw new InvalidDataException("No entity class for table " + name);
            db.CreateTable(type, CreateFlags.None);
        }

        private void InsertRow(string table, JObject row)
        {
            var columns = m_Db.GetTableInfo(table).Select(c => c.Name).ToList();
            var values = row.Properties().Where(p => columns.Contains(p.Name)).ToList();
            var unknown = row.Properties().Select(p => p.Name).Except(columns).ToList();
            if (table == "User" && unknown.Remove("Password"))
            {
                m_Db.Execute("INSERT INTO Credential (UserName, Password) VALUES (?, ?)", (string)row["UserName"], (string)row["Password"]);
            }
            if (unknown.Count > 0)
            {
                throw new InvalidDataException("Table " + table + " has no column " + string.Join(", ", unknown));
            }
            m_Db.Execute("INSERT INTO \"" + table + "\" (" + string.Join(", ", values.Select(v => "\"" + v.Name + "\"")) + ") VALUES (" + string.Join(", ", values.Select(v => "?")) + ")",
                values.Select(v => ((JValue)v.Value).Value).ToArray());
        }

        public bool IsUser(string userName)
        {
            lock (m_Lock)
            {
                return m_Db.ExecuteScalar<int>("SELECT COUNT(*) FROM User WHERE UserName = ? COLLATE NOCASE", userName ?? "") > 0;
            }
        }

        public UserRow GetUser(string userName)
        {
            lock (m_Lock)
            {
                return m_Db.Query<UserRow>("SELECT UserName, RoleName, ProfileName FROM User WHERE UserName = ? COLLATE NOCASE", userName ?? "").FirstOrDefault();
            }
        }

        /// <summary>The schema template for a new install, holding the users and feature flags.</summary>
        public string WriteInstallFile()
        {
            return WriteFile(AppTables, InstallTables.ToDictionary(t => t, t => All));
        }

        /// <summary>
        /// The code tables and their revisions with the roles, profiles and settings, when the
        /// device's revisions differ from the store's.
        /// </summary>
        public string WriteCodeTablesFile(IEnumerable<DCDataRevInfo> mobileRevisions)
        {
            lock (m_Lock)
            {
                var store = m_Db.Query<RevisionRow>("SELECT Id, DateTimeLastUpdated FROM DCDataRevInfo").ToDictionary(r => r.Id, r => r.DateTimeLastUpdated);
                var mobile = (mobileRevisions ?? Enumerable.Empty<DCDataRevInfo>()).GroupBy(r => r.Id).ToDictionary(g => g.Key, g => g.First().DateTimeLastUpdated);
                if (store.Count == mobile.Count && store.All(r => mobile.TryGetValue(r.Key, out var updated) && updated == r.Value))
                {
                    return null;
                }
            }
            var fill = UserDataFill();
            foreach (var table in m_CodeTables.Append("DCDataRevInfo"))
            {
                fill[table] = All;
            }
            return WriteFile(fill.Keys, fill);
        }

        /// <summary>The roles, profiles and settings.</summary>
        public string WriteUserDataFile()
        {
            return WriteFile(UserDataTables, UserDataFill());
        }

        private static readonly (string, object[]) All = (null, new object[0]);

        /// <summary>Every role and profile goes, since users share a device; the data collector is the device's.</summary>
        private static Dictionary<string, (string where, object[] args)> UserDataFill()
        {
            return UserDataTables.ToDictionary(t => t, t => All);
        }

        /// <summary>
        /// Routes a device may take: the given display ids or ids, or, when none is given, every route
        /// not on another device, not retired and not already on the device.
        /// </summary>
        public List<RouteRow> FindRoutes(string deviceId, IEnumerable<string> requested, IEnumerable<string> onDevice)
        {
            lock (m_Lock)
            {
                var routes = m_Db.Query<RouteRow>("SELECT Id, DisplayId, FileId, DeviceId FROM Route WHERE IsRouteDeleted = ?", (int)RouteDeleteType.NotDeleted)
                    .Where(r => !onDevice.Contains(r.Id))
                    .ToList();
                if (requested != null)
                {
                    return routes.Where(r => requested.Contains(r.DisplayId, StringComparer.OrdinalIgnoreCase) || requested.Contains(r.Id)).ToList();
                }
                return routes.Where(r => string.IsNullOrEmpty(r.DeviceId) || r.DeviceId == deviceId).ToList();
            }
        }

        /// <summary>Cuts a route file for the device and marks its routes as loaded there.</summary>
        public string WriteRouteFile(string deviceId, List<RouteRow> routes)
        {
            var ids = routes.Select(r => (object)r.Id).ToArray();
            lock (m_Lock)
            {
                m_Db.Execute("UPDATE Route SET DeviceId = ? WHERE Id IN (" + Placeholders(ids.Length) + ")", new[] { (object)deviceId }.Concat(ids).ToArray());
            }
            var fill = RouteTables.ToDictionary(t => t, t => ("RouteId IN (" + Placeholders(ids.Length) + ")", ids));
            foreach (var table in TrackingTables)
            {
                fill[table] = All;
            }
            return WriteFile(fill.Keys, fill);
        }

        /// <summary>
        /// Takes a device's upload file: stores its route rows (the reads), then unloads the routes it
        /// holds when its session type gives them up, retiring those with no meter left unread.
        /// Returns the routes and the number of meter sessions read in the file.
        /// </summary>
        public (List<string> routes, int reads, CommunicationSessionTypes sessionType) ApplyUpload(string uploadFile)
        {
            lock (m_Lock)
            {
                m_Db.Execute("ATTACH DATABASE ? AS Upload", uploadFile);
                try
                {
                    var uploadTables = m_Db.QueryScalars<string>("SELECT name FROM Upload.sqlite_master WHERE type = 'table'");
                    var routeIds = uploadTables.Contains("Route") ? m_Db.QueryScalars<string>("SELECT Id FROM Upload.Route") : new List<string>();
                    var sessionType = uploadTables.Contains("CommunicationSessionInfo")
                        ? (CommunicationSessionTypes)m_Db.ExecuteScalar<int>("SELECT CommSessionType FROM Upload.CommunicationSessionInfo")
                        : CommunicationSessionTypes.Unknown;
                    int reads = 0;
                    m_Db.RunInTransaction(() =>
                    {
                        foreach (var table in RouteTables.Where(uploadTables.Contains))
                        {
                            var uploadColumns = m_Db.Query<ColumnName>("SELECT name AS Name FROM pragma_table_info(?, 'Upload')", table).Select(c => c.Name);
                            var columns = string.Join(", ", m_Db.GetTableInfo(table).Select(c => c.Name).Intersect(uploadColumns).Select(c => "\"" + c + "\""));
                            m_Db.Execute("INSERT OR REPLACE INTO main.\"" + table + "\" (" + columns + ") SELECT " + columns + " FROM Upload.\"" + table + "\"");
                        }
                        if (uploadTables.Contains("MeterSession"))
                        {
                            reads = m_Db.ExecuteScalar<int>("SELECT COUNT(*) FROM Upload.MeterSession WHERE ReadCode <> ?", (int)ReadCodeType.Missed);
                        }
                        if (GivesUpRoutes(sessionType))
                        {
                            foreach (var id in routeIds)
                            {
                                bool complete = m_Db.ExecuteScalar<int>("SELECT COUNT(*) FROM MeterSession WHERE RouteId = ? AND ReadCode = ?", id, (int)ReadCodeType.Missed) == 0;
                                m_Db.Execute("UPDATE Route SET DeviceId = NULL, IsRouteDeleted = ? WHERE Id = ?",
                                    (int)(complete ? RouteDeleteType.AutomaticByComms : RouteDeleteType.NotDeleted), id);
                            }
                        }
                    });
                    return (routeIds, reads, sessionType);
                }
                finally
                {
                    m_Db.Execute("DETACH DATABASE Upload");
                }
            }
        }

        public static bool GivesUpRoutes(CommunicationSessionTypes sessionType)
        {
            return sessionType == CommunicationSessionTypes.SyncAndDelete || sessionType == CommunicationSessionTypes.ManualUnload
                || sessionType == CommunicationSessionTypes.ManualLoadDelete || sessionType == CommunicationSessionTypes.ManualUnloadLoadNew;
        }

        /// <summary>Routes a device deleted on the server's command are free for others.</summary>
        public void UnloadRoutes(string deviceId, IEnumerable<string> routeIds)
        {
            lock (m_Lock)
            {
                foreach (var id in routeIds)
                {
                    m_Db.Execute("UPDATE Route SET DeviceId = NULL WHERE Id = ? AND DeviceId = ?", id, deviceId);
                }
            }
        }

        public void AddHeartbeat(string deviceId, string userId, int doneCount, int notDoneCount)
        {
            lock (m_Lock)
            {
                m_Db.Execute("INSERT INTO Heartbeat (DeviceId, UserId, ReceivedUtcTicks, DoneCount, NotDoneCount) VALUES (?, ?, ?, ?, ?)", deviceId, userId, DateTime.UtcNow.Ticks, doneCount, notDoneCount);
            }
        }

        public void AddLogFile(string deviceId, string fileName, byte[] data)
        {
            lock (m_Lock)
            {
                m_Db.Execute("INSERT INTO LogFile (DeviceId, FileName, Data, ReceivedUtcTicks) VALUES (?, ?, ?, ?)", deviceId, fileName, data, DateTime.UtcNow.Ticks);
            }
        }

        /// <summary>Rows of a store table, for reading back what the server holds.</summary>
        public List<T> Query<T>(string sql, params object[] args) where T : new()
        {
            lock (m_Lock)
            {
                return m_Db.Query<T>(sql, args);
            }
        }

        /// <summary>
        /// Writes a new SQLite file in the working directory with the given tables (made from the
        /// entity classes) and copies into it the rows of the tables to fill, each filtered by its
        /// condition when it has one.
        /// </summary>
        private string WriteFile(IEnumerable<string> tables, IDictionary<string, (string where, object[] args)> fill)
        {
            string fileName = Path.Combine(WorkingDirectory, Guid.NewGuid().ToString("N") + ".sqlite");
            using (var file = new SQLiteConnection(fileName, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create, true))
            {
                foreach (var table in tables.Distinct())
                {
                    CreateTable(file, table);
                }
            }
            lock (m_Lock)
            {
                m_Db.Execute("ATTACH DATABASE ? AS Output", fileName);
                try
                {
                    foreach (var table in fill)
                    {
                        var columns = string.Join(", ", m_Db.GetTableInfo(table.Key).Select(c => "\"" + c.Name + "\""));
                        m_Db.Execute("INSERT INTO Output.\"" + table.Key + "\" (" + columns + ") SELECT " + columns + " FROM main.\"" + table.Key + "\"" + (table.Value.where == null ? "" : " WHERE " + table.Value.where), table.Value.args);
                    }
                }
                finally
                {
                    m_Db.Execute("DETACH DATABASE Output");
                }
            }
            return fileName;
        }

        private static string Placeholders(int count)
        {
            return string.Join(", ", Enumerable.Repeat("?", Math.Max(count, 1)));
        }

        public void Dispose()
        {
            m_Db.Close();
        }

        private class ColumnName
        {
            public string Name { get; set; }
        }

        private class RevisionRow
        {
            public string Id { get; set; }
            public DateTime? DateTimeLastUpdated { get; set; }
        }

        public class RouteRow
        {
            public string Id { get; set; }
            public string DisplayId { get; set; }
            public string FileId { get; set; }
            public string DeviceId { get; set; }
        }

        public class UserRow
        {
            public string UserName { get; set; }
            public string RoleName { get; set; }
            public string ProfileName { get; set; }
        }
    }
}
