using GalaSoft.MvvmLight.Ioc;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Field.Common.Core.Logging;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using Galrivan.Mobile.Common.Repository;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Data
{
    /// <summary>
    /// This class is a singleton that stores Data Collector settings in memory
    /// </summary>
    /// <remarks>This class is created as a Singleton; since it will only be instantiated with a 
    /// single Apps lifetime and needs to be visible to all class modules. The DataCollectorRole
    /// settings at startup are moved into this Singleton object; this allows other modules to
    /// select the appropriate settings.  
    /// </remarks>
    public class DataCollectorRoleManager : SettingsManagerBase<DataCollectorRole>
    {
        #region Fields
        private static object lockObject = new Object();
        /// <summary>
        /// Volatile so the unlocked first read sees a fully constructed instance.
        /// </summary>
        private static volatile DataCollectorRoleManager m_DataCollectorRoleManager = null;
        #endregion

        #region Properties
        /// <summary>
        /// Property to get the singleton from the class
        /// </summary>
        public static DataCollectorRoleManager Default
        {
            get
            {
                // Double-checked locking: the lock is taken only while the instance is still
                // missing.
                if (m_DataCollectorRoleManager == null)
                {
                    lock (lockObject)
                    {
                        if (m_DataCollectorRoleManager == null)
                        {
                            m_DataCollectorRoleManager = new DataCollectorRoleManager();
                        }
                    }
                }
                return m_DataCollectorRoleManager;
            }
        }
        #endregion

        #region Constructor

        private DataCollectorRoleManager()
        {
            InternalInitialize();
        }

        private void InternalInitialize()
        {
            Repository = SimpleIoc.Default.GetInstance<IRepository>();
            AppSettings = SimpleIoc.Default.GetInstance<IAppSettings>();

        }
        #endregion

        #region Methods
        /// <summary>
        /// Call this method to initialize DC Roles; must be called once after construction.
        /// </summary>
        /// <remarks>
        /// This method is kept separate from the constructor as will be initiating db calls;
        /// and this allows to method call to pass without error for unit-testing
        /// </remarks>
        public void Initialize()
        {
            InternalInitialize();

            var settingsList = Repository.GetDataCollectorRoles();
            // With no roles loaded (a new install before its first sync) the manager stays
            // uninitialized and every public lookup throws.
            if (settingsList != null && settingsList.Count > 0)
            {
                DataCollectorSettings = settingsList;
                IsInitialized = true;
                CurrentCollectorSettings = InitializeCurrentUserRole();
            }
        }
        /// <summary>
        /// Method to obtain the DCRole settings for a given user
        /// </summary>
        /// <param name="user">A valid user</param>
        /// <returns>A list of DCRole related to the user</returns>
        public List<DataCollectorRole> GetRoleForUser(User user)
        {
            if (!IsInitialized)
            {
                throw new InvalidOperationException("DataCollectorRoles is not initialized");
            }

            // Exact, case-sensitive match on role name; no match returns an empty list.
            return DataCollectorSettings.Where(role => role.RoleName == user.RoleName).ToList();
        }
        /// <summary>
        /// Method to locate a list of DataCollectorRoles by role name
        /// </summary>
        /// <param name="roleName"></param>
        /// <returns></returns>
        public List<DataCollectorRole> GetRoleByName(string roleName)
        {
            if (!IsInitialized)
            {
                throw new InvalidOperationException("DataCollectorRoles is not initialized");
            }

            return DataCollectorSettings.Where(role => role.RoleName == roleName).ToList();
        }
        /// <summary>
        /// Method to get the current user role's permission
        /// </summary>
        /// <param name="rolePermission">One of the RoleOperationTypes - by name  (either Mobile__Configuration or Mobile__Routing</param>
        /// <returns>Allowed is the default state;; else Not Allowed</returns>
        public RoleAuthorizationType GetCurrentUserRolePermissionByName(RoleOperationType rolePermission)
        {
            if (!IsInitialized)
            {
                throw new InvalidOperationException("DataCollectorRoles is not initialized");
            }

            // Lookup compares against the enum member name, so renaming a RoleOperationType member
            // silently breaks the match.
            var passedProperty = CurrentCollectorSettings.FirstOrDefault(r => r.RolePropertyName == rolePermission.ToString());
            if (passedProperty != null)
            {
                return passedProperty.RolePropertyValue;
            }
            // A permission absent from the current role counts as allowed, not denied.
            return RoleAuthorizationType.Enabled;
        }
        private List<DataCollectorRole> InitializeCurrentUserRole()
        {

            if (CurrentUserName != null)
            {
                // Logged only when a user name is set; the repository lookup below still runs with
                // a null name.
                Logger.Default.Info("InitializeCurrentUserRole " + CurrentUserName);
            }

            //Default - we'll return the default role
            List<DataCollectorRole> currentRole = DCSettingsAll.Where(role => role.RoleName == DefaultSettingsName)
                                                            .ToList();

            //Override - if we find the user; and the User has a permission set
            User user = Repository.GetUser(CurrentUserName);
            if (user != null && !string.IsNullOrEmpty(user.RoleName))
            {
                // A role name that matches nothing leaves the user with no entries, so every
                // permission then defaults to allowed.
                currentRole = DCSettingsAll.Where(role => role.RoleName == user.RoleName)
                                                                    .ToList();
            }
            return currentRole;
        }
    }
    #endregion
}
