/*
 * Change kinds 0 to 2; the default, NoChange, is neither add nor update.
 */
namespace Galrivan.Mobile.Common.Enumerations
{
    public enum CheckChangeType
    {
        NoChange = 0,
        AddChange = 1,
        UpdateChange = 2
    }
}
