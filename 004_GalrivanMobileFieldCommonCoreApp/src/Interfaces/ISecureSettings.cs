/*
 * Declares string settings keyed by user name and key, with get, add-or-update and remove
 * operations.
 */
namespace Galrivan.Mobile.Field.Common.CoreApplication.Interfaces
{
    public interface ISecureSettings
    {
        string GetSetting(string userName, string key);
        void AddOrUpdateSetting(string userName, string key, string value);
        void RemoveSetting(string userName, string key);
    }
}
