/*
 * Extends the MvvmLight INavigationService with Xamarin.Forms operations: resolving pages by key,
 * modal push and pop, popping to root, going back to a key, and setting the master-detail page.
 * UpdateDetail accepts either a page key with an optional parameter or an UpdateDetailViews value.
 */
using GalaSoft.MvvmLight.Views;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using System.Threading.Tasks;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Interfaces
{
    public interface IMobileNavigationService : INavigationService
    {
        Page GetPageByPageKey(string pageKey, object parameter);

        Task PopToRootAsync();

        void SetMasterDetailPage(MasterDetailPage masterDetailPage);

        void UpdateDetail(string pageKey, object parameter = null);

        void UpdateDetail(UpdateDetailViews requestedView);

        void Initialize(NavigationPage navigation);

        void NavigateTo(string pageKey, object parameter, bool animate);

        Task PushModalAsync(string pageKey, object parameter = null, bool animated = false);

        Task PopModalAsync(bool animated = false);

        void GoBackTo(string pageKey);

        Task NavigateToMeterListAsync(bool animated = false);

        bool ThroSearch { get; set; }

    }
}
