/*
 * Search is implicitly 0 and the default; Filter is 1.
 */
namespace Galrivan.Mobile.Common.Enumerations
{
    public enum FilterPanelVisibility
    {
        Search,
        Filter
    }
}
