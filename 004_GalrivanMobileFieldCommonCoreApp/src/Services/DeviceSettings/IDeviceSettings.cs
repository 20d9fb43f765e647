namespace Galrivan.Mobile.Field.Common.CoreApplication.Services.DeviceSettings
{
    /// <summary>
    /// Device behaviour the app switches (screen kept on while reading).
    /// </summary>
    public interface IDeviceSettings
    {
        bool KeepScreenOn { get; set; }
    }
}
