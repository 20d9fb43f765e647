/*
 * Pairs a page key with an untyped parameter, one entry of the view navigation stack kept by
 * ViewNavigationHelper.
 */
namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    public class NavigationInfo
    {
        public NavigationInfo(string pageKey, object parameter)
        {
            PageKey = pageKey;
            Parameter = parameter;
        }
        public string PageKey { get; set; }
        public object Parameter { get; set; }
    }
}
