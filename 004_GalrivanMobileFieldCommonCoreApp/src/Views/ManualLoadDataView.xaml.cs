/*
 * Code-behind for a Xamarin.Forms page where route IDs are typed in, listed and then deleted or
 * edited, with the data work handed to ManualLoadDataViewModel. Each UI handler calls a view-model
 * method, resets the entry or list selection, and ends with Refresh. While the page is shown it
 * listens for HideBackButtonEvent through the MvvmLight Messenger to toggle the navigation back
 * button.
 */
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Field.Common.CoreApplication.Events;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Views
{

    public partial class ManualLoadDataView : GalrivanContentPage<ManualLoadDataViewModel>
    {
        public ManualLoadDataView() : base()
        {
            this.InitializeComponent();
            ViewModel.DeleteButtonEnabled = false;
            ViewModel.Refresh();
        }

        public ManualLoadDataView(bool deleteRoutes) : base()
        {
            this.InitializeComponent();
            ViewModel.DeleteButtonEnabled = false;
            ViewModel.Refresh();
            // This is set after the first Refresh, so that refresh runs before the flag takes its
            // new value.
            ViewModel.DeleteUnprocessedRoutes = deleteRoutes;
        }
        public void RouteEntry_Completed(object sender, System.EventArgs e)
        {
            ViewModel.SetupRouteListandFocus (RouteIdEntry.Text,RouteIdEntry);
            // The text is cleared only after it has been handed to the view model.
            RouteIdEntry.Text = string.Empty;
            RoutesList.SelectedItem = null;
            ViewModel.Refresh();
        }

        public void SetDeleteEnabled(object sender, System.EventArgs e)
        {
            ViewModel.UpdateSessionSettings((string)RoutesList.SelectedItem);
            // A null selection, such as after the entry or delete handlers clear it, disables
            // delete.
            ViewModel.DeleteButtonEnabled = (RoutesList.SelectedItem != null) ? true : false;
            ViewModel.Refresh();
        }

        public void Delete_Command(object sender, System.EventArgs e)
        {
            // The route ID comes from the tapped row's BindingContext, not from the list
            // selection.
            ViewModel.DeleteRouteEntry((string)((Button)sender).BindingContext);
            RoutesList.SelectedItem = null;
            // This is always false, because the selection was cleared on the line above.
            ViewModel.DeleteButtonEnabled = (RoutesList.SelectedItem != null) ? true : false;
            RouteIdEntry.Focus();
            ViewModel.Refresh();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            RouteIdEntry.Focus();

            // This pairs with the Unregister in OnDisappearing, so events reach the page only
            // while it is visible.
            Messenger.Default.Register<HideBackButtonEvent>(this, HideBackButton);
        }

        private void HideBackButton(HideBackButtonEvent e)
        {
            // A true State hides the back button and false shows it again.
            if (e.State)
            {
                NavigationPage.SetHasBackButton(this, false);
            }
            else
            {
                NavigationPage.SetHasBackButton(this, true);
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            Messenger.Default.Unregister<HideBackButtonEvent>(this);
        }

        public void Edit_Command(object sender, System.EventArgs e)
        {
            ViewModel.ManualLoadEditView((string)((Button)sender).BindingContext);
        }
    }
}
