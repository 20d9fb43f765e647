/*
 * Defines the log record that Log builds and passes to ILogProvider.WriteToLog. Its UTC timestamp
 * is taken at construction, its message is formatted once up front, and its properties have only
 * private setters.
 */
using System;
using System.Globalization;
using System.Text;

namespace Galrivan.Mobile.Radio.Diagnostics
{
    /// <summary>
    /// Represents one base log entry.
    /// </summary>
    public interface ILogEntry
    {
        DateTime Timestamp { get; }
        LogLevel LogLevel { get; }
        string Module { get; }
        string Message { get; }
        Exception Exception { get; }
    }

    public class LogEntry : ILogEntry
    {
        #region Constructors
        /// <summary>
        /// Passes null args, so the message is stored as given without String.Format.
        /// </summary>
        public LogEntry(
            LogLevel logLevel,
            string module,
            Exception exception,
            string message)
            : this(logLevel, module, exception, message, null)
        {
        }

        public LogEntry(
            LogLevel logLevel,
            string module,
            Exception exception,
            string format,
            params object[] args)
        {
            // These throws reject Undefined and blank text; when the call comes from
            // Log.LogMessage they are caught there and the entry is dropped.
            if (logLevel == LogLevel.Undefined)
                throw new ArgumentException("The logLevel parameter may not be Undefined.");
            if (String.IsNullOrWhiteSpace(format))
                throw new ArgumentException("You must provide a message.");

            this.Timestamp = DateTime.UtcNow;
            this.LogLevel = logLevel;
            this.Module = module;
            this.Exception = exception;
            // The current culture is used only when args are present; for example, format "{0} -
            // {1}" with args "A", "B" stores "A - B".
            this.Message = args != null && args.Length > 0
                ? String.Format(CultureInfo.CurrentCulture, format, args)
                : format;
        }
        #endregion

        #region ILogEntry Implementation
        public DateTime Timestamp { get; private set; }
        public LogLevel LogLevel { get; private set; }
        public string Module { get; private set; }
        public Exception Exception { get; private set; }
        public string Message { get; private set; }
        #endregion

        public override string ToString()
        {
            // The / and : in this pattern are the culture's date and time separators. The line
            // reads timestamp, level, " - ", module, ": " and message, with the exception text on
            // its own line when present.
            var sb = new StringBuilder(Timestamp.ToString("MM/dd/yyyy HH:mm:ss.fff"));
            sb.Append(" ").Append(LogLevel.ToString())
                .Append(" - ")
                .Append(Module)
                .Append(": ").AppendLine(Message);
            if (Exception != null)
                sb.AppendLine(Exception.ToString());
            return sb.ToString();
        }
    }
}
