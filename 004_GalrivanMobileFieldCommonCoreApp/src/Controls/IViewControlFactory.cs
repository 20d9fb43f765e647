/*
 * Looks up reading dialog and simple navigation controls by a name string.
 */
namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls
{
    public interface IViewControlFactory
    {
        IReadingDialog GetControlByName(string controlName);

        ISimpleNavigationControl GetSimpleNavigationControlByName(string controlName);
    }
}
