/*
 * Shows photos as swipeable pages, opening at a one-based starting page and working through a view
 * model fetched from the app's locator. Each appearance stamps a UTC time, loads photos and
 * selects the start page. Each page change asks the view model to save a changed photo.
 * Disappearing reports the visible duration as telemetry, then saves.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Galrivan.Mobile.Radio;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Views
{
    public partial class PhotoCarouselView : CarouselPage
    {
        /// <summary>
        /// Set on each appearance so the disappearing handler can measure how long the page was
        /// shown.
        /// </summary>
        private DateTime pageAppearedTime;

        PhotoCarouselViewModel ViewModel
        {
            get
            {
                return BindingContext as PhotoCarouselViewModel;
            }
        }

        public PhotoCarouselView()
        {
            InitializeComponent();

            BindingContext = FieldApplication.Locator.GetViewModel<PhotoCarouselViewModel>();
        }
        
        /// <summary>
        /// One-based; the parameterless constructor keeps 1, which opens on the first child.
        /// </summary>
        int m_StartingIndex = 1;

        public PhotoCarouselView(int startingIndex)
        {
            InitializeComponent();

            BindingContext = FieldApplication.Locator.GetViewModel<PhotoCarouselViewModel>();
            m_StartingIndex = startingIndex;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            pageAppearedTime = DateTime.UtcNow;
            ViewModel.LoadPhotos(m_StartingIndex);
            // Converts to a zero-based index, so 3 selects Children[2]; 0 or a value above the
            // child count makes the indexer throw.
            CurrentPage = Children[m_StartingIndex - 1];
            FieldApplication.TelemetryHelper.TrackEvent("PhotoCarouselView OnAppearing");
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            FieldApplication.TelemetryHelper.TrackEvent("PhotoCarouselView OnDisappearing");
            var duration = DateTime.UtcNow - pageAppearedTime;
            AppInsightsHelper.CustomPropertiesWithAddedProperty("Page", "PhotoCarouselView");
            FieldApplication.TelemetryHelper.TrackMetric("PageDuration (ms)", duration.TotalMilliseconds, AppInsightsHelper.CustomPropertiesWithAddedProperty("Page", "PhotoCarouselView"));
            ViewModel.Save();
        }

        protected override void OnCurrentPageChanged()
        {
            // Null while BindingContext is not a PhotoCarouselViewModel, so page changes before
            // one is assigned are ignored.
            if (ViewModel != null)
            {
                ViewModel.SaveChangedPhoto();
            }
        }
    }
}
