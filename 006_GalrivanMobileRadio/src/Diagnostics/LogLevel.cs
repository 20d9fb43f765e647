/*
 * Severity levels, lower values more severe, and the provider contract that Log filters against
 * and writes to.
 */
namespace Galrivan.Mobile.Radio.Diagnostics
{
    public enum LogLevel
    {
        Undefined = 0,
        Critical = 1,
        Error = 2,
        Warning = 3,
        Information = 4,
        Verbose = 5
    }

    public interface ILogProvider
    {
        LogLevel LogLevel { get; }
        void WriteToLog(ILogEntry message);
    }
}
