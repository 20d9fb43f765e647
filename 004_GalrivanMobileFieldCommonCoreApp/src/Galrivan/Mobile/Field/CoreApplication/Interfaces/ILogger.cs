/*
 * Declares the application log's contract: a settable level, where the log files live and what
 * they are called, opening and closing the stream, one method family per severity, and file
 * management. Each severity has an overload with and one without an integer messageID. The
 * caller's member name, file path and source position are filled in by the compiler through the
 * Caller* attributes, so callers pass only the message, an optional exception and force.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Galrivan.Mobile.Common.Logging;

namespace Galrivan.Mobile.Field.CoreApplication.Interfaces
{
    /// <summary>
    /// The application log (FileLogger), reached through Logger.Default.
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// Settable at run time. LogLevel comes from Galrivan.Mobile.Common.Logging.
        /// </summary>
        LogLevel LogLevel { get; set; }
        string LogFileDirectory { get; }
        string LogFileName { get; }
        /// <summary>
        /// The names of the log files, which can be passed to GetLogFileBytes and DeleteLogFile.
        /// </summary>
        IEnumerable<string> LogFileNames { get; }

        /// <summary>
        /// Initialize and CloseStream bracket the use of the log stream.
        /// </summary>
        void Initialize();
        void CloseStream();

        /// <summary>
        /// The trailing three parameters are not meant to be passed by hand: the compiler supplies
        /// them at each call site.
        /// </summary>
        void Critical(string message, Exception ex = null, bool force = false, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        void Critical(string message, int messageID, Exception ex = null, bool force = false, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        void Debug(string message, Exception ex = null, bool force = false, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        void Debug(string message, int messageID, Exception ex = null, bool force = false, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        void Info(string message, Exception ex = null, bool force = false, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        void Info(string message, int messageID, Exception ex = null, bool force = false, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        void Warn(string message, Exception ex = null, bool force = false, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        void Warn(string message, int messageID, Exception ex = null, bool force = false, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        void Error(string message, Exception ex = null, bool force = false, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        void Error(string message, int messageID, Exception ex = null, bool force = false, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);
        /// <summary>
        /// Logs an exception on its own, without a message or an ID.
        /// </summary>
        void Error(Exception ex, bool force = false, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);

        /// <summary>
        /// Returns the named file's contents as raw bytes.
        /// </summary>
        byte[] GetLogFileBytes(string fileName);
        void DeleteLogFile(string fileName);
        void RenameLogFile();
        /// <summary>
        /// Takes a session name for a separate logger. What that logger writes is up to the
        /// implementation.
        /// </summary>
        void CreateSessionLogger(string sessionName);
    }
}
