// Stand-in for Rg.Plugins.Popup's navigation extensions: a popup is pushed on, and popped from,
// the modal stack of the app's main page, whichever page's Navigation it is called on (a popup
// page calls it on its own Navigation before it is shown).
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Extensions
{
    public static class PopupNavigationExtensions
    {
        public static Task PushPopupAsync(this INavigation navigation, PopupPage page, bool animate = true)
        {
            return Application.Current.MainPage.Navigation.PushModalAsync(page, animate && page.IsAnimationEnabled);
        }

        /// <summary>
        /// Closes the top popup; does nothing when no popup is shown.
        /// </summary>
        public static Task PopPopupAsync(this INavigation navigation, bool animate = true)
        {
            var modalStack = Application.Current.MainPage.Navigation.ModalStack;
            if (modalStack.LastOrDefault() is PopupPage popup)
            {
                return Application.Current.MainPage.Navigation.PopModalAsync(animate && popup.IsAnimationEnabled);
            }
            return Task.CompletedTask;
        }
    }
}
