/*
 * Manages the app's SQLite database file through one sqlite-net connection, held in
 * m_CurrentDatabase and guarded by m_ThisLock. Initialize opens the connection and can add missing
 * tables and columns, Close drops it, and most public members are thin wrappers that take the lock
 * around a single sqlite-net call. Other methods move data between files. Delta files for upload
 * are built in one of two ways: a whole-file copy with server-side tables dropped, or an attached
 * copy of the empty template filled by selected INSERT ... SELECT statements. Incoming files are
 * attached and merged column by column. Backups are timestamped copies of the file, pruned one at
 * a time. Some operations close the connection and leave it closed, so callers must call
 * Initialize again before issuing further queries.
 */
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.DataStructures;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Field.Common.Core.Logging;
using Galrivan.Mobile.Field.Common.CoreApplication.AppControllers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.PerformanceTiming;
using SQLite;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using static SQLite.SQLiteConnection;
using FileMode = Galrivan.Mobile.Common.Enumerations.FileMode;
using FileAccess = Galrivan.Mobile.Common.Enumerations.FileAccess;
using FileShare = Galrivan.Mobile.Common.Enumerations.FileShare;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    /// <summary>
    /// Each instance is bound to one DatabaseFile; ReplaceRolesProfileAndSettings and
    /// UpdateTablesFromEmptyDatabase create second instances pointed at other files and read rows
    /// from them.
    /// </summary>
    public class SqliteDatabaseManager : IDatabaseManager
    {
        #region Variables and Properties
        #region Private Variables
        ISystemIO m_SystemIO;
        /// <summary>
        /// Monitor taken around connection use by nearly every method. C# lock is reentrant, so a
        /// method holding it can call the public wrappers (Flush calling ExecuteScalar, for
        /// example) on the same thread without deadlocking.
        /// </summary>
        private object m_ThisLock = new object();
        /// <summary>
        /// Path of the most recent file written by Backup in this instance; RestoreLatestBackup
        /// does nothing while it is null or empty.
        /// </summary>
        private string m_LastBackupFile;
        /// <summary>
        /// The open connection, or null when closed; IsInitialized, IsInTransaction and Close all
        /// key off this null check, and the wrapper methods assume it is set.
        /// </summary>
        internal SQLiteConnection m_CurrentDatabase;
        /// <summary>
        /// Kept so that the second managers created on other files get the same settings as this
        /// one.
        /// </summary>
        IOSSettings m_OSSettings;
        #endregion

        #region File/Path Properties

        /// <summary>
        /// Set from settings in the constructor; managers created inside this class reassign it
        /// before Initialize to point at TempFile or the empty template, which the private setter
        /// allows.
        /// </summary>
        public string DatabaseFile { get; private set; }

        public string TempFile
        {
            get
            {
                // Keeps the directory of DatabaseFile and swaps the last segment: with
                // "dir/main.sqlite", the text after the last PathHelper.PathSeparator is
                // "main.sqlite", giving "dir/temp.sqlite". With no separator, LastIndexOf gives
                // -1, the substring is the whole path and the result is just "temp.sqlite".
                return DatabaseFile.Replace(DatabaseFile.Substring(DatabaseFile.LastIndexOf(PathHelper.PathSeparator) + 1), "temp.sqlite");
            }
        }

        public string DeltaFile
        {
            get
            {
                // Same derivation as TempFile, ending in delta.sqlite.
                return DatabaseFile.Replace(DatabaseFile.Substring(DatabaseFile.LastIndexOf(PathHelper.PathSeparator) + 1), "delta.sqlite");
            }
        }

        public string EmptyDatabaseFile
        {
            get
            {
                // Same derivation, ending in empty.sqlite: the schema template that delta files
                // are seeded from and that Initialize requires to exist. A manager whose
                // DatabaseFile is TempFile or this template derives the same empty.sqlite path,
                // because the directory is kept.
                return DatabaseFile.Replace(DatabaseFile.Substring(DatabaseFile.LastIndexOf(PathHelper.PathSeparator) + 1), "empty.sqlite");
            }
        }

        #endregion

        public bool IsInTransaction
        {
            get
            {
                // Reports false, rather than throwing, when no connection is open.
                return m_CurrentDatabase != null && m_CurrentDatabase.IsInTransaction;
            }
        }

        /// <summary>
        /// Delta files and load-profile archives are placed in this directory.
        /// </summary>
        public string WorkingDirectory { get; private set; }
        public string BackupDirectory { get; private set; }
        /// <summary>
        /// Backup prunes once the backup folder already holds at least this many .sqlite files.
        /// </summary>
        public int MaximumBackups { get; private set; }

        /// <summary>
        /// Used by DeleteFileAsync: up to three delete attempts with a 500 ms pause after each
        /// failure, so a file that never frees up costs about 1.5 seconds before the method gives
        /// up.
        /// </summary>
        const int MAX_DELETE_ATTEMPTS = 3;
        const int DELETE_RETRY_DELAY_MS = 500;
        #endregion

        #region Constructor
        /// <summary>
        /// Captures paths and limits from the settings and makes sure the backup folder exists, but
        /// opens nothing; Initialize must run before any query.
        /// </summary>
        public SqliteDatabaseManager(ISystemIO systemIO, IOSSettings oSSettings)
        {
            m_SystemIO = systemIO;
            m_OSSettings = oSSettings;
            DatabaseFile = oSSettings.DatabasePath;
            WorkingDirectory = oSSettings.DataPath;
            BackupDirectory = oSSettings.BackupPath;
            MaximumBackups = oSSettings.MaximumBackups;

            if (!m_SystemIO.DirectoryExists(BackupDirectory))
            {
                m_SystemIO.DirectoryCreate(BackupDirectory);
            }
        }

        #endregion

        #region Tables
        /// <summary>
        /// Tables whose rows belong to a route through RouteId. ExtractRouteToFile copies each one
        /// per route, except CommunicationSessionInfo, which it rewrites.
        /// PrepareOutputDBRouteTables recreates them in output files, ExtractUpdatedDataToFile
        /// drops their triggers in the delta, and PreserveUserDeletedRoutes copies their rows back
        /// for flagged routes.
        /// </summary>
        List<string> routeTables = new List<string>
        {
            "Route",
            "Customer",
            "Meter",
            "MeterSession",
            "MeterSurveyInfo",
            "MeterSessionAdvancedAMR",
            "AdvancedAMRRead",
            "BadAuthResponse",
            "EndpointEventLog",
            "LeakSensorOutput",
            "LeakSensorOutputReading",
            "DemandResult",
            "TotalDemandResult",
            "TOUDemandResult",
            "RegisterRead",
            "TotalEnergyRead",
            "TOUEnergyRead",
            "Photo",
            "GGRDValveStatusOutput",
            "OpticalRead",
            "MeterSessionTOU",
            "CommunicationSessionInfo",
            "GenXIntervalData",
            "GenXIntervalConfig",
            "GenXRegisterRead",
            "GenXScalarConfig"
       };

        /// <summary>
        /// Route-level tables that ExtractUpdatedDataToFile copies by UpdatedAtTicks window. Route
        /// must stay first, because an empty Route result ends that loop before the others are
        /// reached.
        /// </summary>
        List<string> deltaRouteTables = new List<string>
        {
            "Route",
            "Customer",
            "Meter",
            "MeterSurveyInfo"//End points reads aren't stored in this table. This information comes form the customer object.
        };

        /// <summary>
        /// Tables whose rows ExtractUpdatedDataToFile copies by MeterSessionId, limited to the
        /// meter sessions it selects.
        /// </summary>
        List<string> deltaAAMRTables = new List<string>
        {
            "MeterSessionAdvancedAMR",
            "AdvancedAMRRead",
            "BadAuthResponse",
            "EndpointEventLog",
            "LeakSensorOutput",
            "LeakSensorOutputReading",
            "DemandResult",
            "TotalDemandResult",
            "TOUDemandResult",
            "RegisterRead",
            "TotalEnergyRead",
            "TOUEnergyRead",
            "GGRDValveStatusOutput"
        };

        /// <summary>
        /// Tables dropped from the whole-file copy made by CreateDeltaDatabase, so their rows are
        /// not part of that delta.
        /// </summary>
        List<string> nonrouteTables = new List<string>
        {
            "DCDataRevInfo",
            "AutoCommSessionParameters",
            "DataCollector",
            "DataCollectorRole",
            "DataCollectorProfile",
            "EndpointTranslation",
            "FeatureFlag",
            "HandheldParameters",
            "InstructionLocationCode",
            "SecureReadingKey",
            "SkipCode",
            "SurveyCode",
            "SurveyResponseCode",
            "SystemMessage",
            "TroubleCode",
            "User",
            "UserPreference",
            "DisplayConfigurationItem",
            "ReadTypeCode",
            "WandTranslation",
            "MeterTypeCode",
            "ReadItem",
            "ReadItemList"
       };

        /// <summary>
        /// Copied in full, without a route filter, by ExtractRouteToFile, and rows here count
        /// toward whether the delta has data. MergeSqliteDBIntoCurrentDatabase empties both tables
        /// before merging.
        /// </summary>
        List<string> trackingDataTables = new List<string>
        {
            "LostMeter",
            "LostMeterRead"
        };

        /// <summary>
        /// sqlite-net mapped types that Initialize passes to CreateTable when asked to update the
        /// schema; a mapped type left out of this list gets no table or new columns from that path.
        /// </summary>
        List<Type> imaDBTables = new List<Type>
        {
            typeof(AdvancedAMRRead),
            typeof(AutoCommSessionParameters),
            typeof(BadAuthResponse),
            typeof(Customer),
            typeof(DataCollector),
            typeof(DataCollectorProfile),
            typeof(DataCollectorRole),
            typeof(DemandResult),
            typeof(EndpointEventLog),
            typeof(EndpointFunctionality),
            typeof(EndpointRead),
            typeof(EndpointTranslation),
            typeof(FeatureFlag),
            typeof(HandheldParameters),
            typeof(InstructionLocationCode),
            typeof(LeakSensorOutput),
            typeof(LeakSensorOutputReading),
            typeof(Metadata),
            typeof(Meter),
            typeof(MeterSession),
            typeof(MeterSessionAdvancedAMR),
            typeof(MeterSurveyInfo),
            typeof(Photo),
            typeof(RegisterRead),
            typeof(Route),
            typeof(SecureReadingKey),
            typeof(SkipCode),
            typeof(SurveyCode),
            typeof(SurveyResponseCode),
            typeof(SystemMessage),
            typeof(TOUDemandResult),
            typeof(TOUEnergyRead),
            typeof(TotalDemandResult),
            typeof(TotalEnergyRead),
            typeof(TroubleCode),
            typeof(User),
            typeof(UserPreference),
            typeof(Filter),
            typeof(GGRDValveStatusOutput),
            typeof(UserStatistics),
            typeof(DisplayConfigurationItem),
            typeof(ReadTypeCode),
            typeof(WandTranslation),
            typeof(MeterTypeCode),
            typeof(ReadItem),
            typeof(ReadItemList),
            typeof(DCDataRevInfo),
            typeof(OpticalRead),
            typeof(MeterSessionTOU),
            typeof(LostMeter),
            typeof(LostMeterRead),
            typeof(SecureSessionKey),
            typeof(CommunicationSessionInfo),
            typeof(GenXIntervalData),
            typeof(GenXIntervalConfig),
            typeof(GenXRegisterRead),
            typeof(GenXScalarConfig)
        };
        #endregion

        #region SQLite Specific

        /// <summary>
        /// Removes every EndpointRead row with IsActiveReader=1 and leaves other reads in place;
        /// requires an open connection.
        /// </summary>
        public void DeleteActiveReades()
        {
            ExecuteNonQuery("DELETE FROM EndpointRead WHERE IsActiveReader=1 ");
        }

        /// <summary>
        /// Prepare to copy data from current DB by creating route tables with CREATE TABLE {0} statement.
        /// Then it will run all index queries from current DB.
        /// </summary>
        /// <param name="dbFileName"></param>
        internal void PrepareOutputDBRouteTables(string dbFileName)
        {
            // Opens the output file on its own connection, while the schema is read from the
            // current database, so m_CurrentDatabase must already be open.
            using (SQLiteConnection delthaDB = new SQLiteConnection(dbFileName, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex, true))
            {
                //Create tables based on route tables
                var tableNameList = m_CurrentDatabase.CreateCommand("SELECT name AS Name FROM sqlite_master WHERE Type='table'").ExecuteQuery<TableName>();
                foreach (var tableName in tableNameList)
                {
                    // Only route tables are rebuilt; every other table in the output keeps the
                    // schema it already had.
                    if (routeTables.Contains(tableName.Name))
                    {
                        // The stored CREATE statement makes the output table match the current
                        // table column for column, which the INSERT ... SELECT * copies in
                        // ExtractRouteToFile depend on.
                        string sqlStatement = m_CurrentDatabase.CreateCommand("SELECT sql FROM sqlite_master WHERE name = ?", tableName.Name).ExecuteScalar<string>();
                        var indexQueries = m_CurrentDatabase.CreateCommand("SELECT sql FROM sqlite_master WHERE type = 'index' AND  tbl_name = ?", tableName.Name).ExecuteQuery<Queries>();

                        // DROP TABLE has no IF EXISTS and throws if the output file lacks this
                        // table, so the output must already contain every route table present in
                        // the current database.
                        delthaDB.CreateCommand("DROP TABLE " + tableName.Name).ExecuteNonQuery();

                        delthaDB.CreateCommand(sqlStatement).ExecuteNonQuery();

                        foreach (var indexQuery in indexQueries)
                        {
                            // Indexes that SQLite creates for PRIMARY KEY or UNIQUE constraints
                            // have no stored SQL; they come back with the table itself and are
                            // skipped here.
                            if (indexQuery.sql != null)
                            {
                                delthaDB.CreateCommand(indexQuery.sql).ExecuteNonQuery();
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Create BackGround DB File. Copy tables shared between Mobile and Server, Delete Table
        /// </summary>
        /// <param name="outputFileName"></param>
        /// <param name="sessionType"></param>
        private void CreateDeltaDatabase(string outputFileName, CommunicationSessionTypes sessionType)
        {
            SQLiteConnection deltaDB = null;
            // Read once before the copy; when false, EndpointRead rows are stripped from the copy
            // below.
            bool optinRequired = AppDataController.Instance.DataCollectorInfo.AddBufferedReadsUnattended;
            try
            {
                // The connection is closed before the file copy and is not reopened here, so after
                // GenerateDeltaDatabase takes this path the manager stays closed until Initialize
                // runs again.
                Close();
                // The delta starts as a full copy of the live file and overwrites outputFileName.
                m_SystemIO.FileCopy(DatabaseFile, outputFileName, true);
                deltaDB = new SQLiteConnection(outputFileName, SQLiteOpenFlags.ReadWrite, true);

                // Each name is dropped without IF EXISTS; a table missing from the copy throws and
                // ends in the catch below.
                foreach (var tableName in nonrouteTables)
                {
                    deltaDB.CreateCommand("Drop Table " + tableName).ExecuteNonQuery();
                }

                // Clear out any OORs
                if (!optinRequired)
                {
                    Logger.Default.Debug("Delete OORs from delta DB ");
                    deltaDB.CreateCommand("Delete from EndpointRead").ExecuteNonQuery();
                }

                // Update comm session type
                var commType = (int)sessionType;
                // CommunicationSessionInfo ends with exactly one row, Id 1, holding the numeric
                // value of sessionType.
                deltaDB.CreateCommand("DELETE FROM CommunicationSessionInfo").ExecuteNonQuery();
                deltaDB.CreateCommand(string.Format("INSERT INTO CommunicationSessionInfo (Id, CommSessionType) VALUES('1', '{0}')", commType)).ExecuteNonQuery();

                Logger.Default.Debug("Vacumm time of delta database - start ");
                // VACUUM rebuilds the copy without the space freed by the drops and deletes, which
                // shrinks the file to send.
                deltaDB.CreateCommand("VACUUM").ExecuteNonQuery();
                Logger.Default.Debug("Vacumm time of delta database - finish ");
            }
            catch (Exception e)
            {
                Logger.Default.Warn("Failed to create Sync's delta database", e);

                // Any failure surfaces as a plain Exception carrying the original message plus a
                // user-facing line. The original is logged but not kept as InnerException.
                throw new Exception(e.Message + Environment.NewLine + Environment.NewLine + "Failed to create Sync database.");
            }
            finally
            {
                // The copy's connection is closed on every path; the main connection stays closed
                // either way.
                if (deltaDB != null)
                {
                    deltaDB.Close();
                }
            }
        }


        /// <summary>
        /// Extracts tables to new delta file
        /// </summary>
        /// <param name="routeIds">IDs of routes to extract</param>
        /// <param name="outputFileName"></param>
        /// <param name="sessionType"></param>
        /// <returns>If the delta file has data</returns>
        private bool ExtractRouteToFile(List<string> routeIds, string outputFileName, CommunicationSessionTypes sessionType)
        {
            // Set once any per-route or tracking-table insert adds at least one row. The
            // EndpointRead, CommunicationSessionInfo and UserStatistics copies do not affect it.
            bool hasStuffToSync = false;

            try
            {
                // An existing output file is reused as is; otherwise it is seeded from the empty
                // template. A failed copy is rethrown with a restart message.
                if (!m_SystemIO.FileExists(outputFileName))
                    m_SystemIO.FileCopy(EmptyDatabaseFile, outputFileName, true);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message + Environment.NewLine + Environment.NewLine + "You must restart the application to eliminate this issue.");
            }

            //Create tables first
            PrepareOutputDBRouteTables(outputFileName);

            // Attaching lets single INSERT INTO DeltaFile.x SELECT statements copy rows within the
            // main connection. By this point PrepareOutputDBRouteTables has rebuilt the route
            // tables, so their columns line up with the source.
            ExecuteNonQuery("ATTACH DATABASE ? AS DeltaFile", outputFileName);

            // Everything up to DETACH runs in one transaction under the lock. DETACH sits in
            // finally, so the alias is free for the next ATTACH even after a failure.
            lock (m_ThisLock)
            {
                m_CurrentDatabase.BeginTransaction();

                try
                {
                    SQLiteCommand sCmd;
                    foreach (var routeId in routeIds)
                    {
                        //Get Route and child table data
                        foreach (var tableName in routeTables)
                        {
                            // CommunicationSessionInfo is listed in routeTables but is rewritten
                            // once below rather than copied per route.
                            if (tableName != nameof(CommunicationSessionInfo))
                            {
                                Logger.Default.Info("Inserting rows from " + tableName);
                                sCmd = m_CurrentDatabase.CreateCommand("INSERT INTO DeltaFile." + tableName + " SELECT * FROM " + tableName + " WHERE RouteId=?", routeId);
                                // The |= keeps the flag true once any table yields rows. For
                                // example, with two routes where only the second has Meter rows,
                                // the result is still true.
                                hasStuffToSync |= sCmd.ExecuteNonQuery() > 0;
                            }
                        }
                    }

                    // If the opt in is enforced, we will copy over the set of scanned EPs as of the communication session initaited.
                    if(AppDataController.Instance.DataCollectorInfo.AddBufferedReadsUnattended)
                    {
                        // Read any out of route scans in.
                        sCmd = m_CurrentDatabase.CreateCommand($"INSERT INTO DeltaFile.{nameof(EndpointRead)} SELECT * FROM {nameof(EndpointRead)}");
                        // Every EndpointRead row is copied without a route filter, and these rows
                        // do not count toward the result.
                        sCmd.ExecuteNonQuery();
                    }

                    //This table is bit different because this is just the db for current session. So first delete the earlier session info and write the current session RouteDB based transfer mode
                    var commType = (int)sessionType;
                    // Clears whatever the template or an earlier run left, then writes one row
                    // with Id 1 and the numeric session type, the same shape CreateDeltaDatabase
                    // writes.
                    sCmd = m_CurrentDatabase.CreateCommand("DELETE FROM DeltaFile.CommunicationSessionInfo");
                    sCmd.ExecuteNonQuery();
                    sCmd = m_CurrentDatabase.CreateCommand(string.Format("INSERT INTO DeltaFile.CommunicationSessionInfo (Id, CommSessionType) VALUES('1', '{0}')", commType));
                    sCmd.ExecuteNonQuery();

                    //Finally get Tracking tables data
                    foreach (var tableName in trackingDataTables)
                    {
                        Logger.Default.Info("Inserting rows from " + tableName);
                        // Tracking tables are copied whole, once, after the route loop, and they
                        // do count toward the result.
                        sCmd = m_CurrentDatabase.CreateCommand("INSERT INTO DeltaFile." + tableName + " SELECT * FROM " + tableName);
                        hasStuffToSync |= sCmd.ExecuteNonQuery() > 0;
                    }

                    // UserStatistics is copied as well but, like EndpointRead, does not by itself
                    // make the delta worth sending.
                    sCmd = m_CurrentDatabase.CreateCommand("INSERT INTO DeltaFile." + nameof(UserStatistics) + " SELECT * FROM " + nameof(UserStatistics));
                    sCmd.ExecuteNonQuery();

                    m_CurrentDatabase.Commit();
                } catch (Exception e)
                {
                    // On failure the transaction is rolled back, the empty template is deleted
                    // with System.IO File.Delete rather than m_SystemIO, and a wrapped exception
                    // is thrown. Until the template is restored, Initialize returns false.
                    hasStuffToSync = false;
                    Logger.Default.Warn("Failed to create delta database", e);
                    m_CurrentDatabase.Rollback();
                    if (m_SystemIO.FileExists(EmptyDatabaseFile))
                        File.Delete(EmptyDatabaseFile);

                    throw new Exception(e.Message + Environment.NewLine + Environment.NewLine + "Database is out of sync." + Environment.NewLine + "Application will synchronize the database." + Environment.NewLine + "Please try the communication session again in couple minutes.");
                }
                finally
                {
                    // DETACH runs whether the copy committed or rolled back.
                    var sCmd = m_CurrentDatabase.CreateCommand("DETACH DATABASE 'DeltaFile'");
                    sCmd.ExecuteNonQuery();
                }


            }

            return hasStuffToSync;
        }

        /// <summary>
        /// Extracts the data updated within the given time window into the delta database file
        /// </summary>
        /// <param name="outputFileName"></param>
        /// <returns></returns>
        private bool ExtractUpdatedDataToFile(string outputFileName, bool includeOOR, DateTime deltaTimeStart, DateTime deltaTimeEnd)
        {
            // Becomes true only from rows copied into the deltaRouteTables or, when includeOOR is
            // set, into EndpointRead. Meter sessions and their AMR rows are copied but never set
            // it.
            bool hasStuffToExtract = false;
            Logger.Default.Info("ExtractUpdateDataToFile for BackGround Sync - Start");

            // Seeded from the empty template when absent. Unlike ExtractRouteToFile, this path
            // does not rebuild route tables from the current schema first.
            if (!m_SystemIO.FileExists(outputFileName))
                m_SystemIO.FileCopy(EmptyDatabaseFile, outputFileName, true);

            SQLiteCommand command;

            try
            {
                command = m_CurrentDatabase.CreateCommand("ATTACH DATABASE ? AS DeltaFile", outputFileName);
                command.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                hasStuffToExtract = false;
                Logger.Default.Warn("Failed to ATTACH delta database: " + outputFileName + ".", e);
                // A failed ATTACH is logged and reported as nothing to extract, without throwing;
                // GenerateDeltaDatabase then deletes the file.
                return hasStuffToExtract;
            }

            Logger.Default.Info("Delta DB File for background sync created and attached.");

            lock (m_ThisLock)
            {
                try
                {
                    m_CurrentDatabase.BeginTransaction();

                    foreach (var tableName in routeTables)
                    {
                        // Trigger names come from the current database's sqlite_master and are
                        // dropped under the same name inside DeltaFile, so inserts into the delta
                        // copies of these tables do not fire them.
                        command = m_CurrentDatabase.CreateCommand("SELECT name AS Name FROM sqlite_master WHERE type = 'trigger' and tbl_name = ?", tableName);
                        var triggerlist = command.ExecuteQuery<TriggerName>();

                        foreach (var triggername in triggerlist)
                        {
                            command = m_CurrentDatabase.CreateCommand("DROP TRIGGER IF EXISTS DeltaFile." + triggername.Name);
                            command.ExecuteNonQuery();
                        }
                    }

                    var numberInserted = 0;
                    // The window is exclusive at both ends: with start ticks 1000 and end 2000, a
                    // row at 1500 is copied, while rows at exactly 1000 or 2000 are not.
                    foreach (var tableName in deltaRouteTables)
                    {
                        // Customer rows with a nonzero NewServiceType or
                        // ProcessedOpticalIntervalDataRead are left out even when they fall inside
                        // the window.
                        if (tableName == nameof(Customer))
                        {
                            command = m_CurrentDatabase.CreateCommand("INSERT INTO DeltaFile." + tableName + " SELECT * FROM " + tableName + " WHERE UpdatedAtTicks > ? AND UpdatedAtTicks < ? AND NewServiceType = 0 AND ProcessedOpticalIntervalDataRead = 0", deltaTimeStart.Ticks, deltaTimeEnd.Ticks);
                        }
                        else if (tableName == nameof(Meter))
                        {
                            // Meter rows with NewServiceFlag set are left out even when they fall
                            // inside the window.
                            command = m_CurrentDatabase.CreateCommand("INSERT INTO DeltaFile." + tableName + " SELECT * FROM " + tableName + " WHERE UpdatedAtTicks > ? AND UpdatedAtTicks < ? AND NewServiceFlag = 0", deltaTimeStart.Ticks, deltaTimeEnd.Ticks);

                        }
                        else
                        {
                            command = m_CurrentDatabase.CreateCommand("INSERT INTO DeltaFile." + tableName + " SELECT * FROM " + tableName + " WHERE UpdatedAtTicks > ? AND UpdatedAtTicks < ?", deltaTimeStart.Ticks, deltaTimeEnd.Ticks);

                        }

                        numberInserted = command.ExecuteNonQuery();
                        Logger.Default.Info(string.Format("Inserted {0} rows into {1}", numberInserted, tableName));
                        hasStuffToExtract = hasStuffToExtract || numberInserted > 0;
                        m_CurrentDatabase.Commit();
                        //If there is nothing SCADA to SYNC, there is no need to check transactional data before mobile upload.
                        if ((tableName == nameof(Route) && !hasStuffToExtract)) {
                            // Route is first in deltaRouteTables, so when it copies nothing the
                            // flag is still false here, and Customer, Meter and MeterSurveyInfo
                            // are skipped.
                            break;
                        }
                    }

                    // Builds a scratch table of meter-session Ids inside the delta. A session
                    // qualifies when its ReadMethod is not 9, it has a MeterValue or a nonzero
                    // ReadCode, and it was updated inside the window. Of those, sessions with
                    // ReadCode 2 are kept outright; the rest only when no MeterSessionAdvancedAMR
                    // row with ResponseCommandType 0 and RequiredFlag 1 refers to them.
                    command = m_CurrentDatabase.CreateCommand("CREATE TABLE DeltaFile.MeterSessionIds as Select msiId as Id from (SELECT Id as msiId, readCode FROM MeterSession WHERE (ReadMethod != 9) AND (MeterValue IS NOT NULL OR ReadCode != 0) AND UpdatedAtTicks > ? AND UpdatedAtTicks < ?) WHERE readCode = 2 OR (select count(*) from MeterSessionAdvancedAMR where MeterSessionID = msiId AND ResponseCommandType = 0 AND RequiredFlag = 1) = 0", deltaTimeStart.Ticks, deltaTimeEnd.Ticks);
                    numberInserted = command.ExecuteNonQuery();
                    // Select any completed Meter Sessions from the current database and AAMROperations needed to find those meter sessions
                    command = m_CurrentDatabase.CreateCommand("Select count(*) from DeltaFile.MeterSessionIds");
                    // Sessions and their child rows are copied only when at least one Id
                    // qualified.
                    if (command.ExecuteScalar<int>() > 0) {
                        command = m_CurrentDatabase.CreateCommand("INSERT INTO DeltaFile.MeterSession SELECT * FROM MeterSession WHERE MeterSession.Id IN (SELECT Id FROM MeterSessionIds)");
                        numberInserted = command.ExecuteNonQuery();
                        Logger.Default.Info(string.Format("Inserted {0} rows into MeterSession", numberInserted));

                        // ResetCheckReq is cleared in the delta copy only; the live rows keep
                        // their value.
                        command = m_CurrentDatabase.CreateCommand("Update DeltaFile.MeterSession Set ResetCheckReq = 0 WHERE ResetCheckReq = 1");
                        int madeZeros = command.ExecuteNonQuery();
                        Logger.Default.Info(string.Format("Updated ResetCheckReq as zero for {0} rows into MeterSession", madeZeros));

                        // Each child table is filtered by the Ids in the scratch table, so only
                        // rows of the chosen sessions are copied.
                        foreach (var tableName in deltaAAMRTables) {
                            command = m_CurrentDatabase.CreateCommand($"INSERT INTO DeltaFile.{tableName} " +
                                                                       $"SELECT * FROM {tableName} " +
                                                                       $"WHERE MeterSessionId IN (SELECT Id FROM DeltaFile.MeterSessionIds)");
                            numberInserted = command.ExecuteNonQuery();
                            Logger.Default.Debug(string.Format("Inserted {0} rows into {1}", numberInserted, tableName));
                        }
                    }
                    // The scratch table is dropped before the commit so it is not left in the
                    // delta file.
                    command = m_CurrentDatabase.CreateCommand("DROP TABLE DeltaFile.MeterSessionIds");
                    command.ExecuteNonQuery();
                    // All EndpointRead rows are copied, with no time window applied.
                    if (includeOOR)
                    {
                        command = m_CurrentDatabase.CreateCommand($"INSERT INTO DeltaFile.{nameof(EndpointRead)} SELECT * FROM {nameof(EndpointRead)}");
                        numberInserted = command.ExecuteNonQuery();
                        Logger.Default.Info(string.Format("Inserted {0} rows into {1}", numberInserted, nameof(EndpointRead)));
                        hasStuffToExtract = hasStuffToExtract || numberInserted > 0;
                    }
                    m_CurrentDatabase.Commit();
                }
                catch (Exception e)
                {
                    // Failures here roll back and report false rather than throw; the caller
                    // treats that as no data and deletes the file.
                    hasStuffToExtract = false;
                    Logger.Default.Warn("Failed to create delta database", e);
                    m_CurrentDatabase.Rollback();
                }
                finally
                {
                    command = m_CurrentDatabase.CreateCommand("DETACH DATABASE 'DeltaFile'");
                    command.ExecuteNonQuery();
                }
            }
            Logger.Default.Info("ExtractUpdateDataToFile for BackGround Sync - End. Result = " + hasStuffToExtract.ToString());
            return hasStuffToExtract;
        }

        #endregion

        #region Database Actions

        #region Database Open/Close

        public async Task<bool> Initialize(bool updateSchema = false)
        {
            // Opening is idempotent: an existing connection returns true without checking files or
            // updating the schema, even when updateSchema is true.
            if (IsInitialized)
            {
                return true;
            }

            Logger.Default.Info("Opening Database");

            // Both the empty template and the database file must exist; otherwise false is
            // returned and no connection is opened.
            if (!m_SystemIO.FileExists(EmptyDatabaseFile))
            {
                Logger.Default.Info("Initialize: " + EmptyDatabaseFile + " does not exist");
                return false;
            }

            if (!m_SystemIO.FileExists(DatabaseFile))
            {
                Logger.Default.Info("Initialize: " + DatabaseFile + " does not exist");
                return false;
            }

            // Opens the connection and applies the journal settings while holding the lock.
            lock (m_ThisLock)
            {
                SetCurrentDataBase();
            }

            try
            {
                lock (m_ThisLock)
                {
                    // sqlite-net CreateTable creates a missing table and adds columns that the
                    // mapped type has but the table lacks; existing columns are not removed.
                    if (updateSchema)
                    {
                        foreach (var tableType in imaDBTables)
                        {
                            m_CurrentDatabase.CreateTable(tableType, CreateFlags.None);
                        }
                    }
                }
            }
            catch
            {
                // A schema failure is logged and swallowed; the connection stays open and the
                // method can still report success.
                Logger.Default.Error("update of database schema failed.");
            }

            // The file is rechecked after opening, and Initialized fires only on success. The
            // method completes synchronously despite being async, since nothing in it awaits.
            if (m_SystemIO.FileExists(DatabaseFile))
            {
                Initialized?.Invoke();
                return true;
            }

            return false;
        }

       #region TableColumnListJoin
        private List<ColumnInfo> JoinTableColumnLists(List<ColumnInfo> currList, List<ColumnInfo> newList)
        {
            // Returns the entries of currList whose Name also appears in newList, in currList
            // order. For example, current [Id, Name, Age] and incoming [Name, Id, Extra] give [Id,
            // Name]; Age and Extra are dropped.
            return currList.Join(newList,
                        e1 => e1.Name,
                        e2 => e2.Name,
                        (e1, e2) => e1).ToList();
        }
        #endregion

        /// <summary>
        /// Copies the Empty Delta file into the current database given enough columns exist in both.
        /// </summary>
        /// <param name="tempFile"></param>
        public void MergeSqliteDBIntoCurrentDatabase(string tempFile, bool truncateExistingTable)
        {
            // When no connection is open, one is opened for the merge and closed again in finally;
            // an already open connection is left open.
            bool needsClose = false;
            if (m_CurrentDatabase == null)
            {
                needsClose = true;
                var initDBTask = Initialize(false);
                initDBTask.Wait();
            }
            //Attach the DB to be used
            var sCmd = m_CurrentDatabase.CreateCommand("ATTACH DATABASE ? AS TempFile", tempFile);
            sCmd.ExecuteNonQuery();

            // Every delete and insert below runs in one transaction, committed only after all
            // tables succeed.
            m_CurrentDatabase.BeginTransaction();
            // The incoming file is both attached, for INSERT ... SELECT, and opened on this second
            // read-only connection, which is used only to read its column lists.
            var tempDB = new SQLiteConnection(tempFile, SQLiteOpenFlags.ReadOnly, true);

            try
            {
                // Table names are read from both files; only tables present in both are merged,
                // and tables found only in the incoming file are ignored.
                var availableTableInTempFileList = m_CurrentDatabase.CreateCommand("SELECT name AS Name FROM TempFile.sqlite_master WHERE Type='table'").ExecuteQuery<TableName>();
                var currentDBTableList = m_CurrentDatabase.CreateCommand("SELECT name AS Name FROM sqlite_master WHERE Type='table'").ExecuteQuery<TableName>().Select(ct => ct.Name).ToList();
                // LostMeter and LostMeterRead are emptied whenever the current database has
                // LostMeter, regardless of truncateExistingTable and of whether the incoming file
                // holds those tables.
                if (currentDBTableList.Contains("LostMeter"))
                {
                    Logger.Default.Debug("Deleting all rows from LostMeter and LostMeterRead");
                    //Delete from all tables
                    m_CurrentDatabase.CreateCommand("DELETE FROM LostMeter").ExecuteNonQuery();
                    m_CurrentDatabase.CreateCommand("DELETE FROM LostMeterRead").ExecuteNonQuery();
                } 
                foreach (var ct in availableTableInTempFileList)
                {
                    //Check if tempfile contains the current DB table
                    if (currentDBTableList.Contains(ct.Name))
                    {
                        // SystemMessage is always replaced. Other tables keep their rows unless
                        // truncateExistingTable is set; otherwise incoming rows are appended, and
                        // a key clash fails the whole merge.
                        if (truncateExistingTable || ct.Name == nameof(SystemMessage))
                        {
                            Logger.Default.Debug("Deleting all rows from " + ct.Name);
                            //Delete from all tables
                            m_CurrentDatabase.CreateCommand("DELETE FROM " + ct.Name).ExecuteNonQuery();
                        }

                        //Get column info of both tables
                        var currTableColumnList = m_CurrentDatabase.GetTableInfo(ct.Name);
                        // Column lists from both sides let the insert name only shared columns, so
                        // extra or missing columns on either side do not break it.
                        var tempTableColumnList = tempDB.GetTableInfo(ct.Name);
                        //Get common columns
                        var commonTableColumnList = JoinTableColumnLists(currTableColumnList, tempTableColumnList);

                        Logger.Default.Debug("Inserting rows from " + ct.Name);
                        //Create comma seperated list
                        var commonTableColumns = "";
                        // Joins the names with commas and no trailing comma: [Id, Name, Age] gives
                        // "Id,Name,Age". A table with no shared columns is skipped entirely.
                        var i = 0;
                        //Basically the only reason this exists is so that we dont get an ending comma
                        if (commonTableColumnList.Count > 0)
                        {
                            do
                            {
                                commonTableColumns += commonTableColumnList[i].Name;
                                ++i;
                                if (i < commonTableColumnList.Count)
                                    commonTableColumns += ",";

                            } while (i < commonTableColumnList.Count);

                            // Columns not shared with the incoming table take their defaults in
                            // the current table.
                            var rowsInserted = m_CurrentDatabase.CreateCommand("INSERT INTO " + ct.Name + " (" + commonTableColumns + ") SELECT " + commonTableColumns + " FROM TempFile." + ct.Name).ExecuteNonQuery();
                            Logger.Default.Debug(string.Format("Inserted {0} rows from {1}. Rows inserted: {2}", rowsInserted, ct.Name, commonTableColumns));
                        }
                    }
                }

                // Commits, then checkpoints the write-ahead log through Flush, then runs ANALYZE
                // to refresh query-planner statistics.
                m_CurrentDatabase.Commit();

                Flush();

                // analyze for performance
                ExecuteNonQuery("ANALYZE");
            }
            catch (Exception e)
            {
                Logger.Default.Warn("Failed to merge database", e);
                // Rollback undoes every table's changes, including the LostMeter deletes, and the
                // exception is rethrown unchanged.
                m_CurrentDatabase.Rollback();
                throw;
            }
            finally
            {
                // Cleanup runs on both paths: the read-only connection is closed, TempFile is
                // detached, and a connection opened by this method is closed.
                tempDB.Close();
                sCmd = m_CurrentDatabase.CreateCommand("DETACH DATABASE 'TempFile'");
                sCmd.ExecuteNonQuery();
                if (needsClose)
                {
                    Close();
                }
            }
        }

        public int RemoveExpiredReads()
        {
            // Reads added before local midnight of yesterday are removed. Example: run at 10:00 on
            // the 5th, anything added before 00:00 on the 4th is deleted. The local cutoff is
            // compared in UTC ticks, as the column holds them.
            DateTime expiredTime = DateTime.Now.AddDays(-1).Date.ToUniversalTime();

            long expiredTicks = expiredTime.Ticks;

            // Returns the number of EndpointRead rows deleted.
            return ExecuteNonQuery("DELETE FROM EndpointRead WHERE DateAddedUtcTicks < ?", expiredTicks);
        }

        #endregion

        #region Delete Routes

        public void DeleteRoutes(List<RouteBaseInfo> routes)
        {
            // A null list is a no-op. Each entry is matched through GetRoute and deleted in its
            // own transaction, so a failure partway leaves earlier routes deleted and throws from
            // DeleteRoute.
            if (routes == null)
                return;
            foreach (var rbi in routes)
            {
                Route route = GetRoute(rbi);
                if (route != null)
                    DeleteRoute(route);
                else
                    Logger.Default.Warn("Could not find route " + rbi.DisplayId + " with Id " + rbi.Id + " and FileId " + rbi.FileId);
            }
        }

        public void PreserveUserDeletedRoutes(string databaseFileName)
        {
            bool needsClose = false;

            Logger.Default.Debug("Started to preserve user deleted routes after sync and delete comm session.");

            // Same open-if-needed and close-afterwards pattern as
            // MergeSqliteDBIntoCurrentDatabase.
            if (m_CurrentDatabase == null)
            {
                needsClose = true;
                var initDBTask = Initialize(false);
                initDBTask.Wait();
            }

             // Attach the merge DB file
             var sCmd = m_CurrentDatabase.CreateCommand("ATTACH DATABASE ? AS TempFile", databaseFileName);
             sCmd.ExecuteNonQuery();

             m_CurrentDatabase.BeginTransaction();
             var tempDB = new SQLiteConnection(databaseFileName, SQLiteOpenFlags.ReadOnly, true);

             try
             {

                   // Copies Route rows flagged as manually deleted from the attached file. The
                   // Commit right after ends the transaction, so these rows stay even if a later
                   // step fails and the catch rolls back.
                   var insertRoute = m_CurrentDatabase.CreateCommand($"INSERT INTO {nameof(Route)} SELECT * FROM TempFile.{nameof(Route)} WHERE IsRouteDeletedManual == '1'");
                   insertRoute.ExecuteNonQuery();
                   m_CurrentDatabase.Commit();

                   // Load all the local deleted routes
                   List<Route> localUserDeletedRoutes = GetWhere<Route>(rt => rt.IsRouteDeletedManual == true);
                   // The loop takes every locally flagged route, which includes the ones just
                   // copied and any that were flagged before this call.
                   foreach (var route in localUserDeletedRoutes)
                   {
                       foreach (var tableName in routeTables)
                       {
                              if (tableName != "Route")
                              {
                                     // Only tables whose incoming schema has a RouteId column, in
                                     // either of the two spellings the exact comparison accepts,
                                     // are copied; Route itself was handled above.
                                     if (tempDB.GetTableInfo(tableName).Any(x => x.Name.Equals("RouteId") || x.Name.Equals("RouteID")))
                                     {
                                            // Child rows are copied with SELECT *, so column order
                                            // must match between the two files.
                                            m_CurrentDatabase.CreateCommand("INSERT INTO " + tableName + " SELECT * FROM TempFile." + tableName + " WHERE RouteId=?", route.Id).ExecuteNonQuery();
                                     }
                              }
                       }
                   }
                   m_CurrentDatabase.Commit();

                   Flush();

                   // analyze for performance
                   ExecuteNonQuery("ANALYZE");
            }
            catch (Exception e)
            {
                   Logger.Default.Warn("Failed to merge user deleted route data into current database after Sync and Delete.", e);
                   m_CurrentDatabase.Rollback();
                   throw;
            }
            finally
            {
                tempDB.Close();
                sCmd = m_CurrentDatabase.CreateCommand("DETACH DATABASE 'TempFile'");
                sCmd.ExecuteNonQuery();
                if (needsClose)
                {
                    Close();
                }
                Logger.Default.Debug("Preserving user deleted routes after sync and delete comm session completed.");
            }

        }

        public void DeleteCompleteRoute(string routeId)
        {
            Logger.Default.Debug("Deleting all the data for the Route: " + routeId);
            // Only Id is set. DeleteRoute's SQL keys on Id alone, while its log lines and
            // load-profile file name use DisplayId and FileId, which stay null here.
            var route = new Route { Id = routeId };
            DeleteRoute(route);
        }
        #endregion

        #region RoleProfileSetting Replace
        /// <summary>
        /// Replaces the profile, role and setting data in the database with that of the database given.
        /// </summary>
        /// <param name="inputStream"></param>
        /// <returns></returns>
        public async Task ReplaceRolesProfileAndSettings(Stream inputStream)
        {
            try
            {
                // The incoming stream is written to TempFile; inputStream must support Seek,
                // because it is rewound to the start first.
                using (Stream fileStream = m_SystemIO.CreateStream(TempFile, FileMode.CreateNew, FileAccess.ReadWrite, FileShare.ReadWrite))
                {
                    inputStream.Seek(0, SeekOrigin.Begin);
                    await inputStream.CopyToAsync(fileStream);
                }

                // A second manager reads TempFile. Its EmptyDatabaseFile resolves to the same
                // empty.sqlite, which its Initialize requires to exist.
                var tempManager = new SqliteDatabaseManager(m_SystemIO, m_OSSettings);
                tempManager.DatabaseFile = TempFile;
                await tempManager.Initialize(false);
                // Opens this instance if it was closed; an open one is left as it is.
                await this.Initialize(false);

                // Each table is emptied and refilled separately, with no enclosing transaction, so
                // a failure partway leaves some tables replaced and others not.
                this.DeleteAll<AutoCommSessionParameters>();
                this.InsertAll(tempManager.GetAll<AutoCommSessionParameters>());

                this.DeleteAll<DataCollectorRole>();
                this.InsertAll(tempManager.GetAll<DataCollectorRole>());

                this.DeleteAll<DataCollectorProfile>();
                this.InsertAll(tempManager.GetAll<DataCollectorProfile>());

                this.DeleteAll<HandheldParameters>();
                this.InsertAll(tempManager.GetAll<HandheldParameters>());

                this.DeleteAll<DataCollector>();
                // SingleOrDefault throws when TempFile holds more than one DataCollector row; with
                // none, null is passed on to Insert.
                var dc = tempManager.GetAll<DataCollector>().SingleOrDefault();
                this.Insert(dc);

                tempManager.Close();
            }
            catch(Exception e)
            {
                Logger.Default.Error(e);
                throw;
            }
            finally
            {
                // TempFile is removed with retries on both paths, so the next call's write to
                // TempFile does not find a leftover file.
                await DeleteFileAsync(TempFile);
            }
        }
       #endregion
       #region File Operations
        /// <summary>
        /// Deletes the file at a path asynchronously, without throwing if it does not exist.
        /// If the file exists, supplies a few retries in case another process is currently using it
        /// </summary>
        /// <param name="path">The path to delete</param>
        /// <returns>A task that completes when the file is successfully deleted (but not when it does not exist)</returns>
        private async Task DeleteFileAsync(string path)
        {
            var success = false;
            // Each attempt calls FileDelete; a throw is logged and followed by a
            // DELETE_RETRY_DELAY_MS pause, including after the last attempt.
            for (var i = 0; i < MAX_DELETE_ATTEMPTS; i++)
            {
                try
                {
                    m_SystemIO.FileDelete(path);
                    success = true;
                    break;
                }
                catch (Exception e)
                {
                    Logger.Default.Warn($"Failed to delete file (Iteration {i})", e);
                    await Task.Delay(DELETE_RETRY_DELAY_MS);
                }
            }

            // Failure after all attempts is only logged; the task completes normally either way,
            // so callers cannot tell from it whether the file is gone.
            if (success)
            {
                Logger.Default.Info($"Deleted file '{path}'");
            }
            else
            {
                Logger.Default.Error($"Failed to delete file '{path}'");
            }
        }
       #endregion

        #region Miscellaneous Public Functions
        private void VacuumDatabase()
        {
            // VACUUM rewrites the whole file while holding the lock, so other threads using this
            // manager wait for it; the timing calls bracket it for performance logs.
            PerformanceTimingManager.Default.StartTiming("SqliteDatabaseManager.VacuumDatabase");

            lock (m_ThisLock)
            {
                m_CurrentDatabase.CreateCommand("VACUUM").ExecuteNonQuery();
            }
            PerformanceTimingManager.Default.FinishTiming("SqliteDatabaseManager.VacuumDatabase");
        }

        /// <summary>
        /// Replaces the profile, role and setting data in the database with that of the database given.
        /// </summary>
        /// <param name="tempManager"></param>
        private void ReplaceDataInOtherTables(SqliteDatabaseManager tempManager, bool pushOnly)
        {
            // Refreshes reference and settings tables from tempManager by emptying each table here
            // and inserting the other manager's rows, one table at a time with no enclosing
            // transaction.
            this.DeleteAll<EndpointTranslation>();
            this.InsertAll(tempManager.GetAll<EndpointTranslation>());

            this.DeleteAll<InstructionLocationCode>();
            this.InsertAll(tempManager.GetAll<InstructionLocationCode>());

            this.DeleteAll<SkipCode>();
            this.InsertAll(tempManager.GetAll<SkipCode>());

            this.DeleteAll<SurveyCode>();
            this.InsertAll(tempManager.GetAll<SurveyCode>());

            this.DeleteAll<SurveyResponseCode>();
            this.InsertAll(tempManager.GetAll<SurveyResponseCode>());

            this.DeleteAll<TroubleCode>();
            // For TroubleCode, ReadTypeCode and WandTranslation, InsertOrReplace is used, so rows
            // in tempManager that share a primary key collapse to the last one instead of failing
            // the insert.
            this.InsertOrReplaceAll(tempManager.GetAll<TroubleCode>());

            this.DeleteAll<ReadTypeCode>();
            this.InsertOrReplaceAll(tempManager.GetAll<ReadTypeCode>());

            this.DeleteAll<WandTranslation>();
            this.InsertOrReplaceAll(tempManager.GetAll<WandTranslation>());

            // Delete System Messages from database unless
            // we want to update system messages after a Push Only CS.
            if (!pushOnly)
            {
                this.DeleteAll<SystemMessage>();
                this.InsertAll(tempManager.GetAll<SystemMessage>());
            }

            this.DeleteAll<AutoCommSessionParameters>();
            this.InsertAll(tempManager.GetAll<AutoCommSessionParameters>());

            this.DeleteAll<DataCollectorRole>();
            this.InsertAll(tempManager.GetAll<DataCollectorRole>());

            this.DeleteAll<DataCollectorProfile>();
            this.InsertAll(tempManager.GetAll<DataCollectorProfile>());

            this.DeleteAll<HandheldParameters>();
            this.InsertAll(tempManager.GetAll<HandheldParameters>());

            this.DeleteAll<DataCollector>();
            // SingleOrDefault throws if tempManager holds more than one DataCollector row; with
            // none, null is inserted.
            var dc = tempManager.GetAll<DataCollector>().SingleOrDefault();
            this.Insert(dc);

            this.DeleteAll<SecureReadingKey>();
            this.InsertAll(tempManager.GetAll<SecureReadingKey>());

            this.DeleteAll<MeterTypeCode>();
            this.InsertAll(tempManager.GetAll<MeterTypeCode>());

            this.DeleteAll<ReadItem>();
            this.InsertAll(tempManager.GetAll<ReadItem>());

            this.DeleteAll<ReadItemList>();
            this.InsertAll(tempManager.GetAll<ReadItemList>());
        }

        private void UpdateUserRoleProfileNames(string fcsUserName, string roleName, string profileName)
        {
            lock (m_ThisLock)
            {
                // Sets RoleName and ProfileName on every User row whose FCSUserName matches; when
                // nothing matches, nothing changes.
                m_CurrentDatabase.CreateCommand("Update User Set RoleName = ?, ProfileName = ? Where FCSUserName = ?",
                                            roleName, profileName, fcsUserName).ExecuteScalar<int>();
            }
        }

        internal Route GetRoute(RouteBaseInfo rbi)
        {
            // Matches on FileId, Id and DisplayId together and ignores routes flagged
            // IsRouteDeletedManual. SingleOrDefault returns null for no match and throws if two
            // rows match.
            return GetWhere<Route>(x => x.FileId == rbi.FileId && x.Id == rbi.Id && x.DisplayId == rbi.DisplayId && x.IsRouteDeletedManual == false).SingleOrDefault();
        }

        internal void DeleteRoute(Route route)
        {
            lock (m_ThisLock)
            {
                Logger.Default.Info("Deleting route " + route.DisplayId + route.FileId + " " + route.Id);
                // All per-table deletes run in one transaction, keyed by RouteId (and Route itself
                // by Id), so a failure in any delete rolls all of them back.
                m_CurrentDatabase.BeginTransaction();

                try
                {
                    // Tables not named in this list, such as EndpointRead and the tracking tables,
                    // keep their rows.
                    m_CurrentDatabase.CreateCommand("DELETE FROM AdvancedAMRRead WHERE AdvancedAMRRead.RouteId = ? ", route.Id).ExecuteNonQuery();
                    m_CurrentDatabase.CreateCommand("DELETE FROM BadAuthResponse WHERE BadAuthResponse.RouteId = ? ", route.Id).ExecuteNonQuery();
                    m_CurrentDatabase.CreateCommand("DELETE FROM EndpointEventLog WHERE EndpointEventLog.RouteId = ? ", route.Id).ExecuteNonQuery();
                    m_CurrentDatabase.CreateCommand("DELETE FROM LeakSensorOutput WHERE LeakSensorOutput.RouteId = ? ", route.Id).ExecuteNonQuery();
                    m_CurrentDatabase.CreateCommand("DELETE FROM DemandResult WHERE DemandResult.RouteId = ? ", route.Id).ExecuteNonQuery();
                    m_CurrentDatabase.CreateCommand("DELETE FROM TotalDemandResult WHERE TotalDemandResult.RouteId = ? ", route.Id).ExecuteNonQuery();
                    m_CurrentDatabase.CreateCommand("DELETE FROM TOUDemandResult WHERE TOUDemandResult.RouteId = ? ", route.Id).ExecuteNonQuery();
                    m_CurrentDatabase.CreateCommand("DELETE FROM RegisterRead WHERE RegisterRead.RouteId = ? ", route.Id).ExecuteNonQuery();
                    m_CurrentDatabase.CreateCommand("DELETE FROM TotalEnergyRead WHERE TotalEnergyRead.RouteId = ? ", route.Id).ExecuteNonQuery();
                    m_CurrentDatabase.CreateCommand("DELETE FROM TOUEnergyRead WHERE TOUEnergyRead.RouteId = ? ", route.Id).ExecuteNonQuery();
                    m_CurrentDatabase.CreateCommand("DELETE FROM Photo WHERE Photo.RouteId = ? ", route.Id).ExecuteNonQuery();
                    m_CurrentDatabase.CreateCommand("DELETE FROM MeterSessionAdvancedAMR WHERE MeterSessionAdvancedAMR.RouteId = ? ", route.Id).ExecuteNonQuery();
                    m_CurrentDatabase.CreateCommand("DELETE FROM MeterSession WHERE MeterSession.RouteId = ? ", route.Id).ExecuteNonQuery();
                    m_CurrentDatabase.CreateCommand("DELETE FROM MeterSurveyInfo WHERE MeterSurveyInfo.RouteId = ? ", route.Id).ExecuteNonQuery();
                    m_CurrentDatabase.CreateCommand("DELETE FROM Meter WHERE Meter.RouteId = ? ", route.Id).ExecuteNonQuery();
                    m_CurrentDatabase.CreateCommand("DELETE FROM Customer WHERE Customer.RouteId = ? ", route.Id).ExecuteNonQuery();
                    m_CurrentDatabase.CreateCommand("DELETE FROM OpticalRead WHERE OpticalRead.RouteId = ? ", route.Id).ExecuteNonQuery();
                    m_CurrentDatabase.CreateCommand("DELETE FROM MeterSessionTOU WHERE MeterSessionTOU.RouteId = ? ", route.Id).ExecuteNonQuery();
                    m_CurrentDatabase.CreateCommand("DELETE FROM Route WHERE Route.Id = ? ", route.Id).ExecuteNonQuery();
                    m_CurrentDatabase.CreateCommand("DELETE FROM GGRDValveStatusOutput WHERE GGRDValveStatusOutput.RouteId = ? ", route.Id).ExecuteNonQuery();
                    m_CurrentDatabase.CreateCommand("DELETE FROM SecureSessionKey WHERE SecureSessionKey.RouteId = ? ", route.Id).ExecuteNonQuery();
                    m_CurrentDatabase.CreateCommand("DELETE FROM GenXIntervalData WHERE GenXIntervalData.RouteId = ? ", route.Id).ExecuteNonQuery();
                    m_CurrentDatabase.CreateCommand("DELETE FROM LeakSensorOutputReading WHERE LeakSensorOutputReading.RouteId = ? ", route.Id).ExecuteNonQuery();
                    m_CurrentDatabase.CreateCommand("DELETE FROM GenXIntervalConfig WHERE GenXIntervalConfig.RouteId = ? ", route.Id).ExecuteNonQuery();
                    m_CurrentDatabase.CreateCommand("DELETE FROM GenXRegisterRead WHERE GenXRegisterRead.RouteId = ? ", route.Id).ExecuteNonQuery();
                    m_CurrentDatabase.CreateCommand("DELETE FROM GenXScalarConfig WHERE GenXScalarConfig.RouteId = ? ", route.Id).ExecuteNonQuery();
                    m_CurrentDatabase.Commit();
                    Logger.Default.Info("Deleted route " + route.DisplayId + route.FileId);
                    //Delete Load Profile String
                    string loadProfileFileName = Path.Combine(this.WorkingDirectory, this.GetLoadProfileFileName(route));
                    // The load-profile archive sits in WorkingDirectory, named DisplayId + FileId
                    // + ".zip", and is removed only after the database commit.
                    if (m_SystemIO.FileExists(loadProfileFileName))
                    {
                        m_SystemIO.FileDelete(loadProfileFileName);
                        Logger.Default.Debug("Deleted Load profile data " + loadProfileFileName + " file.");
                    }
                }
                catch (Exception e)
                {
                    Logger.Default.Warn("Failed to delete completed route " + route.Id, e);
                    // Errors are logged, the transaction is rolled back, and a wrapped exception
                    // with a support message is thrown.
                    m_CurrentDatabase.Rollback();
                    throw new Exception(e.Message + Environment.NewLine + Environment.NewLine + "Unable to delete completed route." + Environment.NewLine + "Please contact your administrator for support.");
                }
            }
        }

        #endregion

        #region Backup/Restore

        public void RestoreLatestBackup()
        {
            // Only a backup made by Backup in this instance can be restored. The connection is
            // closed before the copy and left closed afterwards, and the backup file is deleted
            // once copied.
            if (!string.IsNullOrEmpty(m_LastBackupFile))
            {
                Close();
                m_SystemIO.FileCopy(m_LastBackupFile, DatabaseFile, true);
                m_SystemIO.FileDelete(m_LastBackupFile);
            }
        }

        public async Task<string> Backup()
        {
            // Only .sqlite files in the backup folder are counted.
            List<string> backupFiles = m_SystemIO.DirectoryGetFiles(BackupDirectory, "*.sqlite").ToList();
            // Only one file is pruned per call: with MaximumBackups 5 and five backups present,
            // the oldest goes and the new one brings the count back to five.
            if (backupFiles.Count >= MaximumBackups)
            {
                DeleteOldestBackup(backupFiles);
            }

            // Closed before copying and reopened by Initialize below, which repeats the file
            // checks and raises Initialized.
            Close();

            string backupFileName = Path.Combine(BackupDirectory, GetBackupFileName());

            m_SystemIO.FileCopy(DatabaseFile, backupFileName);

            // Remembered for RestoreLatestBackup; it stays set even if reopening below returns
            // false.
            m_LastBackupFile = backupFileName;

            // Reopened with default arguments, so the schema is not updated here.
            await Initialize();

            return backupFileName;
        }

        private void SetCurrentDataBase()
        {
            // Nothing happens when the file is missing, and the connection stays null.
            if(m_SystemIO.FileExists(DatabaseFile))
            {
                // Reopening the same path is logged and ignored. A different open path throws
                // InvalidOperationException, so Close must come first when switching files.
                if(m_CurrentDatabase != null && m_CurrentDatabase.DatabasePath == DatabaseFile)
                {
                    Logger.Default.Warn("Call to open database when it is already open?!?");
                    return;
                }
                else if(m_CurrentDatabase!= null && m_CurrentDatabase.DatabasePath != DatabaseFile)
                {
                    string err = "Switching current database to another database without closing!!";
                    Logger.Default.Error(err);
                    throw new InvalidOperationException(err);
                }

                // FullMutex makes SQLite serialize use of this connection, in addition to
                // m_ThisLock.
                m_CurrentDatabase = new SQLiteConnection(
                    DatabaseFile,
                    SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex,
                    true);

                // ANALYZE refreshes planner statistics on every open.
                m_CurrentDatabase.CreateCommand("ANALYZE").ExecuteNonQuery();
                // Changing a pragma value returns the value set, gobble it and ignore it

                m_CurrentDatabase.CreateCommand("PRAGMA journal_mode = WAL").ExecuteScalar<string>();
                // With WAL on, Flush's wal_checkpoint(TRUNCATE) is what folds the log back into
                // the main file.
                m_CurrentDatabase.CreateCommand("PRAGMA synchronous = NORMAL").ExecuteScalar<int>();

                // The empty template is opened briefly to run ANALYZE on it too, then closed by
                // the using block. The Create flag would create it if absent, though Initialize
                // checks that it exists first.
                using (var tempDb = new SQLiteConnection(EmptyDatabaseFile, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex, true))
                {
                    tempDb.CreateCommand("ANALYZE").ExecuteNonQuery();
                }
            }
        }

        private void DeleteOldestBackup(List<string> backupFiles)
        {
            // Oldest means smallest SaveTime; on a tie the first such file in backupFiles order is
            // deleted. An empty list makes Min throw, which can only happen from Backup when
            // MaximumBackups is zero or less.
            List<DateTimeFile> dateTimes = backupFiles.Select(x => new DateTimeFile(x)).ToList();
            var oldestFileDateTime = dateTimes.Min(x => x.SaveTime);
            var oldestFile = dateTimes.First(x => x.SaveTime == oldestFileDateTime);
            m_SystemIO.FileDelete(oldestFile.FileName);
        }

        #endregion

        public async Task UpdateTablesFromEmptyDatabase()
        {
            Logger.Default.Info("UpdateTablesFromEmptyDatabase: Start");
            // Update the current version's schema
            IDatabaseManager emptyDatabaseManager = new SqliteDatabaseManager(m_SystemIO, m_OSSettings);
            ((SqliteDatabaseManager)emptyDatabaseManager).DatabaseFile = EmptyDatabaseFile;
            // The second manager targets the empty template, whose derived EmptyDatabaseFile is
            // itself, so its Initialize checks pass whenever the template exists.
            await emptyDatabaseManager.Initialize(false);
            lock (m_ThisLock)
            {
                Logger.Default.Info("UpdateTablesFromEmptyDatabase: Beginning Transaction");
                // User and FeatureFlag are replaced wholesale from the template inside one
                // transaction on the current connection, which must already be open.
                m_CurrentDatabase.BeginTransaction();
                //Delete tables that are known to require data replacements
                Logger.Default.Info($"UpdateTablesFromEmptyDatabase: Deleting {m_CurrentDatabase.Table<User>().Count()} users from {DatabaseFile}");
                m_CurrentDatabase.DeleteAll<User>();
                Logger.Default.Info($"UpdateTablesFromEmptyDatabase: Deleting {m_CurrentDatabase.Table<FeatureFlag>().Count()} feature flags from {DatabaseFile}");
                m_CurrentDatabase.DeleteAll<FeatureFlag>();
                // Row counts are logged before the delete and after the insert, so the log shows
                // how many users and flags were swapped.
                int insertedRowCount = m_CurrentDatabase.InsertAll(emptyDatabaseManager.GetAll<User>());
                Logger.Default.Info($"UpdateTablesFromEmptyDatabase: Added {insertedRowCount} users to {DatabaseFile}");
                insertedRowCount = m_CurrentDatabase.InsertAll(emptyDatabaseManager.GetAll<FeatureFlag>());
                Logger.Default.Info($"UpdateTablesFromEmptyDatabase: Added {insertedRowCount} feature flags to {DatabaseFile}");
                m_CurrentDatabase.Commit();
                Logger.Default.Info(" UpdateTablesFromEmptyDatabase: Transaction Complete");
                emptyDatabaseManager.Close();
                Logger.Default.Info("UpdateTablesFromEmptyDatabase: End");
            }
        }

        public async Task DeleteDatabase()
        {
            if (m_SystemIO.FileExists(DatabaseFile))
            {
                // Closed first so the file is not held open during deletion. Both deletions retry
                // and never throw, and the manager is left closed.
                Close();
                await DeleteFileAsync(DatabaseFile);
            }

            // The template is deleted too; Initialize returns false until it is provided again.
            if (EmptyDatabaseExists)
            {
                await DeleteFileAsync(EmptyDatabaseFile);
            }
        }

        public bool EmptyDatabaseExists
        {
            get
            {
                return m_SystemIO.FileExists(EmptyDatabaseFile);
            }
        }

        #region Generate Delta Database

        private bool HasNonRouteData()
        {
            lock (m_ThisLock)
            {
                // The non-short-circuit | runs both counts; any row in either table counts as
                // non-route data.
                return m_CurrentDatabase.Table<UserStatistics>().Count() > 0 | m_CurrentDatabase.Table<LostMeter>().Count() > 0;
            }
        }

        public string GenerateDeltaDatabase(IEnumerable<RouteBaseInfo> routesToUnload, CommunicationSessionTypes sessionType)
        {
            PerformanceTimingManager.Default.StartTiming("SqliteDatabaseManager.CreateDeltaDatabase");

            // A fresh GUID name with no extension in WorkingDirectory, so this delta does not
            // collide with earlier ones.
            string deltaFile = Path.Combine(this.WorkingDirectory, Guid.NewGuid().ToString());

            if (m_SystemIO.FileExists(deltaFile))
                m_SystemIO.FileDelete(deltaFile);

            bool deltaDBHasData = false;

            // routesToUnload is enumerated once into Ids; an empty list skips extraction and
            // returns null.
            var routeIds = routesToUnload.Select(e => e.Id).ToList();

            if (routeIds.Count > 0)
            {
                // Because the flag starts false, this amounts to taking ExtractRouteToFile's
                // result; exceptions from extraction propagate to the caller.
                deltaDBHasData |= deltaDBHasData | ExtractRouteToFile(routeIds, deltaFile, sessionType);
            }

            // A delta with no rows to send is deleted and null is returned in its place.
            if (!deltaDBHasData)
            {
                m_SystemIO.FileDelete(deltaFile);
                deltaFile = null;
            }

            PerformanceTimingManager.Default.FinishTiming("SqliteDatabaseManager.CreateDeltaDatabase");

            return deltaFile;
        }

        /// <summary>
        /// Creates a delta database holding either all route data or the data updated within the given time window
        /// </summary>
        /// <returns>The delta database file, or null when there is nothing to send</returns>
        public string GenerateDeltaDatabase(bool includeAllRoutes, bool includeEndpointReads, DateTime deltaTimeStart, DateTime deltaTimeEnd, CommunicationSessionTypes sessionType)
        {
            PerformanceTimingManager.Default.StartTiming("SqliteDatabaseManager.CreateDeltaDatabase");

            string deltaFile = Path.Combine(this.WorkingDirectory, Guid.NewGuid().ToString());

            if (m_SystemIO.FileExists(deltaFile))
                m_SystemIO.FileDelete(deltaFile);

            bool deltaDBHasData = false;

            // When includeAllRoutes is set, the whole database minus the nonrouteTables is sent,
            // but only if routes, endpoint reads, user statistics or lost meters exist; otherwise
            // no file is made and null is returned.
            if (includeAllRoutes)
            {
                // Both tables are loaded in full only to test whether they hold rows.
                var routes = this.GetAll<Route>();
                var endPointReads = this.GetAll<EndpointRead>();

                bool routesHaveData = routes.Count() > 0;
                bool endPointReadsHaveData = endPointReads.Count() > 0;
                bool nonRouteHaveData = HasNonRouteData();

                if (routesHaveData || nonRouteHaveData || endPointReadsHaveData)
                {
                    // This path closes the connection and leaves it closed. includeEndpointReads
                    // and the time window are not used here; CreateDeltaDatabase decides about
                    // EndpointRead from AddBufferedReadsUnattended.
                    CreateDeltaDatabase(deltaFile, sessionType);
                    deltaDBHasData = true;
                }
            }
            else
            {
                // Windowed path: returns false instead of throwing when extraction fails.
                deltaDBHasData = ExtractUpdatedDataToFile(deltaFile, includeEndpointReads, deltaTimeStart, deltaTimeEnd);
            }

            if (!deltaDBHasData)
            {
                m_SystemIO.FileDelete(deltaFile);
                Logger.Default.Debug("Delta DB File for background sync deleted.");
            }

            PerformanceTimingManager.Default.FinishTiming("SqliteDatabaseManager.CreateDeltaDatabase");
            return deltaDBHasData ? deltaFile : null;
        }

        #endregion

        #region CRUD and Utility methods

        public void Flush()
        {
            Logger.Default.Debug("Flushing Database");
            try
            {
                lock (m_ThisLock)
                {
                    if (m_CurrentDatabase != null)
                    {
                        // wal_checkpoint returns one row whose first column is 1 when the
                        // checkpoint could not finish because the database was busy; TRUNCATE also
                        // empties the log file when it does finish. ExecuteScalar re-enters
                        // m_ThisLock, which is allowed on the same thread.
                        int rollback = this.ExecuteScalar<int>("PRAGMA wal_checkpoint(TRUNCATE)");
                        if (rollback == 1)
                        {
                            Logger.Default.Warn("Failed to flush write ahead log, database is busy.");
                        }
                    }
                    else
                    {
                        // A closed database is only logged as a warning, not treated as an error.
                        Logger.Default.Warn("Failed to flush write ahead log, database is not open.");
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Default.Error("Failed to flush database", e);
                throw;
            }
        }

        /// <summary>
        /// This and the wrappers below each hold m_ThisLock for a single sqlite-net call and
        /// require an open connection; with m_CurrentDatabase null they throw
        /// NullReferenceException.
        /// </summary>
        public T ExecuteScalar<T>(string query)
        {
            lock (m_ThisLock)
            {
                return m_CurrentDatabase.ExecuteScalar<T>(query);
            }
        }

        public int Update(object obj)
        {
            lock (m_ThisLock)
            {
                return m_CurrentDatabase.Update(obj);
            }
        }

        /// <summary>
        /// With runInTransaction true, sqlite-net wraps the batch so the update applies to all
        /// objects or none.
        /// </summary>
        public int UpdateAll(System.Collections.IEnumerable objects, bool runInTransaction = true)
        {
            lock (m_ThisLock)
            {
                return m_CurrentDatabase.UpdateAll(objects, runInTransaction);
            }
        }
        

        public int DeleteAll<T>()
        {
            lock (m_ThisLock)
            {
                return m_CurrentDatabase.DeleteAll<T>();
            }
        }

        public T Get<T>(object pk) where T : new()
        {
            lock (m_ThisLock)
            {
                return m_CurrentDatabase.Get<T>(pk);
            }
        }

        public int Delete(object objectToDelete)
        {
            lock (m_ThisLock)
            {
                return m_CurrentDatabase.Delete(objectToDelete);
            }
        }

        /// <summary>
        /// sqlite-net's TableQuery translates the predicate into a SQL WHERE clause, so it may use
        /// only expressions that TableQuery can translate.
        /// </summary>
        public int Delete<T>(Expression<Func<T, bool>> predExpr)
            where T : new()
        {
            lock (m_ThisLock)
            {
                return m_CurrentDatabase.Table<T>().Delete(predExpr);
            }
        }

        public List<T> GetAll<T>() where T : new()
        {
            lock (m_ThisLock)
            {
                return m_CurrentDatabase.Table<T>().ToList();
            }
        }

        /// <summary>
        /// The lock covers only building the query; the query itself runs later, when enumerated,
        /// outside m_ThisLock.
        /// </summary>
        public TableQuery<T> Table<T>() where T : new()
        {
            lock (m_ThisLock)
            {
                return m_CurrentDatabase.Table<T>();
            }
        }

        public int Insert(object obj)
        {
            lock (m_ThisLock)
            {
                return m_CurrentDatabase.Insert(obj);
            }
        }

        public int InsertAll(System.Collections.IEnumerable objects, bool runInTransaction = true)
        {
            lock (m_ThisLock)
            {
                return m_CurrentDatabase.InsertAll(objects, runInTransaction);
            }
        }

        /// <summary>
        /// Each item is written by its own InsertOrReplace call, with no transaction around the
        /// loop, so a failure leaves earlier items written.
        /// </summary>
        public void InsertOrReplaceAll(IEnumerable objects)
        {
            lock (m_ThisLock)
            {
                foreach (var item in objects)
                {
                    m_CurrentDatabase.InsertOrReplace(item);
                }
            }
        }

        /// <summary>
        /// Arguments bind to the ? placeholders in cmdText in order.
        /// </summary>
        public int ExecuteNonQuery(string cmdText, params object[] args)
        {
            lock (m_ThisLock)
            {
                return m_CurrentDatabase.CreateCommand(cmdText, args).ExecuteNonQuery();
            }
        }

        public int GetCount(string cmdText, params object[] args)
        {
            lock (m_ThisLock)
            {
                return m_CurrentDatabase.CreateCommand(cmdText, args).ExecuteScalar<int>();
            }
        }

        public DateTime GetDateTime(string cmdText)
        {
            lock (m_ThisLock)
            {
                    // Reads a scalar of ticks and wraps it in a DateTime of Unspecified kind; 0
                    // gives DateTime.MinValue.
                    return new DateTime(m_CurrentDatabase.CreateCommand(cmdText).ExecuteScalar<long>());
            }
        }

            public List<T> Query<T>(string query, params object[] args) where T : new()
        {
            lock (m_ThisLock)
            {
                return m_CurrentDatabase.Query<T>(query, args);
            }
        }

        public List<T> GetWhere<T>(Expression<Func<T, bool>> predExpr)
            where T : new()
        {
            lock (m_ThisLock)
            {
                return m_CurrentDatabase.Table<T>().Where(predExpr).ToList();
            }
        }

        public bool Any<T>(Expression<Func<T, bool>> predExpr)
            where T : new()
        {
            lock (m_ThisLock)
            {
                // Stops at the first matching row instead of counting them all.
                return m_CurrentDatabase.Table<T>().FirstOrDefault(predExpr)!=null;
            }
        }

        public int GetCount<T>() where T : new()
        {
            lock (m_ThisLock)
            {
                return m_CurrentDatabase.Table<T>().Count();
            }
        }

        public int GetCount<T>(Expression<Func<T, bool>> predExpr) where T : new()
        {
            lock (m_ThisLock)
            {
                return m_CurrentDatabase.Table<T>().Count(predExpr);
            }
        }
        #endregion

        public void Close()
        {
            if (m_CurrentDatabase != null)
            {
                // Closing fires before the connection closes and outside the lock, so handlers can
                // still use the database. Calling Close when already closed does nothing.
                Closing?.Invoke();
                lock (m_ThisLock)
                {
                    m_CurrentDatabase.Close();
                }

                // Nulling the field turns IsInitialized false and lets SetCurrentDataBase open a
                // different file next.
                m_CurrentDatabase = null;
            }
        }

        internal string GetLoadProfileFileName(RouteBaseInfo route)
        {
            return this.GetLoadProfileFileName(route.DisplayId, route.FileId);
        }

        internal string GetLoadProfileFileName(Route route)
        {
            return this.GetLoadProfileFileName(route.DisplayId, route.FileId);
        }

        internal string GetLoadProfileFileName(string displayId, string fileId)
        {
            // Plain concatenation: DisplayId "R12" and FileId "F3" give "R12F3.zip", and null
            // parts count as empty.
            return displayId + fileId + ".zip";
        }

        private string GetBackupFileName()
        {
            // Fourteen digits of local time, year through second, formatted with the invariant
            // culture; two backups in the same second get the same name.
            return DateTime.Now.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture) + ".sqlite";
        }

        public bool IsInitialized
        {
            get
            {
                // True only while a connection object exists; it does not check that the file is
                // still on disk.
                return m_CurrentDatabase != null;
            }
        }

        /// <summary>
        /// Both events start with an empty handler, so they are never null and can be raised with
        /// no subscribers.
        /// </summary>
        public event Action Initialized = () => { };
        public event Action Closing = () => { };
        #endregion
    }
}
