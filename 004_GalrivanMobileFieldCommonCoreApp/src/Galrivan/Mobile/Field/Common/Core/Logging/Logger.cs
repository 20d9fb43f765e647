using Galrivan.Mobile.Field.CoreApplication.Interfaces;

namespace Galrivan.Mobile.Field.Common.Core.Logging
{
    /// <summary>
    /// Static class to help dealing with logging
    /// </summary>
    public static class Logger
    {
        #region Fields

        private static Galrivan.Mobile.Field.CoreApplication.Interfaces.ILogger m_Logger;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the default logger.
        /// </summary>
        /// <value>Reference to instance of an ILogger object.</value>
        public static Galrivan.Mobile.Field.CoreApplication.Interfaces.ILogger Default
        {
            get
            {
                // Null until Initialize has been called.
                return m_Logger;
            }
        }

        #endregion

        #region Public Methods

        public static void Initialize(Galrivan.Mobile.Field.CoreApplication.Interfaces.ILogger logger)
        {
            m_Logger = logger;
        }

        #endregion
    }
}
