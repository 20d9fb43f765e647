/*
 * Turns a log level, message, caller location and optional exception into one string.
 */
using System;

namespace Galrivan.Mobile.Field.CoreApplication.Interfaces
{
    public interface ILogFormatter
    {
        string FormatMessage(string logLevel, string message, string memberName, string sourceFilePath, Int32 sourceLineNumber, Exception ex = null);
    }
}
