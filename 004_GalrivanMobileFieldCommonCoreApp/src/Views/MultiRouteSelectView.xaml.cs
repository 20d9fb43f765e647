/*
 * A page that shows or hides its navigation back button in response to HideBackButtonEvent
 * messages, which it listens for only while visible, and passes select-all checkbox changes to its
 * view model.
 */
using System;
using Xamarin.Forms;
using GalaSoft.MvvmLight.Messaging;
using Galrivan.Mobile.Field.Common.CoreApplication.Events;
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Views
{
    public partial class MultiRouteSelectView : TelemetryContentPage<MultiRouteSelectViewModel>
    {
        public MultiRouteSelectView()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The page is registered as recipient while on screen, so any event sent by another
            // part of the app can toggle the back button.
            Messenger.Default.Register<HideBackButtonEvent>(this, (action) => HideBackButton(action));
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Unregistering here stops hidden pages from acting on later events.
            Messenger.Default.Unregister<HideBackButtonEvent>(this);
        }

        void SelectAllCheckbox_PropertyChanged(System.Object sender, System.EventArgs e)
        {
            // Passes the checkbox's new checked state to the view model.
            ViewModel.PerformSelectAllSelection((e as GalrivanCheckBox.CheckChangedArgs).IsChecked);
        }
  
            private void HideBackButton(HideBackButtonEvent e)
            {
                // A true State hides the back button; false shows it again.
                if (e.State)
                    NavigationPage.SetHasBackButton(this, false);
                else
                    NavigationPage.SetHasBackButton(this, true);
            }
        }
}
