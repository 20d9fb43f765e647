using Galrivan.Mobile.Common.Enumerations;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Galrivan.Mobile.Common.DataStructures;

namespace Galrivan.Mobile.Common.Repository
{
    /// <summary>
    /// Single access point to the local SQLite database: schema set-up, queries, route merge and
    /// delete, and backups.
    /// </summary>
    public interface IDatabaseManager
    {
        /// <summary>
        /// Database initialization finished event.
        /// </summary>
        event Action Initialized;

        /// <summary>
        /// Database closing event.
        /// </summary>
        event Action Closing;

        /// <summary>
        /// Initializes the database.
        /// </summary>
        /// <returns>True if the database was created otherwise false.</returns>
        bool Initialize(bool updateSchema);

        /// <summary>
        /// Replaces the working database with the newest backup in BackupDirectory.
        /// </summary>
        void RestoreLatestBackup();

        /// <summary>
        /// Deletes the stored reads taken by the active reader.
        /// </summary>
        void DeleteActiveReades();

        /// <summary>
        /// Gets the working file in use for the database.
        /// </summary>
        string DatabaseFile { get; }

        /// <summary>
        /// The path to temp.sqlite
        /// </summary>
        string EmptyDatabaseFile { get; }

        /// <summary>
        /// Gets the working directory of the database.
        /// </summary>
        string WorkingDirectory { get; }

        /// <summary>
        /// Whether the EmptyDatabase (temp.sqlite) exists.
        /// </summary>
        bool EmptyDatabaseExists { get; }

        /// <summary>
        /// A Flag returning whether database is in a transaction.
        /// </summary>
        bool IsInTransaction { get; }

        /// <summary>
        /// A Flag returning whether database is initialized.
        /// </summary>
        bool IsInitialized { get; }

        /// <summary>
        /// Brings the working schema in line with the empty database file (EmptyDatabaseFile),
        /// which serves as the schema template.
        /// </summary>
        void UpdateTablesFromEmptyDatabase();

        /// <summary>
        /// Builds a separate database file holding only the data of the given routes and returns
        /// its path, so it can be sent without the full database.
        /// </summary>
        string GenerateDeltaDatabase(IEnumerable<RouteBaseInfo> routesToUnload, CommunicationSessionTypes sessionTyp);

        /// <summary>
        /// Builds a delta file limited to the time window from deltaTimeStart to deltaTimeEnd, with
        /// flags choosing whether all routes and the endpoint reads are included.
        /// </summary>
        string GenerateDeltaDatabase(bool includeAllRoutes, bool includeEndpointReads, DateTime deltaTimeStart, DateTime deltaTimeEnd, CommunicationSessionTypes sessionType = CommunicationSessionTypes.BackGroundSync);

        #region Select

        /// <summary>
        /// Executes an SQLite query that executes a single value.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="query"></param>
        /// <returns></returns>
        T ExecuteScalar<T>(string query);

        /// <summary>
        /// Returns the count of rows returned from the passed in query.
        /// </summary>
        /// <param name="cmdText">String query, may include parameterized place holders "?"</param>
        /// <param name="args">Parameters to use in the cmdText.</param>
        /// <returns>Number of rows returned from the passed in query.</returns>
        int GetCount(string cmdText, params object[] args);

        /// <summary>
        /// Returns row count of the passed in type.
        /// </summary>
        /// <typeparam name="T">Type you want to count records of.</typeparam>
        /// <returns>Number of rows for the table Type passed in.</returns>
        int GetCount<T>() where T : new();

        /// <summary>
        /// Returns count based on a predicate expression.
        /// </summary>
        /// <typeparam name="T">Type you want to count records of.</typeparam>
        /// <param name="predExpr">LINQ predicate expression.</param>
        /// <returns>The number of rows returned from the LINQ predicate expression.</returns>
        int GetCount<T>(Expression<Func<T, bool>> predExpr) where T : new();

        /// <summary>
        /// Will return a DateTime value from a SQLite function or Expression that returns DateTime or a single string value.
        /// </summary>
        /// <param name="cmdText">SQLite String query, may include parameterize place holders "?"</param>
        /// <returns></returns>
        DateTime GetDateTime(string cmdText);

        /// <summary>
        /// Retrieves a single row by Type of object and Primary key value it represents.
        /// </summary>
        /// <typeparam name="T">Type you would like returned as a single row.</typeparam>
        /// <param name="pk">Primary Key value.</param>
        /// <returns>Object of type T.</returns>
        T Get<T>(object pk) where T : new();

        /// <summary>
        /// Gets all rows of type T.
        /// </summary>
        /// <typeparam name="T">Type you would like to return all rows for.</typeparam>
        /// <returns>Collection of objects of type T.</returns>
        List<T> GetAll<T>() where T : new();

        /// <summary>
        /// Returns collection of objects belonging the the type T that match LINQ predicate expression cretieria.
        /// </summary>
        /// <typeparam name="T">Type you would like to return objects of.</typeparam>
        /// <param name="predExpr">LINQ predicate expression.</param>
        /// <returns>List of objects of type T.</returns>
        List<T> GetWhere<T>(Expression<Func<T, bool>> predExpr) where T : new();

        /// <summary>
        /// Returns True if rows exist that meet the LINQ predicate expression passed in.
        /// </summary>
        /// <typeparam name="T">Type you would like to return objects of.</typeparam>
        /// <param name="predExpr">LINQ predicate expression.</param>
        /// <returns>True if any matching rows exist.</returns>
        bool Any<T>(Expression<Func<T, bool>> predExpr) where T : new();

        /// <summary>
        /// An open-ended query that is database dependent. Can be any valid SQLite query. Allows you to pass a SQLlite query and pass in parameters, returns a list of object T.
        /// </summary>
        /// <typeparam name="T">Type you would like to return objects of.</typeparam>
        /// <param name="query">SQLite valid query string.</param>
        /// <param name="args">Arguments</param>
        /// <returns>List of objects of type T.</returns>
        List<T> Query<T>(string query, params object[] args) where T : new();

        #endregion

        #region Update, Insert, Delete

        /// <summary>
        /// Updates the object by using it's Primary Key to determine what record needs updated in the database.
        /// </summary>
        /// <param name="obj">Object you would like to update in the database.</param>
        /// <returns>Count of records updated.</returns>
        int Update(object obj);

        /// <summary>
        /// Executes an update command for every object that is in the collection.
        /// </summary>
        /// <param name="objects">Object belonging to the meter classes.</param>
        /// <param name="runInTransaction">Flag to indicate if operation needs to be ran within a transaction.</param>
        /// <returns>Number of records updated.</returns>
        int UpdateAll(System.Collections.IEnumerable objects, bool runInTransaction = true);

        /// <summary>
        /// Inserts an Object into the database.
        /// </summary>
        /// <param name="obj">Object you would like to be inserted into the database.</param>
        /// <returns>Number of records inserted.</returns>
        int Insert(object obj);

        /// <summary>
        /// Inserts a collection of entity objects into the database.
        /// </summary>
        /// <param name="objects">Collection of objects.</param>
        /// <param name="runInTransaction">Flag to indicate if all inserts should be done within a transaction.</param>
        /// <returns>Number of records inserted.</returns>
        int InsertAll(System.Collections.IEnumerable objects, bool runInTransaction = true);

        /// <summary>
        /// Inserts a collection of entity objects into the database, or replaces them if they exist.
        /// </summary>
        /// <param name="objects">Collection of objects.</param>
        void InsertOrReplaceAll(System.Collections.IEnumerable objects);

        /// <summary>
        /// Deletes all records of type T.
        /// </summary>
        /// <typeparam name="T">Type you would like to delete all rows of.</typeparam>
        /// <returns>Number of records deleted.</returns>
        int DeleteAll<T>();

        /// <summary>
        /// Deletes a single record by passing in the type to delete.
        /// </summary>
        /// <param name="objectToDelete">Object you would like to delete.</param>
        /// <returns>Number of records deleted.</returns>
        int Delete(object objectToDelete);

        /// <summary>
        /// Deletes the records that match the LINQ predicate expression.
        /// </summary>
        /// <typeparam name="T">Class to derive the table name.</typeparam>
        /// <param name="predExpr">LINQ predicate expression.</param>
        /// <returns>Number of records deleted.</returns>
        int Delete<T>(Expression<Func<T, bool>> predExpr) where T : new();

        /// <summary>
        /// Runs a statement that returns no rows, such as an update or delete, and returns the
        /// affected row count. Pass values as "?" arguments, not by building them into cmdText.
        /// </summary>
        int ExecuteNonQuery(string cmdText, params object[] args);
        #endregion

        #region Misc

        /// <summary>
        /// Closes the connection to the database.
        /// </summary>
        void Close();

        /// <summary>
        /// Flushes transaction queue and closes database if an error occurs.
        /// </summary>
        void Flush();

        /// <summary>
        /// Deletes the database.
        /// </summary>
        /// <returns>Task.</returns>
        Task DeleteDatabase();

        /// <summary>
        /// Copies the tables from tempFile into the working database. truncateExistingData clears
        /// the current rows first; replace decides whether rows with a matching key are
        /// overwritten.
        /// </summary>
        void MergeSqliteDBIntoCurrentDatabase(string tempFile, bool truncateExistingData, bool replace = false);

        /// <summary>
        /// Keeps the routes now loaded when tempFile is merged in, so they are not lost.
        /// </summary>
        void PreserveCurrentRoutes(string tempFile);

        /// <summary>
        /// Both remove reads and return how many rows were deleted.
        /// </summary>
        int RemoveExpiredReads();
        int RemoveOORReads();
        /// <summary>
        /// Two overloads: one takes route records, the other route ids.
        /// </summary>
        void DeleteRoutes(List<RouteBaseInfo> routes);
        void DeleteRoutes(List<string> routeGUIDS);
        /// <summary>
        /// Removes one route together with the data tied to it.
        /// </summary>
        void DeleteCompleteRoute(string routeId);
        /// <summary>
        /// Keeps routes the user already deleted from coming back when the given database file is
        /// merged.
        /// </summary>
        void PreserveUserDeletedRoutes(string databaseFileName);
        /// <summary>
        /// Marks these routes as deleted.
        /// </summary>
        void MarkFilesDeleted(List<RouteBaseInfo> routesToDelete);
        /// <summary>
        /// Returns the routes offered to the user for deletion.
        /// </summary>
        List<RouteBaseInfo> GetRouteInfoForDelete();

        /// <summary>
        /// Exposes the underlying SQLite table query for type T.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        TableQuery<T> Table<T>() where T : new();


        #endregion Misc
        #region Database Backup functions

        /// <summary>
        /// Back up the current database.
        /// </summary>
        /// <param name="retainDays">Number of days to keep the backups</param>
        /// <param name="backupFN">Filename of backup. If this is not empty then retainDays is ignored.</param>
        /// <returns>full path to backup file</returns>
        string Backup(int retainDays, string backupFN);
        /// <summary>
        /// Backs up load profile data into the named file, with the same retention rule as Backup.
        /// </summary>
        void BackupLPD(int retainDays, string backupLPD);
        /// <summary>
        /// Writes only the given routes into backupFN and returns a count, presumably the number of
        /// routes written.
        /// </summary>
        int BackupRoutes(CommunicationSessionTypes sessionType, string backupFN, List<RouteBaseInfo> routesToUnload);

        /// <summary>
        /// Restores a single route from a backup file without replacing the rest of the database.
        /// </summary>
        void RestoreRoute(string tempFile, string routeID);

        /// <summary>
        /// Deletes backups past the retention rules so that no more than MaximumBackups remain.
        /// </summary>
        void CleanUpBackupFolder();

        /// <summary>
        /// Where the database is backed up to.
        /// </summary>
        string BackupDirectory { get; }

        /// <summary>
        /// How many database backups to keep
        /// </summary>
        int MaximumBackups { get; }
        #endregion
    }
}
