using GalaSoft.MvvmLight.Ioc;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Common.Repository;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Galrivan.Mobile.Common.Data
{
    /// <summary>
    /// Class to manage a profile based on a user.
    /// </summary>
    public class DataCollectorProfileManager : SettingsManagerBase<DataCollectorProfile>
    {
        /// <summary>
        /// Gets the default instance.
        /// </summary>
        /// <value>
        /// The default instance.
        /// </value>
        public static DataCollectorProfileManager Default
        {
            // First access creates the instance through a double-checked lock, so concurrent
            // callers share one object and only one construction runs.
            get
            {
                if (m_DataCollectorProfileManager == null)
                {
                    lock (lockObject)
                    {
                        // Re-checked under the lock because another thread may have created the
                        // instance while this one waited.
                        if (m_DataCollectorProfileManager == null)
                        {
                            m_DataCollectorProfileManager = new DataCollectorProfileManager();
                        }
                    }
                }

                return m_DataCollectorProfileManager;
            }
        }

        /// <summary>
        /// Prevents a default instance of the <see cref="DataCollectorProfileManager"/> class from being created.
        /// </summary>
        private DataCollectorProfileManager()
        {
            // Resolving services here requires them to be registered with SimpleIoc before Default
            // is first read.
            InternalInit();
        }

        /// <summary>
        /// Internals the init.
        /// </summary>
        private void InternalInit()
        {
            Repository = SimpleIoc.Default.GetInstance<IRepository>();
            AppSettings = SimpleIoc.Default.GetInstance<IAppSettings>();
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public void Initialize()
        {
            // Services are resolved again so that registrations replaced after construction take
            // effect.
            InternalInit();

            var settingsList = Repository.DataCollectorCache.GetDataCollectorProfiles;
            // A null or empty profile list leaves IsInitialized unchanged, so the getters below
            // keep throwing until profiles exist.
            if (settingsList != null && settingsList.Count > 0)
            {
                DataCollectorSettings = settingsList;
                IsInitialized = true;
            }

            // The current profile is chosen even when no profiles were loaded.
            CurrentCollectorSettings = InitializeCurrentUserProfile();
        }

        /// <summary>
        /// Gets the profile for the given user.
        /// </summary>
        /// <param name="user">The user.</param>
        public List<DataCollectorProfile> GetProfileForUser(User user)
        {
            // Profiles must have been loaded by Initialize before this is called.
            if (!IsInitialized)
            {
                throw new InvalidOperationException("DataCollectorProfiles is not initialized");
            }

            // A null user throws here; a user whose profile name matches nothing gets an empty
            // list.
            return DataCollectorSettings.Where(profile => profile.ProfileDetailName == user.ProfileName).ToList();
        }

        /// <summary>
        /// Gets the profile by name.
        /// </summary>
        /// <param name="profileName">Name of the profile.</param>
        public List<DataCollectorProfile> GetProfileByName(string profileName)
        {
            if (!IsInitialized)
            {
                throw new InvalidOperationException("DataCollectorProfiles is not initialized");
            }

            return DataCollectorSettings.Where(profile => profile.ProfileDetailName == profileName).ToList();
        }

        /// <summary>
        /// Gets the profile property value.
        /// </summary>
        /// <param name="ppName">The pp name.</param>
        /// <param name="defaultValue">The default value to return if the item isn't found.</param>
        public T GetProfilePropertyValue<T>(ProfilePropertyNames ppName, T defaultValue = default(T))
        {
            if (!IsInitialized)
            {
                throw new InvalidOperationException("DataCollectorProfiles is not initialized");
            }

            // Only the first matching property is used when a profile repeats a name.
            var value = CurrentCollectorSettings.FirstOrDefault(r => r.ProfilePropertyName == ppName);
            if (value != null)
            {
                // A value that failed conversion, or whose type is not T, falls back to
                // defaultValue; an Integer value is also read as an enum T.
                var converted = ConvertProfilePropertyToValue(value);
                if (converted is T || (converted is int && typeof(T).IsEnum))
                {
                    return (T)converted;
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// Initializes the current user profile.
        /// </summary>
        private List<DataCollectorProfile> InitializeCurrentUserProfile()
        {
            // The default-named profile is the fallback when the user is unknown or has no profile
            // name.
            var settings = DCSettingsAll.Where(profile => profile.ProfileDetailName == DefaultSettingsName).ToList();
            var currentUser = Repository.GetUser(CurrentUserName);
            if (currentUser != null && !String.IsNullOrEmpty(currentUser.ProfileName))
            {
                // A named profile replaces the default completely, so an unmatched name yields an
                // empty list rather than the defaults.
                settings = DCSettingsAll.Where(profile => profile.ProfileDetailName == currentUser.ProfileName).ToList();
            }
            return settings;
        }

        /// <summary>
        /// Converts the profile property to value.
        /// </summary>
        /// <param name="dcProfile">The dc profile.</param>
        private object ConvertProfilePropertyToValue(DataCollectorProfile dcProfile)
        {
            object theValue = null;
            try
            {
                // Parameter types not listed here leave the value null.
                switch (dcProfile.ProfilePropertyType)
                {
                    case DataCollectorParameterType.Boolean:
                        theValue = Convert.ToBoolean(dcProfile.ProfilePropertyValue);
                        break;
                    case DataCollectorParameterType.Float:
                        // Float text is read with the invariant culture, so a dot is always the
                        // decimal separator.
                        theValue = Convert.ToDouble(dcProfile.ProfilePropertyValue, CultureInfo.InvariantCulture);
                        break;
                    case DataCollectorParameterType.Integer:
                        theValue = Convert.ToInt32(dcProfile.ProfilePropertyValue);
                        break;
                    case DataCollectorParameterType.String:
                        theValue = dcProfile.ProfilePropertyValue;
                        break;
                }
            }
            catch
            {
                // Unparsable text becomes null rather than an exception, and callers see it as
                // missing.
                theValue = null;
            }

            return theValue;
        }

        /// <summary>
        /// Lock Object to create a thread safe singleton
        /// </summary>
        private static object lockObject = new object();

        /// <summary>
        /// Holds a reference to the only instance of the singleton.
        /// </summary>
        private static volatile DataCollectorProfileManager m_DataCollectorProfileManager = null;
    }
}
