using System;
using System.Collections.Generic;
using Galrivan.Mobile.Field.Common.Core.Logging;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using GalaSoft.MvvmLight.Ioc;
namespace Galrivan.Mobile.Field.Common.CoreApplication.PerformanceTiming
{
    public class GalrivanPerformanceTimingManager : IPerformanceTimingManager
    {
        #region "Constants"
        /// <summary>
        /// Timing key for sql db manager Synchronize function
        /// </summary>
        public const string SqliteDatabaseManager_Synchronize = "SqliteDatabaseManager.Synchronize";
        /// <summary>
        /// Timing key for sql db manager CreateDeltaDatabase function
        /// </summary>
        public const string SqliteDatabaseManager_CreateDeltaDatabase = "SqliteDatabaseManager.CreateDeltaDatabase";
        /// <summary>
        /// Timing key for sql db manager PushSyncChanges function
        /// </summary>
        public const string SqliteDatabaseManager_PushSyncChanges = "SqliteDatabaseManager.PushSyncChanges";
        /// <summary>
        /// Timing key for sql db manager WriteStreamToFile function
        /// </summary>
        public const string SqliteDatabaseManager_WriteStreamToFile = "SqliteDatabaseManager.WriteStreamToFile";
        /// <summary>
        /// Timing key for sql db manager VacuumDatabase function
        /// </summary>
        public const string SqliteDatabaseManager_VacuumDatabase = "SqliteDatabaseManager.VacuumDatabase";
        /// <summary>
        /// Timing key for server communication controller UploadLogFiles function
        /// </summary>
        public const string ServerCommunicationController_UploadLogFiles = "ServerCommunicationController.UploadLogFiles";

        #endregion

        #region "Private fields"

        private object lockObject = new object();

        #endregion

        #region "Internal fields"

        /// <summary>
        /// Timing dictionary containing all performance timing items
        /// </summary>
        internal Dictionary<string, DateTime> m_Timings = new Dictionary<string, DateTime>();
        
        #endregion

        #region "Internal Properties"

        private IDialogs m_Dialogs;
        /// <summary>
        /// Dialog interface, resolved on first use
        /// </summary>
        internal IDialogs Dialogs
        {
            get
            {
                if( m_Dialogs == null )
                {
                    m_Dialogs = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<IDialogs>();
                }
                return m_Dialogs;
            }
        }

        #endregion

        #region "Public methods"

        /// <summary>
        /// Starts timing process for the given function/process.
        /// </summary>
        /// <param name="key">Unique key used to identify function/process</param>
        /// <returns>Confirmation of start timing process</returns>
        public bool StartTiming(string key)
        {
            // Stays false when a timing with the same key is already running, so the first start
            // time is kept and a nested or repeated start is ignored.
            bool result = false;

            // Empty or whitespace keys are rejected as well as null, all reported as
            // ArgumentNullException.
            if (string.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentNullException("key");
            }

            // The lock makes the check and the add one step, so two threads starting the same key
            // cannot both add it and throw on the duplicate.
            lock (lockObject)
            {
                if (!m_Timings.ContainsKey(key))
                {
                    // UTC is used so the measured duration is not shifted by a local clock or
                    // daylight-saving change during the operation.
                    m_Timings.Add(key, DateTime.UtcNow);
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Finishes timing process for the given function/process identified by the key. If there is not an existing timing
        /// with the key, then false will be returned.
        /// </summary>
        /// <param name="key">Unique key used to identify function/process</param>
        /// <returns>Confirmation of finish timing process</returns>
        public bool FinishTiming(string key)
        {
            bool result = false;

            if (string.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentNullException("key");
            }

            lock (lockObject)
            {
                //if dictionary contains a timing instance for key, perform finish timing operation
                if (m_Timings.ContainsKey(key))
                {
                    var finshTime = DateTime.UtcNow;
                    var startTime = m_Timings[key];

                    // For example, a start at 12:00:00.250 and a finish at 12:00:01.000 gives 750
                    // ms.
                    var duration = finshTime.Subtract(startTime).TotalMilliseconds;

                    // Log the time taken to complete the task.
                    string message = string.Format("{0} took {1}ms", key, duration);
                    Logger.Default.Debug(message);

                    // Removing the key lets the same operation be timed again; until then another
                    // StartTiming with this key returns false.
                    m_Timings.Remove(key);
                    result = true;
                }
                else
                {
                    // Finishing a key that was never started, or finishing it twice, only logs a
                    // warning and returns false rather than throwing.
                    Logger.Default.Warn("PerformanceTimingManager.FinishTiming - Key does not exist: " + key);
                }
            }

            return result;
        }
        #endregion
    }
}
