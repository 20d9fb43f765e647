using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Common.Enumerations;
using System.Globalization;
using System.Collections.Generic;
using System.Threading;

namespace Galrivan.Mobile.Common.Logging
{
	/// <summary>
	/// File logger.
	/// </summary>
	public class FileLogger: ILogger, IDisposable
    {
        #region Constants

        /// <summary>
        /// This is 1 MiB (1024 × 1024 bytes). It is compared with the stream length before each
        /// write.
        /// </summary>
        readonly int MAX_LOG_FILE_SIZE_BYTES = 1048576;

        #endregion

        #region Private members

		/// <summary>
		/// The m_ system I.
		/// </summary>
        readonly ISystemIO m_SystemIO;

		/// <summary>
		/// The m_ stream.
		/// </summary>
        Stream m_Stream;

		/// <summary>
		/// The path of the file that m_Stream was opened on.
		/// </summary>
        string m_StreamPath;

		/// <summary>
		/// The m_ I log formatter.
		/// </summary>
        readonly ILogFormatter m_ILogFormatter;

		/// <summary>
		/// The m_ lock object.
		/// </summary>
        readonly object m_LockObject = new object ();

		/// <summary>
		/// The m_ OS settings.
		/// </summary>
        readonly IOSSettings m_OSSettings;

		/// <summary>
		/// The m_ is disposed.
		/// </summary>
    	bool m_IsDisposed;

		/// <summary>
		/// The m_ is initialized.
		/// </summary>
		static bool m_IsInitialized;
		/// <summary>
		/// The m_ semaphore slim.
		/// </summary>
		readonly SemaphoreSlim m_SemaphoreSlim = new SemaphoreSlim(1);

        #endregion

        #region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="Galrivan.Mobile.Common.Logging.FileLogger"/> class.
		/// </summary>
		/// <param name="logFormatter">Log formatter.</param>
		/// <param name="osSettings">Os settings.</param>
		/// <param name="systemIO">System I.</param>
		/// <param name="appSettings">App settings.</param>
		public FileLogger (ILogFormatter logFormatter, IOSSettings osSettings, ISystemIO systemIO, IAppSettings appSettings)
		{
			m_ILogFormatter = logFormatter;
			m_OSSettings = osSettings;
			m_SystemIO = systemIO;

            // The setting is cast to LogLevel without a range check.
            LogLevel = (LogLevel)appSettings.LoggingLevel;
		}

        #endregion

        void CreateSession(string sessionName)
        {
        }

        #region Implementation of ILogger

		/// <summary>
		/// Gets or sets the log level.
		/// </summary>
		/// <value>The log level.</value>
        public LogLevel LogLevel { get; set; }

		/// <summary>
		/// Gets the log file directory.
		/// </summary>
		/// <value>The log file directory.</value>
		public string LogFileDirectory 
		{ 
			// Each read creates the Logs folder if it is missing, so reading this property can
			// write to storage.
			get 
			{
                var logsFolderPath = Path.Combine(m_OSSettings.SDCardPath, "Logs");
                if (!m_SystemIO.DirectoryExists(logsFolderPath))
                    m_SystemIO.DirectoryCreate(logsFolderPath);
                
                return logsFolderPath;
			} 
		}

		/// <summary>
		/// Gets the log file name.
		/// </summary>
		/// <value>The log file name.</value>
		public virtual string LogFileName
        {
            get
            {
                // The file name uses the local date, while entries carry UTC times. The open
                // stream stays on the file chosen at Initialize until a rollover, even after the
                // date changes.
                return DateTime.Now.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + ".log";
            }
        }

		/// <summary>
		/// Gets the log file names.
		/// </summary>
		/// <value>The log file names.</value>
        public IEnumerable<string> LogFileNames
        {
            get
            {
                // The names are copied into a new list, so the caller gets a snapshot of the
                // folder.
                return new List<string>(m_SystemIO.DirectoryGetFiles(LogFileDirectory));
            }
        }


		/// <summary>
		/// Initialize the instance of this class.
		/// </summary>
		public void Initialize()
        {
			// Calling Initialize while a stream is open throws. Callers must call CloseStream
			// first.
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
			// This flag is static, so once any instance is initialized, every instance passes the
			// check in WriteMessage.
			m_IsInitialized = true;
		}

		/// <summary>
		/// Creates the stream.
		/// </summary>
		/// <returns>The stream.</returns>
        Stream CreateStream()
        {
            string path = Path.Combine(LogFileDirectory, LogFileName);
            m_StreamPath = path;
			// Append mode continues an existing file for the same day after a restart.
			// FileShare.Read lets the file be read while it is open.
			return m_SystemIO.CreateStream (path, Enumerations.FileMode.Append, Enumerations.FileAccess.Write, Enumerations.FileShare.Read);
        }

		/// <summary>
		/// Closes the stream.
		/// </summary>
		public void CloseStream()
		{
			// The null check happens outside the lock. Inside it, the stream is disposed and
			// cleared together.
			if (m_Stream != null)
			{
				lock (m_LockObject)
				{
					m_Stream.Dispose();
					m_Stream = null;
				}
			}
		}
        #endregion

        #region Implementation of IDisposable

		/// <summary>
		/// Releases all managed and unmanaged resources used by this 
		/// <see cref="Galrivan.Mobile.Common.Logging.FileLogger"/> object.
		/// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

		/// <summary>
		/// Dispose the specified disposing.
		/// </summary>
		/// <param name="disposing">If set to <c>true</c> disposing.</param>
        void Dispose(bool disposing)
        {
            // Repeated calls do nothing after the first one.
            if ( !m_IsDisposed )
            {
                if ( disposing )
                {
					CloseStream ();
					m_SemaphoreSlim.Dispose();

                }
                
                m_IsDisposed = true;
            }
        }

        #endregion



        #region Log Methods

		/// <summary>
		/// Critical the specified message, ex, force, memberName, sourceFilePath and sourceLineNumber.
		/// </summary>
		/// <param name="message">Message.</param>
		/// <param name="ex">Ex.</param>
		/// <param name="force">If set to <c>true</c> force.</param>
		/// <param name="memberName">Member name.</param>
		/// <param name="sourceFilePath">Source file path.</param>
		/// <param name="sourceLineNumber">Source line number.</param>
		public virtual void Critical (string message,
									  Exception ex = null,
									  bool force = false,
									  [CallerMemberName] string memberName = "",
									  [CallerFilePath] string sourceFilePath = "",
									  [CallerLineNumber] int sourceLineNumber = 0)
        {
			WriteMessage (LogLevel.Critical, message, memberName, sourceFilePath, sourceLineNumber, force, ex);
        }

		/// <summary>
		/// Critical the specified message, messageID, ex, force, memberName, sourceFilePath and sourceLineNumber.
		/// </summary>
		/// <param name="message">Message.</param>
		/// <param name="messageID">Message I.</param>
		/// <param name="ex">Ex.</param>
		/// <param name="force">If set to <c>true</c> force.</param>
		/// <param name="memberName">Member name.</param>
		/// <param name="sourceFilePath">Source file path.</param>
		/// <param name="sourceLineNumber">Source line number.</param>
		public virtual void Critical (string message,
									  int messageID,
									  Exception ex = null,
									  bool force = false,
									  [CallerMemberName] string memberName = "",
									  [CallerFilePath] string sourceFilePath = "",
									  [CallerLineNumber] int sourceLineNumber = 0)
		{
			WriteMessage (LogLevel.Critical, message, memberName, sourceFilePath, sourceLineNumber, force, ex);
		}

		/// <summary>
		/// Debug the specified message, ex, force, memberName, sourceFilePath and sourceLineNumber.
		/// </summary>
		/// <param name="message">Message.</param>
		/// <param name="ex">Ex.</param>
		/// <param name="force">If set to <c>true</c> force.</param>
		/// <param name="memberName">Member name.</param>
		/// <param name="sourceFilePath">Source file path.</param>
		/// <param name="sourceLineNumber">Source line number.</param>
		public virtual void Debug (string message,
								   Exception ex = null,
								   bool force = false,
								   [CallerMemberName] string memberName = "",
								   [CallerFilePath] string sourceFilePath = "",
								   [CallerLineNumber] int sourceLineNumber = 0)
		{
			WriteMessage (LogLevel.Debug, message , memberName, sourceFilePath, sourceLineNumber, force, ex);
		}

		/// <summary>
		/// Debug the specified message, messageID, ex, force, memberName, sourceFilePath and sourceLineNumber.
		/// </summary>
		/// <param name="message">Message.</param>
		/// <param name="messageID">Message I.</param>
		/// <param name="ex">Ex.</param>
		/// <param name="force">If set to <c>true</c> force.</param>
		/// <param name="memberName">Member name.</param>
		/// <param name="sourceFilePath">Source file path.</param>
		/// <param name="sourceLineNumber">Source line number.</param>
		public virtual void Debug (string message,
								   int messageID,
								   Exception ex = null,
								   bool force = false,
								   [CallerMemberName] string memberName = "",
								   [CallerFilePath] string sourceFilePath = "",
								   [CallerLineNumber] int sourceLineNumber = 0)
		{
			WriteMessage (LogLevel.Debug, message , memberName, sourceFilePath, sourceLineNumber, force, ex);
		}

		/// <summary>
		/// Info the specified message, ex, force, memberName, sourceFilePath and sourceLineNumber.
		/// </summary>
		/// <param name="message">Message.</param>
		/// <param name="ex">Ex.</param>
		/// <param name="force">If set to <c>true</c> force.</param>
		/// <param name="memberName">Member name.</param>
		/// <param name="sourceFilePath">Source file path.</param>
		/// <param name="sourceLineNumber">Source line number.</param>
        public virtual void Info (string message,
                                  Exception ex = null,
                                  bool force = false,
                                  [CallerMemberName] string memberName = "",
                                  [CallerFilePath] string sourceFilePath = "",
                                  [CallerLineNumber] int sourceLineNumber = 0)
        {
			WriteMessage (LogLevel.Info, message, memberName, sourceFilePath, sourceLineNumber, force, ex);
        }

		/// <summary>
		/// Info the specified message, messageID, ex, force, memberName, sourceFilePath and sourceLineNumber.
		/// </summary>
		/// <param name="message">Message.</param>
		/// <param name="messageID">Message I.</param>
		/// <param name="ex">Ex.</param>
		/// <param name="force">If set to <c>true</c> force.</param>
		/// <param name="memberName">Member name.</param>
		/// <param name="sourceFilePath">Source file path.</param>
		/// <param name="sourceLineNumber">Source line number.</param>
		public virtual void Info (string message,
								  int messageID,
								  Exception ex = null,
								  bool force = false,
								  [CallerMemberName] string memberName = "",
								  [CallerFilePath] string sourceFilePath = "",
								  [CallerLineNumber] int sourceLineNumber = 0)
		{
			WriteMessage (LogLevel.Info, message, memberName, sourceFilePath, sourceLineNumber, force, ex);
		}

		/// <summary>
		/// Warn the specified message, ex, force, memberName, sourceFilePath and sourceLineNumber.
		/// </summary>
		/// <param name="message">Message.</param>
		/// <param name="ex">Ex.</param>
		/// <param name="force">If set to <c>true</c> force.</param>
		/// <param name="memberName">Member name.</param>
		/// <param name="sourceFilePath">Source file path.</param>
		/// <param name="sourceLineNumber">Source line number.</param>
		public virtual void Warn (string message,
								  Exception ex = null,
								  bool force = false,
								  [CallerMemberName] string memberName = "",
								  [CallerFilePath] string sourceFilePath = "",
								  [CallerLineNumber] int sourceLineNumber = 0)
		{
			WriteMessage (LogLevel.Warn, message, memberName, sourceFilePath, sourceLineNumber, force, ex);
		}

		/// <summary>
		/// Warn the specified message, messageID, ex, force, memberName, sourceFilePath and sourceLineNumber.
		/// </summary>
		/// <param name="message">Message.</param>
		/// <param name="messageID">Message I.</param>
		/// <param name="ex">Ex.</param>
		/// <param name="force">If set to <c>true</c> force.</param>
		/// <param name="memberName">Member name.</param>
		/// <param name="sourceFilePath">Source file path.</param>
		/// <param name="sourceLineNumber">Source line number.</param>
		public virtual void Warn (string message,
								  int messageID,
								  Exception ex = null,
								  bool force = false,
								  [CallerMemberName] string memberName = "",
								  [CallerFilePath] string sourceFilePath = "",
								  [CallerLineNumber] int sourceLineNumber = 0)
		{
			WriteMessage (LogLevel.Warn, message, memberName, sourceFilePath, sourceLineNumber, force, ex);
		}

        /// <summary>
        /// Writes a log entry to the log at level ERROR.
        /// </summary>
        /// <param name="message">Message.</param>
        /// <param name="ex">Ex.</param>
        /// <param name="force">If set to <c>true</c> force.</param>
        /// <param name="memberName">Name of the member.</param>
        /// <param name="sourceFilePath">The source file path.</param>
        /// <param name="sourceLineNumber">The source line number.</param>
        public virtual void Error (string message,
                                   Exception ex = null,
                                   bool force = false,
                                   [CallerMemberName] string memberName = "",
                                   [CallerFilePath] string sourceFilePath = "",
                                   [CallerLineNumber] int sourceLineNumber = 0)
        {
			WriteMessage (LogLevel.Error, message, memberName, sourceFilePath, sourceLineNumber, force, ex);
		}

		/// <summary>
		/// Error the specified message, messageID, ex, force, memberName, sourceFilePath and sourceLineNumber.
		/// </summary>
		/// <param name="message">Message.</param>
		/// <param name="messageID">Message I.</param>
		/// <param name="ex">Ex.</param>
		/// <param name="force">If set to <c>true</c> force.</param>
		/// <param name="memberName">Member name.</param>
		/// <param name="sourceFilePath">Source file path.</param>
		/// <param name="sourceLineNumber">Source line number.</param>
		public virtual void Error (string message,
								   int messageID,
								   Exception ex = null,
								   bool force = false,
								   [CallerMemberName] string memberName = "",
								   [CallerFilePath] string sourceFilePath = "",
								   [CallerLineNumber] int sourceLineNumber = 0)
		{
			WriteMessage (LogLevel.Error, message, memberName, sourceFilePath, sourceLineNumber, force, ex);
		}

		/// <summary>
		/// Error the specified ex, force, memberName, sourceFilePath and sourceLineNumber.
		/// </summary>
		/// <param name="ex">Ex.</param>
		/// <param name="force">If set to <c>true</c> force.</param>
		/// <param name="memberName">Member name.</param>
		/// <param name="sourceFilePath">Source file path.</param>
		/// <param name="sourceLineNumber">Source line number.</param>
		public virtual void Error (Exception ex,
								   bool force = false,
								   [CallerMemberName] string memberName = "",
								   [CallerFilePath] string sourceFilePath = "",
								   [CallerLineNumber] int sourceLineNumber = 0)
		{
			WriteMessage(LogLevel.Error, string.Empty, memberName, sourceFilePath, sourceLineNumber, force, ex);
		}

		/// <summary>
		/// Writes the message.
		/// </summary>
		/// <param name="logLevel">Log level.</param>
		/// <param name="message">Message.</param>
		/// <param name="memberName">Member name.</param>
		/// <param name="sourceFilePath">Source file path.</param>
		/// <param name="sourceLineNumber">Source line number.</param>
		/// <param name="ex">Ex.</param>
		void WriteMessage (LogLevel logLevel, string message, string memberName, string sourceFilePath, int sourceLineNumber, bool force, Exception ex = null)
		{
			// The lambda defers formatting, so a message that is filtered out is never formatted.
			WriteMessage(logLevel, () => { return m_ILogFormatter.FormatMessage(LogLevelToString(logLevel),
			                                                                    message,
			                                                                    memberName,
			                                                                    sourceFilePath,
			                                                                    sourceLineNumber,
			                                                                    ex); }, force);
		}

		/// <summary>
		/// Writes the message.
		/// </summary>
		/// <param name="logLevel">Log level.</param>
		/// <param name="format">Format.</param>
		/// <param name="memberName">Member name.</param>
		/// <param name="sourceFilePath">Source file path.</param>
		/// <param name="sourceLineNumber">Source line number.</param>
		void WriteMessage (LogLevel logLevel, string format, string memberName, string sourceFilePath, int sourceLineNumber, bool force)
		{
			WriteMessage(logLevel, () => { return m_ILogFormatter.FormatMessage(LogLevelToString(logLevel),
																				format,
																				memberName,
																				sourceFilePath,
				                                                                sourceLineNumber,
																				null); }, force);
		}

        /// <summary>
        /// Writes to log.
        /// </summary>
        /// <param name="logLevel">Log level.</param>
        /// <param name="buildLogMessage">Builds the message.</param>
        void WriteMessage(LogLevel logLevel, Func<string> buildLogMessage, bool force)
        {
            // First, check if we should write the message using the configured LogLevel
			if (LogLevel >= logLevel || force)
            {
                // The level check runs first, so filtered messages never throw here even when the
                // logger is not initialized. A larger LogLevel setting lets more levels through,
                // and force bypasses the setting.
                if (!m_IsInitialized)
                {
                    throw new InvalidOperationException("Logger not initialized");
                }

				lock (m_LockObject)
				{
					// need to build the log message inside of the above lock since the formatter could be using
					// the datetime to build the log which when trying to parse could cause a datetime formatting exception when trying
					// to convert timezone offsets when trying to re-parse the log message
					var logToWrite = buildLogMessage();
                    
				    // The console gets the entry even when no file stream is open.
				    WriteMessageToConsole(logToWrite);

                    if (m_Stream != null && m_Stream.CanWrite)
					{
                        // The file is rolled over before this entry is written, so a file can
                        // exceed the limit by one entry. The steps must run in this order. The
                        // stream is closed first so the file can be moved, and Initialize throws
                        // if a stream is still open. Initialize then opens a new empty file under
                        // today's name. The nested locks re-enter m_LockObject on the same thread.
                        if (m_Stream.Length > MAX_LOG_FILE_SIZE_BYTES)
                        {
                            CloseStream();
                            RenameLogFile();
                            Initialize();
                        }

						// leaveOpen keeps m_Stream open after the writer is disposed. Flushing
						// after every entry puts it on disk right away.
						using (var streamWriter = new StreamWriter(m_Stream, Encoding.UTF8, 512, leaveOpen: true))
						{
							streamWriter.Write(logToWrite);
							streamWriter.Flush();
						}
					}
				}
            }
        }

        protected void WriteMessageToConsole(string message)
        {
            m_SystemIO.ConsoleWriteLine(message);
        }
        /// <summary>
        /// Log levels to string.
        /// </summary>
        /// <returns>The level to string.</returns>
        /// <param name="logLevel">Log level.</param>
        string LogLevelToString(LogLevel logLevel)
		{
			switch(logLevel)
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
					// Any value outside the five named levels throws here. This happens inside the
					// formatting lambda, and so inside the write lock.
					throw new ArgumentOutOfRangeException ("logLevel");
			}
		}
			
        #endregion

        #region File Methods

		/// <summary>
		/// Gets the log file bytes.
		/// </summary>
		/// <returns>The log file bytes.</returns>
		/// <param name="fileName">File name.</param>
		public byte[] GetLogFileBytes(string fileName)
        {
			// fileName is passed through unchanged, so callers supply the path as LogFileNames
			// returns it.
			return m_SystemIO.FileReadAllBytes (fileName);
        }

		/// <summary>
		/// Deletes the log file.
		/// </summary>
		/// <param name="fileName">File name.</param>
		public void DeleteLogFile(string fileName)
        {
			// fileName is passed through unchanged. Deleting today's file while its stream is open
			// depends on the platform.
			m_SystemIO.FileDelete (fileName);
        }
  
        /// <summary>
        /// Rename the log file.
        /// </summary>
        public void RenameLogFile()
        {
            // The first free numeric suffix is used, starting at 1: yyyyMMdd_1.log, then
            // yyyyMMdd_2.log, and so on.
            bool isFileNameUnique = false;
            int i = 0;
            string origName = m_StreamPath ?? Path.Combine(LogFileDirectory, LogFileName);
            
            while (!isFileNameUnique)
            {
                i++;
                string newName = Path.Combine(LogFileDirectory, String.Format("{0}_{1}.log", Path.GetFileNameWithoutExtension(origName), i));
                
                if (!m_SystemIO.FileExists(newName))
                {
                    // The file must not be held open by m_Stream while it is moved. The rollover
                    // in WriteMessage closes the stream before calling this.
                    m_SystemIO.FileMove(origName, newName);
                    isFileNameUnique = true;
                }
            }
        }

        #endregion
    }
}
