using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Repository;
using System;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Data
{
    /// <summary>
    /// Class representing the current user's preferences
    /// </summary>
    public class CurrentUserPreferences
    {
        #region Singleton

        private static object lockObject = new object();
        private static CurrentUserPreferences m_CurrentUserPreferences = null;

        /// <summary>
        /// Accessor for the preferences singleton instance
        /// </summary>
        public static CurrentUserPreferences Default
        {
            get
            {
                // Double-checked lazy creation: the outer test skips the lock once the instance
                // exists, and the inner test stops two threads that both passed the outer test
                // from each creating an instance.
                if (m_CurrentUserPreferences == null)
                {
                    lock (lockObject)
                    {
                        if (m_CurrentUserPreferences == null)
                        {
                            m_CurrentUserPreferences = new CurrentUserPreferences();
                        }
                    }
                }
                return m_CurrentUserPreferences;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <remarks>
        /// Locks the constructor so it can only be instantiated from within the class
        /// </remarks>
        private CurrentUserPreferences()
        { }

        #endregion

        bool m_IsInitialized;
        ReadDirection m_DefaultReadDirection;

        /// <summary>
        /// Neither argument is read; the direction is always Forward, and calling this again only
        /// resets it to Forward.
        /// </summary>
        public void Initialize(IRepository repository, string userName)
        {
            m_DefaultReadDirection = ReadDirection.LeftToRight;
            m_IsInitialized = true;
        }

        /// <summary>
        /// Indicates if the CurrentUserPreferences has been initialized with a user and user settings
        /// </summary>
        public bool IsInitialized
        {
            get { return m_IsInitialized; }
        }

        /// <summary>
        /// Indicates the direction that meters should be presented.
        /// </summary>
        public ReadDirection DefaultReadDirection
        {
            get
            {
                // Read access is refused until Initialize has run, so a caller cannot mistake the
                // default enum value for a real user preference.
                if (!IsInitialized)
                {
                    throw new InvalidOperationException("CurrentUserPreferences is not initialized");
                }
                return m_DefaultReadDirection;
            }
        }
    }
}
