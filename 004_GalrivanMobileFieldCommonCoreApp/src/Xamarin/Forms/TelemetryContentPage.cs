/*
 * Makes a content page resolve its view model from the application locator, set it as the binding
 * context, and pass lifecycle events to it: appearing, disappearing, resume, back press and size
 * changes. On appearing it subscribes this page to resume and key-press messages on the default
 * messenger and tracks a telemetry event. On disappearing it removes both subscriptions. A key
 * press is turned into back navigation when the page shows a back button and the key is Escape.
 */
using System;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Field.Common.CoreApplication;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Events = Galrivan.Mobile.Field.Common.CoreApplication.Events;

namespace Xamarin.Forms
{
    /// <summary>
    /// Content page with attached trackings:
    /// </summary>
    public abstract class TelemetryContentPage : ContentPage
    {
        /// <summary>
        /// Called to preview a key press passed into this page.
        /// </summary>
        /// <param name="e"></param>
        public virtual void OnKeyPressPreview(Galrivan.Mobile.Field.Common.CoreApplication.Events.KeyPressEvent e)
        {
            
        }
    }
    /// <summary>
    /// A <see cref="ContentPage"/>/<see cref="Page"/>/<see cref="BindableObject"/> with common CoreApplication features. Replaces the existance of any base Xamarin.Forms content pages with Galrivan.Mobile.Field.Common.CoreApplication common functions.
    /// </summary>
    public abstract class TelemetryContentPage<T> : TelemetryContentPage
        where T: ViewModelBase
    {
        /// <summary>
        /// Set in OnAppearing and subtracted from the current time in OnDisappearing.
        /// </summary>
        private DateTime pageAppearedTime;

        public TelemetryContentPage()
        {
            // Goes through the ViewModel setter, so the binding context is set as soon as the page
            // is constructed.
            ViewModel = FieldApplication.Locator.GetViewModel<T>();
        }

        public virtual string PageName
        {
            get
            {
                return this.GetType().Name;
            }
        }

        protected override async void OnAppearing()
        {
            // OnAppearing is async void, so the empty catch is what keeps any failure in
            // registration, telemetry or the view model's OnAppearing from escaping this method.
            try
            {
                base.OnAppearing();
                Messenger.Default.Register<Events.ApplicationResumedEvent>(this, async action =>
                {
                    await this.OnResume(action);
                });

                Messenger.Default.Register<Events.KeyPressEvent>(this, BackKeyHandler);
                
                pageAppearedTime = DateTime.UtcNow;
                FieldApplication.TelemetryHelper.TrackEvent(PageName + " OnAppearing");
                await ViewModel.OnAppearing();
            }
            catch
            {
            }
        }

        protected override async void OnDisappearing()
        {
            FieldApplication.TelemetryHelper.TrackEvent(PageName + " OnDisappearing");
            Messenger.Default.Unregister<Events.KeyPressEvent>(this);
            

            base.OnDisappearing();
            await ViewModel.OnDisappearing();
            // Runs only after the view model's OnDisappearing completes, so a resume message sent
            // during that await still reaches OnResume.
            Messenger.Default.Unregister<Events.ApplicationResumedEvent>(this);
            DateTime pageDisappearedTime = DateTime.UtcNow;
            TimeSpan timeViewed = pageDisappearedTime - pageAppearedTime;
        }

        private void BackKeyHandler(Events.KeyPressEvent e)
        {
            if (!e.Handled)
            {
                // If the override returns false, the page falls back to the navigation service.
                // Either way the event is marked handled, so later handlers that check Handled
                // skip it.
                if (NavigationPage.GetHasBackButton(this) && e.Key == Key.Escape)
                {
                    if (!OnBackButtonPressed())
                    {
                        ViewModel.m_NavigationService.GoBack();
                    }
                    e.Handled = true;
                }
            }
        }

        public virtual async Task OnResume(Events.ApplicationResumedEvent applicationResumedEvent)
        {
            await ViewModel.OnResume(applicationResumedEvent);
        }

        protected override bool OnBackButtonPressed()
        {
            return ViewModel.OnBackButtonPressed();
        }

        public T ViewModel
        {
            // A direct cast: replacing BindingContext with an object that is not a T makes this
            // getter throw.
            get { return (T)base.BindingContext; }
            set { base.BindingContext = value; }
        }

        /// <summary>
        /// Is called when the screen size/rotation changes.
        /// </summary>
        /// <param name="width">The new width.</param>
        /// <param name="height">The new height.</param>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // ResponsiveContentPage calls this base method before it picks its view, so the view
            // model sees the new size first.
            ViewModel.OnSizeAllocated(width, height);
        }
    }
}
