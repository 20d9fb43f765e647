using Galrivan.Mobile.Common.Enumerations;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Interfaces
{
    /// <summary>
    /// Opens the system settings page for the location given.
    /// </summary>
    public interface ISettingsNavigator
    {
        void OpenSettings(SettingsLocation settingsLocation);
    }
}
