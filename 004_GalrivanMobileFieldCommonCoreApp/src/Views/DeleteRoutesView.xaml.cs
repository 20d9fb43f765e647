/*
 * Handles a page for choosing routes to delete: each row checkbox sends its route's display id,
 * file id, id and checked state to the view model, and a select-all checkbox sends its own state.
 * While the page is on screen it listens for HideBackButtonEvent messages and shows or hides the
 * navigation back button. It registers on appearing and unregisters on disappearing, so only the
 * visible page reacts.
 */
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Logging;
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Field.Common.CoreApplication.Events;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

[assembly: XamlCompilation(XamlCompilationOptions.Compile)]
namespace Galrivan.Mobile.Field.Common.CoreApplication.Views
{
    public partial class DeleteRoutesView : TelemetryContentPage<DeleteRoutesViewModel>
    {
        public DeleteRoutesView()
        {
            InitializeComponent();
        }

        public DeleteRoutesView(bool deleteRoutes)
        {
            InitializeComponent();
        }

        private void Checkbox_PropertyChanged(object sender, EventArgs e)
        {
            // The row checkbox's BindingContext must be a Route, or this cast throws.
            Route route = (Route)((GalrivanCheckBox)sender).BindingContext;
            // The event args must be CheckChangedArgs, or the cast throws.
            ViewModel.SetDeleteRouteList(route.DisplayId, route.FileId, route.Id, ((GalrivanCheckBox.CheckChangedArgs)e).IsChecked);
        }

        private void SelectCheckbox_PropertyChanged(object sender, EventArgs e)
        {
            ViewModel.PerformSelectAllSelection(((GalrivanCheckBox.CheckChangedArgs)e).IsChecked);
        }

        #region events 
        protected override void OnAppearing()
        {
            base.OnAppearing();
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<HideBackButtonEvent>(this, (action) => HideBackButton(action));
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
            // Without this, the handler would keep firing after the page leaves the screen.
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister<HideBackButtonEvent>(this);
        }
        #endregion
    }
}
