// Stand-in for Plugin.Permissions' CrossPermissions: the phone's permission service.
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        public static IPermissions Current { get; } = new DevicePermissions();
    }
}
