/*
 * Survey page that hands its SurveyPanel done and cancel callbacks and its two button handlers to
 * the view model. It also shows or hides the navigation back button whenever a HideBackButtonEvent
 * arrives through the default messenger.
 */
using System;
using Galrivan.Mobile.Field.Common.CoreApplication.Events;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GalaSoft.MvvmLight.Messaging;
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RouteStartUpSurveyView : TelemetryContentPage<RouteStartupSurveyViewModel>
    {
        /// <summary>
        /// Passes false, so ViewModel.Notify is not called for this page.
        /// </summary>
        public RouteStartUpSurveyView()
            : this(false)
        {
        }

        public RouteStartUpSurveyView(bool notification)
        {
            InitializeComponent();

            // The registration is tied to this page instance and handles every HideBackButtonEvent
            // sent after construction.
            Messenger.Default.Register<HideBackButtonEvent>(
                this, (action) => HideBackButton(action));

            SurveyPanel.OnDone = ViewModel.HandleButtonDoneClick;
            SurveyPanel.OnCancel = ViewModel.HandleButtonCancelClick;

            // Notify runs only after the panel callbacks and the messenger registration are in
            // place.
            if (notification)
            {
                ViewModel.Notify();
            }
        }

        public async void Button1_Clicked()
        {
            ViewModel.HandleButtonDoneClick();
        }

        public async void Button2_Clicked(object sender, EventArgs e)
        {
            ViewModel.HandleButtonCancelClick();
        }

        private void HideBackButton(HideBackButtonEvent e)
        {
            // A true State hides the back button, and a false State shows it again.
            if (e.State)
            {
                NavigationPage.SetHasBackButton(this, false);

                return;
            }

            NavigationPage.SetHasBackButton(this, true);
        }
    }
}
