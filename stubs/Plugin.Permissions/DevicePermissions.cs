// Stand-in for the phone's permission table: a permission is Unknown until the app asks for it;
// the phone's user (the host program) grants what the app asks for.
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions
{
    internal sealed class DevicePermissions : IPermissions
    {
        private readonly Dictionary<Permission, PermissionStatus> m_Statuses = new Dictionary<Permission, PermissionStatus>();

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
        {
            lock (m_Statuses)
            {
                return Task.FromResult(m_Statuses.TryGetValue(permission, out var status) ? status : PermissionStatus.Unknown);
            }
        }

        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            var result = new Dictionary<Permission, PermissionStatus>();
            lock (m_Statuses)
            {
                foreach (var permission in permissions)
                {
                    m_Statuses[permission] = PermissionStatus.Granted;
                    result[permission] = PermissionStatus.Granted;
                }
            }
            return Task.FromResult(result);
        }

        /// <summary>
        /// The phone has no settings screen of its own to open.
        /// </summary>
        public bool OpenAppSettings()
        {
            return false;
        }
    }
}
