/*
 * Holds one process-wide ILogger. Default returns null until Initialize runs, and each later call
 * replaces it.
 */
using Galrivan.Mobile.Common.Logging;

namespace Galrivan.Mobile.Common.Logging
{
    public static class Logger
    {
        static ILogger m_Logger;
        public static ILogger Default { get { return m_Logger; } }

        public static void Initialize(ILogger logger)
        {
            m_Logger = logger;
        }
    }
}
