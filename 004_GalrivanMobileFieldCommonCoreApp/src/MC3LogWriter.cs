/*
 * Appends raw log entry bytes to one shared, timestamped .mc3 file in the logger's log directory.
 * The first write after startup or after CloseLogStream opens a new file. At that moment it also
 * deletes .mc3 files that have not been accessed for seven days. Writes are serialized by a lock
 * and flushed one at a time. Open, purge and write failures are logged and not thrown.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Galrivan.Mobile.Field.Common.Core.Logging;
using Galrivan.Mobile.Radio.Communication;
using Galrivan.Mobile.Radio.Diagnostics;

namespace Galrivan.Mobile.Field.Common.CoreApplication
{
    /// <overview>
    /// Class Name:     MC3LogWriter
    /// 
    /// Class Description:
    ///     This class handles writing of MCX LogWriterEntry to the MC3Log file.
    /// </overview>
    public class MC3LogWriter
    {
        #region Member Variables

        /// <summary>
        /// Held while one entry is written and flushed, so entries from concurrent callers do not
        /// interleave.
        /// </summary>
        static private object LogStreamLock = new object();
        /// <summary>
        /// Null means no file is open, and the next WriteToLog creates a new one.
        /// </summary>
        static private FileStream LogFileStream = null;

        #endregion Member Variables

        #region method: CloseLogStream() 
        /// <summary>
        /// Closes the log file stream
        /// </summary>
        public static void CloseLogStream()
        {
            if (LogFileStream != null)
            {
                LogFileStream.Flush();
                LogFileStream.Dispose();
                // Resetting to null makes the next WriteToLog open a new file under a new
                // timestamp name.
                LogFileStream = null;
            }
        }
        #endregion

        #region method: WriteToLog(byte[] logEntry)
        /// <summary>
        /// Writes the MCX LogFileEntry to the MC3Log file
        /// </summary>
        /// <param name="logEntry">logFileEntry as byte array</param>
        public static void WriteToLog(byte[] logEntry)
        {
            //open the MC3Log File
            if (LogFileStream == null)
            {
                var timeStamp = DateTime.Now;
                // The name has one-second resolution, so two opens within the same second get the
                // same name, and FileMode.Create then truncates that file.
                var logFileName = timeStamp.ToString("yyyyMMdd_HHmmss") + "_log.mc3";
                try
                {
                    // The stream is created on a thread-pool task and waited on synchronously. A
                    // failure arrives wrapped in an AggregateException, which the catch below
                    // handles.
                    Task.Run(() =>
                    {
                        LogFileStream = new FileStream(Path.Combine(Logger.Default.LogFileDirectory, logFileName), FileMode.Create, FileAccess.ReadWrite);
                    }).Wait();
                    Log.Information("MC3LogWriter", "MC3 log file opened: " + logFileName, false);
                }
                catch (Exception e)
                {
                    // The write step below is skipped, and the next call tries to open the file
                    // again.
                    LogFileStream = null;
                    Log.Error("MC3LogWriter", e, "Exception opening MC3 Log file: " + logFileName, false);
                }

                //delete older MC3 Log Files
                var logFiles = Directory.GetFiles(Logger.Default.LogFileDirectory, "*.mc3");
                // The purge runs even when opening failed. A just-created file is not deleted
                // because it was accessed moments ago.
                var purgeTime = DateTime.Now.AddDays(-7);
                foreach (var file in logFiles)
                {
                    if (File.GetLastAccessTime(file).CompareTo(purgeTime) < 0)
                    {
                        try
                        {
                            // Each delete has its own try, so one locked file does not stop the
                            // rest of the purge.
                            File.Delete(file);
                        }
                        catch (Exception e)
                        {
                            Log.Error("MC3LogWriter", e, "Exception purging MC3 log file", false);
                        }
                    }
                }
            }

            // With no open stream the entry is dropped, apart from the error logged above.
            if (LogFileStream != null)
            {
                lock (LogStreamLock)
                {
                    try
                    {
                        LogFileStream.Write(logEntry, 0, logEntry.Length);
                        LogFileStream.Flush();
                    }
                    catch (Exception e)
                    {
                        Log.Error("MC3LogWriter", e, "Exception writing to MC3 log file", false);
                    }
                }
            }
        }
        #endregion

    }
}
