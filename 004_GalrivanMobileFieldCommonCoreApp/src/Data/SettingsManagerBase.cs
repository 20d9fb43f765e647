using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using System;
using System.Collections.Generic;
using Galrivan.Mobile.Common.Repository;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Data
{
    /// <summary>
    /// This class is the base for singletons that store Data Collector related settings in memory
    /// </summary>
    /// <remarks>
    /// This base class abstracts common helper methods for DataCollectorProfile and DataCollectorRole managers
    /// </remarks>
    public abstract class SettingsManagerBase<T>
    {
        #region Privates
        private List<T> m_DataCollectorSettings;
        private List<T> m_CurrentCollectorSettings;
        private T m_CurrentCollectorSetting;
        /// <summary>
        /// Both managers fall back to entries under this exact name when the user has none of their
        /// own.
        /// </summary>
        private readonly string m_DefaultSettingsName = "Data Collector Operator";

        private bool m_IsInitialized = false;
        private IRepository m_Repository = null;
        private IAppSettings m_Settings = null;
        #endregion

        #region Properties
        /// <summary>
        /// Common settings shared across both derived classes - a common Master profile name for the default profile
        /// </summary>
        public string DefaultSettingsName
        {
            get { return m_DefaultSettingsName; }
        }

        /// <summary>
        /// Property used to control if this singleton class is initialized
        /// </summary>
        /// <remarks>caller must call Initialize() to set this value to true</remarks>
        protected bool IsInitialized
        {
            get { return m_IsInitialized; }
            set { m_IsInitialized = value; }
        }

        /// <summary>
        /// Convenience object to prevent repeated creation of the repository inside of derived classes
        /// </summary>
        protected IRepository Repository
        {
            get { return m_Repository; }
            set { m_Repository = value; }
        }

        /// <summary>
        /// Convenience repository for settings manager derived classes
        /// </summary>
        protected IAppSettings AppSettings
        {
            get { return m_Settings; }
            set { m_Settings = value; }
        }

        /// <summary>
        /// Provide access to the default user of the device for all derived classes
        /// </summary>
        protected string CurrentUserName
        {
            // Read live from app settings each time, so a later sign-in changes which user the
            // next Initialize picks.
            get
            {
                return AppSettings.UserName;
            }
        }
        /// <summary>
        /// Represents a list of ALL the Data Collector settings for all Profiles OR for all Roles
        /// </summary>
        protected List<T> DataCollectorSettings
        {
            get { return m_DataCollectorSettings; }
            set { m_DataCollectorSettings = value; }
        }

        /// <summary>
        /// Represents a list of settings based on Role or Profile that the current user is authenticated to
        /// </summary>
        protected List<T> CurrentCollectorSettings
        {
            get { return m_CurrentCollectorSettings; }
            set { m_CurrentCollectorSettings = value; }
        }

        /// <summary>
        /// Represents a single setting at a time stored locally based on the current user
        /// </summary>
        protected T CurrentCollectorSetting
        {
            get { return m_CurrentCollectorSetting; }
            set { m_CurrentCollectorSetting = value; }
        }
        /// <summary>
        /// All DataCollector settings for all users - either a list of all profiles, or a list of all roles
        /// </summary>
        public List<T> DCSettingsAll
        {
            // Public access is guarded by the initialized flag; derived classes reading
            // DataCollectorSettings directly bypass it.
            get
            {
                if (!IsInitialized)
                {
                    throw new InvalidOperationException("Requested DataCollector settings are not initialized");
                }
                return DataCollectorSettings;
            }
        }

        /// <summary>
        /// The DataCollector settings for the current user; a subset of DataCollector settings
        /// </summary>
        public List<T> CurrentUserSettings
        {
            // May be an empty list when the user's profile or role matched no entries.
            get
            {
                if (!IsInitialized)
                {
                    throw new InvalidOperationException("Requested DataCollector settings are not initialized");
                }
                return CurrentCollectorSettings;
            }
        }
        #endregion
    }
}
