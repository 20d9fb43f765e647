using System.Threading.Tasks;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using System.Collections.Generic;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Plugins
{
    /// <summary>
    /// Plugins.Permissions is the entity that manages all the various device permissions.
    /// </summary>
    public static class Permissions
    {
        static IPermissions permissions;
        public static IPermissions Instance
        {
            get
            {
                // Resolved on first read; a value assigned through the setter replaces the plugin
                // default, and assigning null restores it on the next read.
                return permissions ?? (permissions = CrossPermissions.Current);
            }
            set
            {
                permissions = value;
            }
        }

        
        /// <summary>
        /// Checks whether the device permission has been granted.
        /// </summary>
        /// <returns><c>true</c> if the permission is granted.</returns>
        public static async Task<bool> CheckDevicePermission(Permission permission)
        {
            PermissionStatus status = await Instance.CheckPermissionStatusAsync(permission);
            return status == PermissionStatus.Granted;
        }

        /// <summary>
        /// Requests the device permissions.
        /// </summary>
        /// <returns>The device permissions.</returns>
        public static async Task<bool> RequestDevicePermissions(Permission permission)
        {
            // An already granted permission returns true without prompting the user.
            bool permissionGranted = await CheckDevicePermission(permission);

            if (!permissionGranted)
            {
                // Any returned permission that is not Granted, including Denied and Unknown, makes
                // the result false.
                Dictionary<Permission, PermissionStatus> dict = await Permissions.Instance.RequestPermissionsAsync(permission);

                foreach (Permission key in dict.Keys)
                {
                    if (dict[key] != PermissionStatus.Granted)
                    {
                        return false;
                    }
                }
            }

            // Reached both when the permission was already granted and when every requested entry
            // came back Granted.
            return true;
        }

        /// <summary>
        /// Opens the application's settings.
        /// </summary>
        public static void OpenAppSettings()
        {
            Instance.OpenAppSettings();
        }
    }
}
