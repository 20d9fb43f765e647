using System;

namespace Galrivan.Mobile.Common.Logging
{
    /// <summary>
    /// Turns one log entry into the text that is written; the level comes as a string so a sink can
    /// filter on it.
    /// </summary>
    public interface ILogFormatter
    {
        /// <summary>
        /// Formats a log message
        /// </summary>
        /// <param name="logLevel">Log level provided as string so logger can do filtering by level</param>
        /// <param name="message">Actual message</param>
        /// <param name="memberName">The Method Name</param>
        /// <param name="sourceFilePath">The File full path</param>
        /// <param name="sourceLineNumber">Line number in File</param>
        /// <returns></returns>
        string FormatMessage(string logLevel, string message, string memberName, string sourceFilePath, int sourceLineNumber, Exception ex = null);
    }
}
