using System;
using System.Linq;
using System.Collections.Generic;
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Galrivan.Mobile.Common.Enumerations;
using GalaSoft.MvvmLight.Ioc;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RouteDetailView : TelemetryContentPage<RouteDetailViewModel>, ICleanUp
    {
        private void SetImageHeightAndWidth(Image img)
        {
            img.HeightRequest = 24;
            img.WidthRequest = 24;
        }

        private List<ToolbarItem> secondaryItems = new List<ToolbarItem>();
        public RouteDetailView()
        {
            var appSettings = SimpleIoc.Default.GetInstance<IAppSettings>();
            InitializeComponent();
            InitializeToolbar();
            // This runs after InitializeComponent, which creates the MeterReadKeyboard element;
            // assigned earlier, the view model would get null.
            ViewModel.MeterReadKeyboard = MeterReadKeyboard;
            // This runs after InitializeToolbar, so it only sees the items left after the
            // per-platform removals.
            ToolBarHelper.CheckDriveByStatus(ToolbarItems, appSettings);
            NavigationPage.SetHasBackButton(this, false);
        }

        public void InitializeToolbar()
        {
            //iTunes security guidelines say not to put a text menu inside an icon menu so we will use 
            //Secondary menu on iOS. But in Android if we make everything in to secondary menu it can be 
            //troublesome when "Signal Level" item is present so as of now iOS is the only OS to 
            //have secondary menu.
            if (Device.RuntimePlatform == Device.iOS)
            {
                foreach (var item in ToolbarItems.Where(x => x.Order == ToolbarItemOrder.Secondary))
                {
                    secondaryItems.Add(item);
                }
                // The items are copied into an array before removal because removing from
                // ToolbarItems while enumerating a lazy Where over it would throw on the next step
                // of the enumeration.
                var itemArray = new ToolbarItem[(ToolbarItems.Where(x => x.Order == ToolbarItemOrder.Secondary).Count())];
                ToolbarItems.Where(x => x.Order == ToolbarItemOrder.Secondary).ToList().CopyTo(itemArray, 0);

                foreach (var item in itemArray)
                {
                    ToolbarItems.Remove(item);
                }
                // On iOS the secondary items end up in both secondaryItems and the view model's
                // list, so the view model can show them from its own menu.
                ViewModel.SecondaryItems.AddRange(itemArray);
            }
            else
            {
                // SingleOrDefault throws if more than one item has the text "Menu"; if none
                // exists, the null result is passed to Remove.
                var menu = ToolbarItems.SingleOrDefault(x => string.Equals(x.Text, "Menu"));
                ToolbarItems.Remove(menu);
            }

            // removing "Route Map Item"
            if (Device.RuntimePlatform == "UWP" || Device.RuntimePlatform == Device.Android)
            {
                var RouteMapItem = ToolbarItems.SingleOrDefault(x => string.Equals(x.Text, "Route Map"));
                ToolbarItems.Remove(RouteMapItem);
            }
            // removing "Survey Item"
            if (!ViewModel.Repository.CodesCache.IsFeatureFlagEnabled(FeatureFlags.Surveys))
            {
                // The null check keeps Remove from being handed a missing item when the toolbar
                // has no "Survey" entry.
                var SurveyItem = ToolbarItems.SingleOrDefault(x => string.Equals(x.Text, "Survey"));
                if (SurveyItem != null)
                    ToolbarItems.Remove(SurveyItem);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // We don't need navigation bar in this page, 
            // but it has to be re-enabled if returned from open point page
            NavigationPage.SetHasNavigationBar(this, true);
        }

        public void CleanUp()
        {
            InternalCleanUp();
        }

        protected override void OnDisappearing()
        {
            // base.OnDisappearing is reached through InternalCleanUp, so CleanUp and disappearing
            // take the same path.
            InternalCleanUp();
        }

        private void InternalCleanUp()
        {
            base.OnDisappearing();
        }
    }
}
