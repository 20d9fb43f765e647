using System;
using System.IO;
using System.Text;
using System.Globalization;
using System.Collections.Generic;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.CoreApplication.Interfaces;
using Galrivan.Mobile.Common.Logging;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Common.Enumerations;
using System.Threading;
using System.Runtime.CompilerServices;

namespace Galrivan.Mobile.Field.Common.Core.Logging
{

	/// <summary>
	/// File logger.
	/// </summary>
	public class FileLogger : Galrivan.Mobile.Field.CoreApplication.Interfaces.ILogger, IDisposable
	{
		#region Fields
		/// <summary>
		/// Rollover happens only once the open stream is already larger than this, so a file can
		/// exceed 1 MB by up to one message.
		/// </summary>
		private readonly int MAX_LOG_FILE_SIZE_BYTES = 1048576; // 1MB
		private readonly ISystemIO m_SystemIO;
		private Stream m_Stream;
		private string m_CurrentLogFileName;
		private readonly ILogFormatter m_ILogFormatter;
		private readonly IOSSettings m_OSSettings;
		private readonly object m_LockObject = new object();
		private readonly SemaphoreSlim m_SemaphoreSlim = new SemaphoreSlim(1);
		private bool m_IsDisposed;
		/// <summary>
		/// Static, so once any instance has initialized, WriteMessage on every instance passes the
		/// initialization check even if its own stream was never opened.
		/// </summary>
		private static bool m_IsInitialized;
		#endregion

		#region Constructor
		/// <summary>
		/// </summary> 
		/// <remarks>
		/// When this is called, it will check if it can log or not
		/// </remarks>
		/// <param name="logFormatter">Log formatter.</param>
		/// <param name="osSettings">Os settings.</param>
		/// <param name="systemIO">System I/O</param>
		/// <param name="appSettings">App settings</param>
		public FileLogger(ILogFormatter logFormatter, 
			IOSSettings osSettings,
			ISystemIO systemIO,
			IAppSettings appSettings)
		{
			m_ILogFormatter = logFormatter;
			m_OSSettings = osSettings;
			m_SystemIO = systemIO;
			LogLevel = (LogLevel)appSettings.LoggingLevel;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Log level.
		/// </summary>
		/// <value>The log level.</value>
		public LogLevel LogLevel { get; set; }

		/// <summary>
		/// Log file directory.
		/// </summary>
		/// <value>The log file directory.</value>
		public string LogFileDirectory
		{
			// Creates the Logs folder on first access, so every caller that builds a path from
			// this gets an existing directory.
			get
			{
				var logsPath = Path.Combine(m_OSSettings.SDCardPath , "Logs");
				if (!m_SystemIO.DirectoryExists(logsPath))
				{
					m_SystemIO.DirectoryCreate(logsPath);
				}
				return logsPath;
			}
		}

		/// <summary>
		/// Log file name.
		/// </summary>
		/// <value>The log file name.</value>
		public virtual string LogFileName
		{
			get
			{
				// Local date, so a new file starts at local midnight, while the entry timestamps
				// inside are UTC.
				return DateTime.Now.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + ".log";
			}
		}

		/// <summary>
		/// Log file names.
		/// </summary>
		/// <value>The log file names.</value>
		public IEnumerable<string> LogFileNames
		{
			get
			{
				return new List<string>(m_SystemIO.DirectoryGetFiles(LogFileDirectory));
			}
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Initialize Logger 
		/// </summary>
		/// <remarks>
		/// Opens log file and log message to file stream. 
		/// </remarks>
		public void Initialize()
		{
			// Initialize may only be called while no stream is open; the rollover path closes the
			// stream first for this reason.
			if (m_Stream != null)
			{
				throw new InvalidOperationException();
			}
			lock (m_LockObject)
			{
				if (m_Stream == null)
				{
					m_Stream = CreateStream();
				}
			}
			// Set even if CreateStream returned null; writes then pass the check but are only sent
			// to the console.
			m_IsInitialized = true;
		}

        /// <summary>
        /// Create stream for log file.
        /// </summary>
        /// <remarks>
        /// Create a log file to append messages.
        /// </remarks>
        /// <returns>Stream for log file.</returns>
        private Stream CreateStream()
		{
			m_CurrentLogFileName = LogFileName;
			string filePath = Path.Combine(LogFileDirectory, m_CurrentLogFileName);
			// Append keeps earlier entries from the same day; read sharing lets the file be read
			// while it is still open for writing.
			return m_SystemIO.CreateStream(filePath, Galrivan.Mobile.Common.Enumerations.FileMode.Append, Galrivan.Mobile.Common.Enumerations.FileAccess.Write, Galrivan.Mobile.Common.Enumerations.FileShare.Read);
		}

		/// <summary>
		/// Closes the stdream.
		/// </summary>
		public void CloseStream()
		{
			if (m_Stream != null)
			{
				lock (m_LockObject)
				{
					m_Stream.Dispose();
					m_Stream = null;
				}
			}
		}

        /// <summary>
        /// Releases all resrource used by this instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Dispose the specified disposing.
		/// </summary>
		/// <param name="disposing">Disposing.</param>
		private void Dispose(bool disposing)
		{
			if (!m_IsDisposed)
			{
				if (disposing)
				{
					CloseStream();
					m_SemaphoreSlim.Dispose();
				}
				m_IsDisposed = true;
			}
		}

		/// <summary>
		/// Critical the specified message and ex.
		/// </summary>
		/// <param name="message">Message.</param>
		/// <param name="ex">Ex.</param>
		/// <param name="force">If set to <c>true</c> force.</param>
		/// <param name="memberName">Member name.</param>
		/// <param name="sourceFilePath">Source file path.</param>
		/// <param name="sourceLineNumber">Source line number.</param>
		public virtual void Critical(string message,
			 Exception ex = null,
			 bool force = false,
			 [CallerMemberName] string memberName = "",
			 [CallerFilePath] string sourceFilePath = "",
			 [CallerLineNumber] int sourceLineNumber = 0)
		{
			WriteMessage(LogLevel.Critical,
				message,
				memberName,
				sourceFilePath,
				sourceLineNumber,
				force,
				ex);
		}

		/// <summary>
		/// Critical the specified message, messageID and ex.
		/// </summary>
		/// <param name="message">Message.</param>
		/// <param name="messageID">Message.</param>
		/// <param name="ex">Ex.</param>
		/// <param name="force">If set to <c>true</c> force.</param>
		/// <param name="memberName">Member name.</param>
		/// <param name="sourceFilePath">Source file path.</param>
		/// <param name="sourceLineNumber">Source line number.</param>
		public virtual void Critical(string message,
		                             int messageID,
									 Exception ex = null,
									 bool force = false,
									 [CallerMemberName] string memberName = "",
									 [CallerFilePath] string sourceFilePath = "",
									 [CallerLineNumber] int sourceLineNumber = 0)
		{
			WriteMessage(LogLevel.Critical,
				message,
				memberName,
				sourceFilePath,
				sourceLineNumber,
				force,
				ex);
		}

		/// <summary>
		/// Debug the specified message and ex.
		/// </summary>
		/// <param name="message">Message.</param>
		/// <param name="ex">Ex.</param>
		/// <param name="force">If set to <c>true</c> force.</param>
		/// <param name="memberName">Member name.</param>
		/// <param name="sourceFilePath">Source file path.</param>
		/// <param name="sourceLineNumber">Source line number.</param>
		public virtual void Debug(string message,
			Exception ex = null,
			bool force = false,
			[CallerMemberName] string memberName = "",
			[CallerFilePath] string sourceFilePath = "",
			[CallerLineNumber] int sourceLineNumber = 0)
		{
			WriteMessage(LogLevel.Debug, 
				message, 
				memberName, 
				sourceFilePath, 
				sourceLineNumber, 
				force,
				ex);
		}

		/// <summary>
		/// Debug the specified message, messageID and ex.
		/// </summary>
		/// <param name="message">Message.</param>
		/// <param name="messageID">Message identifier.</param>
		/// <param name="ex">Ex.</param>
		/// <param name="force">If set to <c>true</c> force.</param>
		/// <param name="memberName">Member name.</param>
		/// <param name="sourceFilePath">Source file path.</param>
		/// <param name="sourceLineNumber">Source line number.</param>
		public virtual void Debug(string message,
			int messageID,
		                          Exception ex = null,
		                          bool force = false,
		                          [CallerMemberName] string memberName = "",
		                          [CallerFilePath] string sourceFilePath = "",
		                          [CallerLineNumber] int sourceLineNumber = 0)
		{
			WriteMessage(LogLevel.Debug,
				message,
				memberName,
				sourceFilePath,
				sourceLineNumber,
				force,
				ex);
		}

		/// <summary>
		/// Info the specified message and ex.
		/// </summary>
		/// <param name="message">Message.</param>
		/// <param name="ex">Ex.</param>
		/// <param name="force">If set to <c>true</c> force.</param>
		/// <param name="memberName">Member name.</param>
		/// <param name="sourceFilePath">Source file path.</param>
		/// <param name="sourceLineNumber">Source line number.</param>
		public virtual void Info(string message,
			Exception ex = null,
			bool force = false,
			[CallerMemberName] string memberName = "",
			[CallerFilePath] string sourceFilePath = "",
			[CallerLineNumber] int sourceLineNumber = 0)
		{
			WriteMessage(LogLevel.Info, 
				message, 
				memberName, 
				sourceFilePath, 
				sourceLineNumber, 
				force,
				ex);
		}

		/// <summary>
		/// Info the specified message, messageID and ex.
		/// </summary>
		/// <param name="message">Message.</param>
		/// <param name="messageID">Message identifier.</param>
		/// <param name="ex">Ex.</param>
		/// <param name="force">If set to <c>true</c> force.</param>
		/// <param name="memberName">Member name.</param>
		/// <param name="sourceFilePath">Source file path.</param>
		/// <param name="sourceLineNumber">Source line number.</param>
		public virtual void Info(string message,
			int messageID,
			Exception ex = null,
			bool force = false,
			[CallerMemberName] string memberName = "",
			[CallerFilePath] string sourceFilePath = "",
			[CallerLineNumber] int sourceLineNumber = 0)
		{
			WriteMessage(LogLevel.Info,
				message,
				memberName,
				sourceFilePath,
				sourceLineNumber,
				force,
				ex);
		}

		/// <summary>
		/// Warn the specified message and ex.
		/// </summary>
		/// <param name="message">Message.</param>
		/// <param name="ex">Ex.</param>
		/// <param name="force">If set to <c>true</c> force.</param>
		/// <param name="memberName">Member name.</param>
		/// <param name="sourceFilePath">Source file path.</param>
		/// <param name="sourceLineNumber">Source line number.</param>
		public virtual void Warn(string message,
			Exception ex = null,
			bool force = false,
			[CallerMemberName] string memberName = "",
			[CallerFilePath] string sourceFilePath = "",
			[CallerLineNumber] int sourceLineNumber = 0)
		{
			WriteMessage(LogLevel.Warn,
				message,
				memberName,
				sourceFilePath,
				sourceLineNumber,
				force,
				ex);
		}

		/// <summary>
		/// Warn the specified message, messageId and ex.
		/// </summary>
		/// <param name="message">Message.</param>
		/// <param name="messageId">Message identifier.</param>
		/// <param name="ex">Ex.</param>
		/// <param name="force">If set to <c>true</c> force.</param>
		/// <param name="memberName">Member name.</param>
		/// <param name="sourceFilePath">Source file path.</param>
		/// <param name="sourceLineNumber">Source line number.</param>
		public virtual void Warn(string message,
		                         int messageId,
								 Exception ex = null,
								 bool force = false,
								 [CallerMemberName] string memberName = "",
								 [CallerFilePath] string sourceFilePath = "",
								 [CallerLineNumber] int sourceLineNumber = 0)
		{
			WriteMessage(LogLevel.Warn,
				message,
				memberName,
				sourceFilePath,
				sourceLineNumber,
				force,
				ex);
		}

		/// <summary>
		/// Error the specified message and ex.
		/// </summary>
		/// <param name="message">Message.</param>
		/// <param name="ex">Ex.</param>
		/// <param name="force">If set to <c>true</c> force.</param>
		/// <param name="memberName">Member name.</param>
		/// <param name="sourceFilePath">Source file path.</param>
		/// <param name="sourceLineNumber">Source line number.</param>
		public virtual void Error(string message,
			Exception ex = null,
			bool force = false,
			[CallerMemberName] string memberName = "",
			[CallerFilePath] string sourceFilePath = "",
			[CallerLineNumber] int sourceLineNumber = 0)
		{
			WriteMessage(LogLevel.Error, message, memberName, sourceFilePath, sourceLineNumber, force, ex);
		}

		/// <summary>
		/// Error the specified message, messageID and ex.
		/// </summary>
		/// <param name="message">Message.</param>
		/// <param name="messageID">Message identifier.</param>
		/// <param name="ex">Ex.</param>
		/// <param name="force">If set to <c>true</c> force.</param>
		/// <param name="memberName">Member name.</param>
		/// <param name="sourceFilePath">Source file path.</param>
		/// <param name="sourceLineNumber">Source line number.</param>
		public virtual void Error(string message,
			int messageID,
			Exception ex = null,
			bool force = false,
			[CallerMemberName] string memberName = "",
			[CallerFilePath] string sourceFilePath = "",
			[CallerLineNumber] int sourceLineNumber = 0)
		{
			WriteMessage(LogLevel.Error, message, memberName, sourceFilePath, sourceLineNumber, force, ex);
		}

		/// <summary>
		/// Error the specified ex.
		/// </summary>
		/// <param name="ex">Ex.</param>
		/// <param name="force">If set to <c>true</c> force.</param>
		/// <param name="memberName">Member name.</param>
		/// <param name="sourceFilePath">Source file path.</param>
		/// <param name="sourceLineNumber">Source line number.</param>
		public virtual void Error(Exception ex,
			bool force = false,
			[CallerMemberName] string memberName = "",
			[CallerFilePath] string sourceFilePath = "",
			[CallerLineNumber] int sourceLineNumber = 0)
		{
			WriteMessage(LogLevel.Error, string.Empty, memberName, sourceFilePath, sourceLineNumber, force, ex);
		}
		#endregion

		#region private
		/// <summary>
		/// Writes the message.
		/// </summary>
		/// <param name="logLevel">Log level.</param>
		/// <param name="message">Message.</param>
		/// <param name="memberName">Member name.</param>
		/// <param name="sourceFilePath">Source file path.</param>
		/// <param name="sourceLineNumber">Source line number.</param>
		/// <param name="force">If set to <c>true</c> force.</param>
		/// <param name="ex">Ex.</param>
		private void WriteMessage(LogLevel logLevel, 
		                          string message, 
					 	          string memberName, 
		                          string sourceFilePath, 
		                          int sourceLineNumber, 
								  bool force, 
								  Exception ex = null)
		{
			WriteMessage(logLevel,
				() =>
				m_ILogFormatter.FormatMessage(LogLevelToString(logLevel),
				message,
				memberName,
				sourceFilePath,
				sourceLineNumber,
				ex),
				force);
		}

		/// <summary>
		/// Writes the message.
		/// </summary>
		/// <param name="logLevel">Log level.</param>
		/// <param name="format">Format.</param>
		/// <param name="memberName">Member name.</param>
		/// <param name="sourceFilePath">Source file path.</param>
		/// <param name="sourceLineNumber">Source line number.</param>
		/// <param name="force">If set to <c>true</c> force.</param>
		private void WriteMessage(LogLevel logLevel, 
		                          string format, 
								  string memberName, 
		                          string sourceFilePath, 
		                          int sourceLineNumber, 
								  bool force)
		{
			WriteMessage(logLevel,
				() =>
				m_ILogFormatter.FormatMessage(LogLevelToString(logLevel),
				format,
				memberName,
				sourceFilePath,
				sourceLineNumber,
                null),
				force);
		}

        /// <summary>
        /// Writes the message.
        /// </summary>
        /// <param name="logLevel">Log level.</param>
        /// <param name="buildLogMessage">Build log message.</param>
        /// <param name="force">If set to <c>true</c> force.</param>
        private void WriteMessage(LogLevel logLevel, Func<string> buildLogMessage, bool force)
        {
            // Higher LogLevel values let more detail through; force writes regardless of the
            // configured level.
            if (LogLevel >= logLevel || force)
            {
                if (!m_IsInitialized)
                {
                    throw new InvalidOperationException("Logger not initialized");
                }

                // Building, console output, rollover and writing all happen under one lock, so
                // entries from different threads never interleave and the rollover is not run
                // twice.
                lock (m_LockObject)
                {
                    // The message is only formatted once the level check has passed, so filtered
                    // entries cost nothing to format.
                    string message = buildLogMessage.Invoke();
                    WriteMessageToConsole(message);

                    // A closed or read-only stream silently drops the file write; the console copy
                    // has already been written.
                    if (m_Stream != null && m_Stream.CanWrite)
                    {
                        //if the log is too big, close the stream, rename the current file to
                        //an older file name and create a new log file.
                        if (m_Stream.Length > MAX_LOG_FILE_SIZE_BYTES)
                        {
                            CloseStream();
                            RenameLogFile();
                            Initialize();
                        }
                        // leaveOpen is true so disposing the writer flushes but does not close the
                        // shared log stream.
                        using (var sw = new StreamWriter(m_Stream, Encoding.UTF8, 512, true))
                        {
                            sw.Write(message);
                            sw.Flush();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Write the specified message to console.
        /// </summary>
        /// <remarks>Writes the message to Console or Trace, based on SystemIO instance</remarks>
        /// <returns>void</returns>
        /// <param name="message">Message to write to console.</param>
        protected void WriteMessageToConsole(string message)
        {
            m_SystemIO.ConsoleWriteLine(message);
        }

        /// <summary>
        /// Logs the level to string.
        /// </summary>
        /// <returns>The level to string.</returns>
        /// <param name="logLevel">Log level.</param>
        private string LogLevelToString(LogLevel logLevel)
		{
			switch (logLevel)
			{
				case LogLevel.Debug:
					return "DEBUG";
				case LogLevel.Info:
					return "INFO";
				case LogLevel.Warn:
					return "WARN";
				case LogLevel.Error:
					return "ERROR";
				case LogLevel.Critical:
					return "CRITICAL";
				default:
					// Any level outside the five known values throws here, inside the write lock,
					// after the level filter has passed.
					throw new ArgumentOutOfRangeException("logLevel");
			}
		}

		/// <summary>
		/// Gets the log file bytes.
		/// </summary>
		/// <returns>The log file bytes.</returns>
		/// <param name="fileName">File name.</param>
		public byte[] GetLogFileBytes(string fileName)
		{
			return m_SystemIO.FileReadAllBytes(fileName); 
		}

		/// <summary>
		/// Deletes the log file.
		/// </summary>
		/// <param name="fileName">File name.</param>
		public void DeleteLogFile(string fileName)
		{
			m_SystemIO.FileDelete(fileName); 
		}

        /// <summary>
        /// Rename a log file.
        /// </summary>
        /// <remarks>
        /// Renames current log file to an older file name.
        /// </remarks>
        public void RenameLogFile()
        {
            // Picks the first unused suffix, e.g. with 20240101_1.log present the current file
            // becomes 20240101_2.log.
            var isRenamed = false;
            int i = 0;
            var currentFileName = m_CurrentLogFileName ?? LogFileName;
            while (!isRenamed)
            {
                i += 1;
                // The name is the one the stream was opened with, so a rollover just after midnight
                // still targets the file that was being written.
                var newFileName = Path.Combine(LogFileDirectory, string.Format("{0}_{1}.log", Path.GetFileNameWithoutExtension(currentFileName), i));
                if (!m_SystemIO.FileExists(newFileName))
                {
                    m_SystemIO.FileMove(Path.Combine(LogFileDirectory, currentFileName), newFileName);
                    isRenamed = true;
                }
            }
        }
        /// <summary>
        /// not support for this logger
        /// </summary>
        /// <param name="sessionName"></param>
        public void CreateSessionLogger(string sessionName)
        {
            throw new NotSupportedException();
        }
		#endregion
	}
}
