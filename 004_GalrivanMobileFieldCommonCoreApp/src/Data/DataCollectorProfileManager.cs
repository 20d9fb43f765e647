using GalaSoft.MvvmLight.Ioc;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Galrivan.Mobile.Common.Repository;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Data
{
    /// <summary>
    /// This class is a singleton that stores Data Collector settings in memory
    /// </summary>
    /// <remarks>This class is created as a Singleton; since it will only be instantiated with a 
    /// single Apps lifetime and needs to be visible to all class modules. The DataCollectorProfile
    /// settings at startup are moved into this Singleton object; this allows other modules to
    /// select the appropriate settings.  The DataCollectorProfile name was selected to be more generic
    /// as we intend to use 3 profiles: Collector, Driver, Supervisor - these profiles can be used to 
    /// create derived classes to select the profile to use, but all optionally controlled from the
    /// Admin-Client User interface</remarks>
    public class DataCollectorProfileManager : SettingsManagerBase<DataCollectorProfile>
    {
        #region Fields
        private static object lockObject = new Object();
        /// <summary>
        /// Volatile so the double-checked read outside the lock never sees a partly constructed
        /// instance.
        /// </summary>
        private static volatile DataCollectorProfileManager m_DataCollectorProfileManager = null;
        #endregion

        #region Properties
        /// <summary>
        /// Property to get the singleton from the class
        /// </summary>
        public static DataCollectorProfileManager Default
        {
            get
            {
                // The first null check skips the lock once created; the second, inside the lock,
                // stops two threads from both constructing.
                if (m_DataCollectorProfileManager == null)
                {
                    lock (lockObject)
                    {
                        if (m_DataCollectorProfileManager == null)
                        {
                            m_DataCollectorProfileManager = new DataCollectorProfileManager();
                        }
                    }
                }
                return m_DataCollectorProfileManager;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Only resolves services from the container; no repository data is read until Initialize
        /// is called.
        /// </summary>
        private DataCollectorProfileManager()
        {
            InternalInit();
        }

        private void InternalInit()
        {
            Repository = SimpleIoc.Default.GetInstance<IRepository>();
            AppSettings = SimpleIoc.Default.GetInstance<IAppSettings>();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Call this method to initialize DC Profiles; must be called once after construction.
        /// </summary>
        /// <remarks>
        /// This method is kept separate from the constructor as will be initiating db calls;
        /// and this allows to method call to pass without error for unit-testing
        /// </remarks>
        public void Initialize()
        {
            InternalInit(); //no harm in calling repeatedly, and needed for unit tests

            var settingsList = Repository.GetDataCollectorProfiles();

            // An empty or null list (a new install before its first sync) leaves IsInitialized
            // false, so every getter after this throws InvalidOperationException.
            if (settingsList != null && settingsList.Count > 0)
            {
                DataCollectorSettings = settingsList;
                IsInitialized = true;
                CurrentCollectorSettings = InitializeCurrentUserProfile();
            }
        }

        /// <summary>
        /// Method to obtain the DCProfile settings for a given user
        /// </summary>
        /// <param name="user">A valid user</param>
        /// <returns>A list of DCProfile related to the user</returns>
        public List<DataCollectorProfile> GetProfileForUser(User user)
        {
            if (!IsInitialized)
            {
                throw new InvalidOperationException("DataCollectorProfiles is not initialized");
            }

            // Matching is exact and case sensitive; an unknown profile name yields an empty list,
            // not an error.
            return DataCollectorSettings.Where(profile => profile.ProfileDetailName == user.ProfileName).ToList();
        }
        /// <summary>
        /// Method to locate a list of DataCollectorProfiles by profile name
        /// </summary>
        /// <param name="profileName"></param>
        /// <returns></returns>
        public List<DataCollectorProfile> GetProfileByName(string profileName)
        {
            if (!IsInitialized)
            {
                throw new InvalidOperationException("DataCollectorProfiles is not initialized");
            }

            return DataCollectorSettings.Where(profile => profile.ProfileDetailName == profileName).ToList();
        }
        /// <summary>
        /// Method returns the curren user's profile setting based on a property name passed
        /// </summary>
        /// <param name="ppName">ProfileSettings Enumeration</param>
        /// <returns>Value of PropertyType passed in; or the default value</returns>
        public T GetProfilePropertyValue<T>(ProfilePropertyNames ppName, T defaultValue = default)
        {
            if (!IsInitialized)
            {
                throw new InvalidOperationException("DataCollectorProfiles is not initialized");
            }
            // Only the first entry with this property name counts if the current profile holds
            // duplicates.
            var passedProperty = CurrentCollectorSettings.FirstOrDefault(r => r.ProfilePropertyName == ppName);
            if (passedProperty != null)
            {
                // Bool gives bool, Double double, Int int (or an enum T), String string. A failed
                // conversion, or a value whose type is not T, falls back to defaultValue.
                var converted = ConvertProfilePropertyToValue(passedProperty);
                if (converted is T || (converted is int && typeof(T).IsEnum))
                {
                    return (T)converted;
                }
            }
            return defaultValue;
        }
        /// <summary>
        /// Starts from the shared default profile and swaps in the user's own profile only if the
        /// user exists and names one.
        /// </summary>
        private List<DataCollectorProfile> InitializeCurrentUserProfile()
        {
            //Default - we'll return the default profile
            List<DataCollectorProfile> currentProfile = DCSettingsAll.Where(profile => profile.ProfileDetailName == DefaultSettingsName)
                                                            .ToList();

            //Override - if we find the user; and the User has a permission set
            User user = Repository.GetUser(CurrentUserName);
            if (user != null && !string.IsNullOrEmpty(user.ProfileName))
            {
                // If the user's profile name matches nothing, the result is empty rather than the
                // default profile.
                currentProfile = DCSettingsAll.Where(profile => profile.ProfileDetailName == user.ProfileName)
                                                                    .ToList();
            }
            return currentProfile;
        }

        private object ConvertProfilePropertyToValue(DataCollectorProfile dcProfile)
        {
            object returnValue = null;
            try
            {
                // Any other parameter type falls through and returns null.
                switch (dcProfile.ProfilePropertyType)
                {
                    case DataCollectorParameterType.Boolean:
                        returnValue = Convert.ToBoolean(dcProfile.ProfilePropertyValue);
                        break;
                    case DataCollectorParameterType.Float:
                        // Float text is read with the invariant culture, so a dot is always the
                        // decimal separator.
                        returnValue = Convert.ToDouble(dcProfile.ProfilePropertyValue, CultureInfo.InvariantCulture);
                        break;
                    case DataCollectorParameterType.Integer:
                        returnValue = Convert.ToInt32(dcProfile.ProfilePropertyValue);
                        break;
                    case DataCollectorParameterType.String:
                        returnValue = dcProfile.ProfilePropertyValue;
                        break;
                }
            }
            catch
            {
                returnValue = null;
            }
            return returnValue;
        }
    }

    #endregion
}
