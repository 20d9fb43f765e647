/*
 * Settings location, with GPS as its only member (value 0).
 */
namespace Galrivan.Mobile.Common.Enumerations
{
    public enum SettingsLocation
    {
        GPS,
    } 
}
