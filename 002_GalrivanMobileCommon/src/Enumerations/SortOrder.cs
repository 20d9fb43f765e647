/*
 * Sort direction: ascending (0, the default) or descending (1).
 */
namespace Galrivan.Mobile.Common.Enumerations
{
    public enum SortOrder
    {
        Ascending, // 0
        Descending // 1
    }
}
