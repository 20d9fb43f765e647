using Galrivan.Mobile.Common.DataStructures;
using Galrivan.Mobile.Common.Enumerations;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq.Expressions;
using System.Threading.Tasks;
using SQLite;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Interfaces
{
    /// <summary>
    /// Contract for the local SQLite store: schema setup, backups and restores, delta databases for
    /// upload, generic row access by type, and route cleanup.
    /// </summary>
    public interface IDatabaseManager
    {

        /// <summary>
        /// Raised once the database is ready for use, so subscribers can load data that depends on
        /// an open connection.
        /// </summary>
        event Action Initialized;

        /// <summary>
        /// Raised before the connection is torn down, giving subscribers a chance to flush or stop
        /// work that still uses the database.
        /// </summary>
        event Action Closing;

        /// <summary>
        /// Verifies that the necessary directories associated with the database exist then creates the database schema if it doesn't already exist.
        /// </summary>
        Task<bool> Initialize ( bool updateSchema );

        /// <summary>
        /// Backs up the current database to the time-stamped file name.
        /// </summary>
        /// <remarks>This method also performs database-specific actions such as checkpointing the db so that we can to file-based backups of it.</remarks>
        /// <returns>The file name of the created database backup.</returns>
        Task<string> Backup ();

        /// <summary>
        /// Delete the primary database file and restores the latest backup.
        /// </summary>
        void RestoreLatestBackup ();

        /// <summary>
        /// Deletes active reads tables in the database.
        /// </summary>
        void DeleteActiveReades ();

        /// <summary>
        /// Full file name for SQLite database.
        /// </summary>
        string DatabaseFile { get; }

        /// <summary>
        /// Full file name for SQLite database.
        /// </summary>
        string EmptyDatabaseFile { get; }

        /// <summary>
        /// Directory for SQLite database working directory.
        /// </summary>
        string WorkingDirectory { get; }

        /// <summary>
        /// Directory for SQLite database backups.
        /// </summary>
        string BackupDirectory { get; }

        /// <summary>
        /// Maximum number of database backups to be retained.
        /// </summary>
        int MaximumBackups { get; }

        /// <summary>
        /// Indicates whether there is an empty database file.
        /// </summary>
        bool EmptyDatabaseExists { get; }

        /// <summary>
        /// True while a transaction is open, so callers can avoid starting a nested transaction or
        /// closing mid-write.
        /// </summary>
        bool IsInTransaction { get; }

        /// <summary>
        /// Indicates whether or not the dataase has been initialized.
        /// </summary>
        bool IsInitialized { get; }

        /// <summary>
        /// Brings the tables of the working database in line with the empty template database file
        /// named by EmptyDatabaseFile.
        /// </summary>
        Task UpdateTablesFromEmptyDatabase ();

        /// <summary>
        /// Replaces the roles, profile, settings and data collector tables from a SQLite stream.
        /// </summary>
        Task ReplaceRolesProfileAndSettings ( Stream inputStream );

        /// <summary>
        /// Generates a delta database containing the specified routes.
        /// </summary>
        /// <remarks>
        ///     This does not assume that the mutex is already taken since we push this
        ///     down into the iOS implementation for easy asynchronous calls.  This
        ///     method will lock the mutex while processing the request.
        /// </remarks>
        /// <param name="routesToUnload">The routes to be included in the delta database.</param>
        /// <returns>The filename of the generated delta database file.</returns>
        string GenerateDeltaDatabase ( IEnumerable<RouteBaseInfo> routesToUnload, CommunicationSessionTypes sessionType );

        /// <summary>
        /// Generates a delta database containing based on dates and endpoint read flag.
        /// </summary>
        /// <param name="includeAllRoutes">if set to <c>true</c> [include all routes].</param>
        /// <param name="includeEndpointReads">if set to <c>true</c> [include endpoint reads].</param>
        /// <param name="deltaTimeStart">The delta time start.</param>
        /// <param name="deltaTimeEnd">The delta time end.</param>
        string GenerateDeltaDatabase ( bool includeAllRoutes, bool includeEndpointReads, DateTime deltaTimeStart, DateTime deltaTimeEnd, CommunicationSessionTypes sessionType = CommunicationSessionTypes.FileBasedTemporaryBackup );

        /// <summary>
        /// Executes a query against the database that returns a scalar.
        /// </summary>
        /// <typeparam name="T">The type of the scalar to be returned.</typeparam>
        /// <param name="query">The query to execute.  This should only include two items: a command and a single column to be used as the scalar.</param>
        /// <returns>The single instance scalar associated with the query.</returns>
        T ExecuteScalar<T> ( string query );

        /// <summary>
        /// Returns the count of a query that has no arguments
        /// </summary>
        /// <param name="cmdText">cmd text</param>
        /// <param name="args">args</param>
        /// <returns>Count</returns>
        int GetCount ( string cmdText, params object[] args );

        /// <summary>
        /// Returns the number of objects of a certain type in the database
        /// </summary>
        /// <typeparam name="T">Type of the objects of interest</typeparam>
        /// <returns>Count</returns>
        int GetCount<T> ( ) where T : new ( );

        /// <summary>
        /// Gets the count.
        /// </summary>
        /// <typeparam name="T">Type of the objects of interest</typeparam>
        /// <param name="predExpr">A predicate expression</param>
        /// <returns>Count</returns>
        int GetCount<T> ( Expression<Func<T, bool>> predExpr ) where T : new ( );

        /// <summary>
        /// Runs a query expected to return a single date-time value, such as the latest timestamp
        /// in a table.
        /// </summary>
        DateTime GetDateTime ( string cmdText );

        /// <summary>
        /// Get element by primary key.
        /// </summary>
        /// <param name="pk">Primary key</param>
        /// <typeparam name="T">Type of the objects of interest</typeparam>
        /// <returns>Instance of T that has the specified primary key</returns>
        T Get<T> ( object pk ) where T : new ( );

        /// <summary>
        /// Get all elements
        /// </summary>
        /// <typeparam name="T">Type of the objects of interest</typeparam>
        /// <returns>List of all objects of type T in the database of type T</returns>
        List<T> GetAll<T> ( ) where T : new();

        /// <summary>
        /// Get element by expression
        /// </summary>
        /// <typeparam name="T">Type of the objects of interest</typeparam>
        /// <param name="predExpr">A predicate expression</param>
        /// <returns>List of objects of type T that satify the criteria in predicate expression</returns>
        List<T> GetWhere<T> ( Expression<Func<T, bool>> predExpr ) where T : new ( );

        /// <summary>
        /// Returns a boolean value on whether or not an element with the given predicate exists.
        /// </summary>
        /// <typeparam name="T">The type of the items to search.</typeparam>
        /// <returns>Indictes whether at least one record exists.</returns>
        /// <param name="predExpr">The condition that we're searching for.</param>
        bool Any<T> ( Expression<Func<T, bool>> predExpr ) where T : new ( );

        /// <summary>
        /// Query the database.
        /// </summary>
        /// <remarks>
        ///   The returned objects can also be modified and saved.
        /// </remarks>
        /// <returns>
        /// An enumerable with one result for each row returned by the query.
        /// </returns>
        /// <param name="query">
        /// The fully escaped SQL statement.
        /// </param>
        /// <param name="args">
        /// Arguments to substitute for the occurences of '?' in the query.
        /// </param>
        /// <typeparam name="T">Type of the objects of interest</typeparam>
        List<T> Query<T> ( string query, params object[] args ) where T : new();

        /// <summary>
        /// Updates all of the columns of a table using the specified object
        /// except for its primary key.
        /// The object is required to have a primary key.
        /// </summary>
        /// <param name="obj">
        /// The object to update. It must have a primary key designated using the PrimaryKeyAttribute.
        /// </param>
        /// <returns>
        /// The number of rows updated.
        /// </returns>
        int Update ( object obj );

        /// <summary>
        /// Updates every object in the sequence and returns the rows changed; with runInTransaction
        /// false the caller is expected to own the surrounding transaction.
        /// </summary>
        int UpdateAll ( IEnumerable objects, bool runInTransaction = true );

        /// <summary>
        /// Inserts the given object and retrieves its
        /// auto incremented primary key if it has one.
        /// </summary>
        /// <param name="obj">
        /// The object to insert.
        /// </param>
        /// <returns>
        /// The number of rows added to the table.
        /// </returns>
        int Insert ( object obj );

        /// <summary>
        /// Inserts every object in the sequence and returns the rows added; with runInTransaction
        /// false the rows are written inside whatever transaction the caller already holds.
        /// </summary>
        int InsertAll ( IEnumerable objects, bool runInTransaction = true );

        /// <summary>
        /// Inserts each object, replacing any existing row that has the same primary key, so
        /// repeating the call with the same objects leaves no duplicates.
        /// </summary>
        void InsertOrReplaceAll ( IEnumerable objects );

        /// <summary>
        /// Deletes all the objects, type of T, present in the DB
        /// </summary>
        /// <typeparam name="T">The type of objects to delete.</typeparam>
        int DeleteAll<T> ( );

        /// <summary>
        /// Deletes an object from the database based on it's primary key.
        /// </summary>
        /// <param name="objectToDelete">
        /// The object to delete. It must have a primary key designated using the PrimaryKeyAttribute.
        /// </param>
        /// <returns>
        /// The number of rows deleted.
        /// </returns>
        int Delete ( object objectToDelete );

        /// <summary>
        /// Deletes objects based on a predicate.
        /// </summary>
        /// <typeparam name="T">Type of the objects of interest</typeparam>
        /// <param name="predExpr">A predicate expression</param>
        int Delete<T> ( Expression<Func<T, bool>> predExpr ) where T : new ( );

        /// <summary>
        /// Executes the non query.
        /// </summary>
        /// <returns>The non query.</returns>
        /// <param name="cmdText">Cmd text.</param>
        /// <param name="args">Arguments.</param>
        int ExecuteNonQuery ( string cmdText, params object[] args );

        /// <summary>
        /// Close the database and teardown all resources associated with the 
        /// </summary>
        /// <remarks>This method is safe to call multiple times without making any changes to the state of the database.</remarks>
        void Close ( );

        /// <summary>
        /// Pushes pending writes to the database file, which matters before the file is copied for
        /// a backup or delta.
        /// </summary>
        void Flush ( );

        /// <summary>
        /// Closes the db and deletes the database file.
        /// </summary>
        Task DeleteDatabase ();

        /// <summary>
        /// Copies the contents of another SQLite file into the open database; truncateExistingData
        /// chooses between clearing the current rows first and adding to them.
        /// </summary>
        void MergeSqliteDBIntoCurrentDatabase ( string tempFile, bool truncateExistingData );

        /// <summary>
        /// Deletes expired reads from the database.  
        /// </summary>
        /// <returns>The count of the deleted reads from main, advanced Amr and endpoint read tables</returns>
        int RemoveExpiredReads ();

        /// <summary>
        /// Deletes routes from the database. Only to be executed from communications flow where routes are unloaded.
        /// </summary>
        /// <param name="routes">Routes to be deleted</param>
        void DeleteRoutes ( List<RouteBaseInfo> routes );

        /// <summary>
        /// Deletes a complete route including it's meter sessions and subordinate data
        /// </summary>
        /// <param name="routeId">The id.</param>
        void DeleteCompleteRoute ( string routeId );

        /// <summary>
        /// Preserves the user deleted routes.
        /// </summary>
        /// <param name="databaseFileName">Name of the database file.</param>
        void PreserveUserDeletedRoutes ( string databaseFileName );

        /// <summary>
        /// Exposes the underlying SQLite table query for type T.
        /// </summary>
        TableQuery<T> Table<T>() where T : new();
    }
}
