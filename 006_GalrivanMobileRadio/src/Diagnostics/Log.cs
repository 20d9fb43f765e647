/*
 * Routes diagnostic messages to the LogProvider set for the process. The static Critical, Error,
 * Warning, Information and Verbose overloads and the call-trace helpers all pass through one
 * internal LogMessage, which builds a LogEntry and hands it to that provider. Filtering rests on
 * ShouldLog, which compares the provider's level with the message level unless the caller forces
 * it. The Func overloads run ShouldLog first, so a message builder is skipped when its level is
 * filtered out. Every write goes through one shared lock, and any failure while building or
 * writing an entry is swallowed. LogProperties dumps an object's property and field values at
 * Verbose level on a background task.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using System.Reflection;
using Galrivan.Mobile.Pnapi;

namespace Galrivan.Mobile.Radio.Diagnostics
{
    public static class Log
    {
        #region Properties & Fields

        /// <summary>
        /// Both LogMessage overloads take this lock, so calls into LogProvider.WriteToLog from
        /// different threads run one at a time.
        /// </summary>
        private static object writeLock = new object();
        private const string TraceModuleName = "TRACE";
        /// <summary>
        /// The placeholders are the module, the calling member name and the extra message, which
        /// CallStart fills in; CallEnd's format mirrors this one with minus signs.
        /// </summary>
        private const string CallStartWithMessageFormat = "+++ {0} - {1} ({2}) +++";
        private const string CallEndWithMessageFormat = "--- {0} - {1} ({2}) ---";
        
        /// <summary>
        /// This is null until set; while it is null nothing is written, even with force, and
        /// unforced calls fail ShouldLog.
        /// </summary>
        public static ILogProvider LogProvider { get; set; }

        #endregion

        #region Log Methods

        public static void Critical(string module, string message, bool force = false)
        {
            LogMessage(LogLevel.Critical, force, module, null, message);
        }

        /// <summary>
        /// The builder is called only after ShouldLog passes, so costly message text is not built
        /// for filtered levels; LogMessage then checks again under the lock.
        /// </summary>
        public static void Critical(string module, Func<string> messageBuilder, bool force = false)
        {
            if (ShouldLog(LogLevel.Critical, force))
                LogMessage(LogLevel.Critical, force, module, null, messageBuilder());
        }

        /// <summary>
        /// The exception's Message becomes the entry text; a null exception throws
        /// NullReferenceException here, before the guarded try in LogMessage, so it reaches the
        /// caller.
        /// </summary>
        public static void Critical(string module, Exception exception, bool force = false)
        {
            LogMessage(LogLevel.Critical, force, module, exception, exception.Message);
        }

        public static void Critical(string module, Exception exception, string message, bool force = false)
        {
            LogMessage(LogLevel.Critical, force, module, exception, message);
        }

        public static void Error(string module, string message, bool force = false)
        {
            LogMessage(LogLevel.Error, force, module, null, message);
        }

        public static void Error(string module, Func<string> messageBuilder, bool force = false)
        {
            if (ShouldLog(LogLevel.Error, force))
                LogMessage(LogLevel.Error, force, module, null, messageBuilder());
        }

        public static void Error(string module, Exception exception, bool force = false)
        {
            LogMessage(LogLevel.Error, force, module, exception, exception.Message);
        }

        public static void Error(string module, Exception exception, string message, bool force = false)
        {
            LogMessage(LogLevel.Error, force, module, exception, message);
        }

        public static void Warning(string module, string message, bool force = false)
        {
            LogMessage(LogLevel.Warning, force, module, null, message);
        }

        public static void Warning(string module, Func<string> messageBuilder, bool force = false)
        {
            if (ShouldLog(LogLevel.Warning, force))
                LogMessage(LogLevel.Warning, force, module, null, messageBuilder());
        }

        public static void Warning(string module, Exception exception, bool force = false)
        {
            LogMessage(LogLevel.Warning, force, module, exception, exception.Message);
        }

        public static void Warning(string module, Exception exception, string message, bool force = false)
        {
            LogMessage(LogLevel.Warning, force, module, exception, message);
        }

        public static void Information(string module, string message, bool force = false)
        {
            LogMessage(LogLevel.Information, force, module, null, message);
        }

        public static void Information(string module, Func<string> messageBuilder, bool force = false)
        {
            if (ShouldLog(LogLevel.Information, force))
                LogMessage(LogLevel.Information, force, module, null, messageBuilder());
        }

        public static void Information(string module, Exception exception, bool force = false)
        {
            LogMessage(LogLevel.Information, force, module, exception, exception.Message);
        }

        public static void Information(string module, Exception exception, string message, bool force = false)
        {
            LogMessage(LogLevel.Information, force, module, exception, message);
        }

        public static void Verbose(string module, string message, bool force = false)
        {
            LogMessage(LogLevel.Verbose, force, module, null, message);
        }

        public static void Verbose(string module, Func<string> messageBuilder, bool force = false)
        {
            if (ShouldLog(LogLevel.Verbose, force))
                LogMessage(LogLevel.Verbose, force, module, null, messageBuilder());
        }

        public static void Verbose(string module, Exception exception, bool force = false)
        {
            LogMessage(LogLevel.Verbose, force, module, exception, exception.Message);
        }

        public static void Verbose(string module, Exception exception, string message, bool force = false)
        {
            LogMessage(LogLevel.Verbose, force, module, exception, message);
        }

        // Trace functions provided for completeness to have a way to trace
        // all functions in debug mode to simulate module entry(call) and exit
        public static void CallStart(string module, [System.Runtime.CompilerServices.CallerMemberName] string functionName = "", string message = "", bool force = false)
        {
            // This is written at Verbose under module TRACE, and CallerMemberName fills
            // functionName, so CallStart("Radio") called from a method named Open gives "+++ Radio
            // - Open () +++".
            LogMessage(LogLevel.Verbose, force, TraceModuleName, null, CallStartWithMessageFormat, module, functionName, message);
        }

        public static void CallEnd(string module, [System.Runtime.CompilerServices.CallerMemberName] string functionName = "", string message = "", bool force = false)
        {
            LogMessage(LogLevel.Verbose, force, TraceModuleName, null, CallEndWithMessageFormat, module, functionName, message);
        }

        #endregion
        #region Private and Internal methods
        /// <summary>
        /// Higher enum values mean more detail, so a provider at Warning (3) passes Error (2)
        /// because 3 &gt;= 2 but drops Information (4); a provider at Undefined (0) passes nothing
        /// unforced.
        /// </summary>
        public static bool ShouldLog(LogLevel logLevel, bool force)
        {
            return force || (LogProvider != null && LogProvider.LogLevel >= logLevel);
        }

        #endregion
        #region Public Methods
        internal static void LogMessage(ILogEntry logEntry, bool force)
        {
            // This null check sits outside the try, so unlike other failures it reaches the caller
            // as ArgumentNullException.
            if (logEntry == null)
                throw new ArgumentNullException("logEntry");

            lock (writeLock)
            {
                try
                {
                    // Let the ILogProvider itterate the NativeLogProviders 
                    // to check which one actually needs to write the log out
                    if ( ShouldLog(logEntry.LogLevel, force))
                    {
                        LogProvider?.WriteToLog(logEntry);
                    }

                }
                catch
                {
                    // silently ignore the problem with logging
                }
            }
        }
        #endregion

        #region Properties Logger
        /// <summary>
        /// The message overloads pass no args, so params gives an empty array and LogEntry keeps
        /// the text literally, braces included; only the trace helpers supply args to format. If
        /// the LogEntry constructor throws on an Undefined level or blank text, the catch below
        /// drops the entry silently.
        /// </summary>
        internal static void LogMessage(LogLevel logLevel, bool force, string module, Exception exception, string format, params object[] args)
        {
            lock (writeLock)
            {
                try
                {
                    // Let the ILogProvider itterate the NativeLogProviders 
                    // to check which one actually needs to write the log out
                    if (ShouldLog(logLevel, force))
                        LogProvider?.WriteToLog(new LogEntry(logLevel, module, exception, format, args));
                }
                catch (Exception)
                {
                    // silently ignore the problem with logging
                }
            }
        }

        public static void LogProperties(object item)
        {
            // The level check runs on the calling thread, but the reflection walk and the Verbose
            // write run later on a task. The values are read at that later time, and any exception
            // stays inside the discarded task.
            if (ShouldLog(LogLevel.Verbose, false))
            {
                Task.Factory.StartNew(() =>
                {
                    Verbose("Prop Log", GetPropertiesOfObject(item));
                });
            }
        }

        /// <summary>
        /// Lists each non-null property and field value as a "Name: value" line between start and
        /// finish markers; a null item throws at GetType.
        /// </summary>
        private static String GetPropertiesOfObject(object item)
        {
            StringBuilder sb = new StringBuilder();

            Type itemType = item.GetType();
            sb.Append("Started Logging all properties of " + itemType.Name + "\n");
            // Properties
            var allProps = itemType.GetRuntimeProperties();
            foreach (var prop in allProps)
            {
                object val = prop.GetValue(item);
                if (val != null)
                {
                    sb.Append(prop.Name + ": " + (val != null ? val.ToString() : null) + "\n");
                }
            }

            // Fields
            var allFields = itemType.GetRuntimeFields();
            foreach (var field in allFields)
            {
                object val = field.GetValue(item);
                if (val != null)
                {
                    sb.Append(field.Name + ": " + (val != null ? val.ToString() : null) + "\n");
                }
            }

            // This is an exact type match, so only PnapiRsp itself, not a derived type, gets its
            // SecurityLog entries, SecurityState, PerifRecord and GeoModeInfo expanded. Each is
            // expanded recursively with its own start and finish markers.
            if (itemType == typeof(PnapiRsp))
            {
                PnapiRsp rsp = item as PnapiRsp;
                if (rsp.SecurityLog != null)
                {
                    foreach (S100EpSecurityLogEntry secLogEntry in rsp.SecurityLog)
                    {
                        sb.Append(GetPropertiesOfObject(secLogEntry));
                    }
                         
                }

                if(rsp.SecurityState != null)
                {
                    sb.Append(GetPropertiesOfObject(rsp.SecurityState));

                }
                if (rsp.PerifRecord != null)
                {
                    sb.Append(GetPropertiesOfObject(rsp.PerifRecord));

                }
                if (rsp.GeoModeInfo != null)
                {
                    sb.Append(GetPropertiesOfObject(rsp.GeoModeInfo));

                }
            }

            sb.Append("Finished Logging all properties of " + itemType.Name + "\n");
            return sb.ToString();
        }
        #endregion
    }
}
