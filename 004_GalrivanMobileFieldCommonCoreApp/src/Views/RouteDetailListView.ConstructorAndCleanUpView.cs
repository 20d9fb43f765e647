using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Galrivan.Mobile.Common;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.EventLogs.Sync;
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Field.Common.CoreApplication.Resources;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Galrivan.Mobile.Field.Common.CoreApplication.Views.Popups;
using Galrivan.Mobile.RealTimeDataBase;
using Galrivan.Mobile.Radio.Communication;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RouteDetailListView : GalrivanContentPage<RouteDetailListViewModel>, ICleanUp
    {
        public RouteDetailListView()
        {
            // Required by Xamarin.Forms
            InitializeComponent();

            // The colours are set on the main thread; dark theme gives a black background and
            // white placeholders, any other theme white and black.
            Device.BeginInvokeOnMainThread(() =>
            {
                // When you drag and drop an item it shifts the list a bit towards the bottom
                // This is due to the fact that the deafult system list view items have padding
                // You will see that the item gets cut off at the end.
                // Making the padding zero in custom renderer will not fix the issue 
                // The way to fix is padding the back ground of the list view 
                ResultsList.BackgroundColor = MyMobileApplication.Instance.CurrentAppTheme == AppTheme.Dark ? Color.Black : Color.White;
                // The search area background follows the same theme rule as the list.
                SearchCriteria.BackgroundColor = MyMobileApplication.Instance.CurrentAppTheme == AppTheme.Dark ? Color.Black : Color.White;
                filterBar.PlaceholderColor = MyMobileApplication.Instance.CurrentAppTheme == AppTheme.Dark ? Color.White : Color.Black;
                searchBar.PlaceholderColor = MyMobileApplication.Instance.CurrentAppTheme == AppTheme.Dark ? Color.White : Color.Black;
            });

            // Each row is a checkbox bound to one code item: Checked follows the item's Checked
            // value, and all three text states show its Description.
            Codes.ItemTemplate = new DataTemplate(() =>
            {
                ViewCell vc = new ViewCell();
                // Each cell gets its own name scope so that names inside one generated row never
                // clash with those of another row.
                NameScope.SetNameScope(vc, new NameScope());

                GalrivanCheckBox checkBox = new GalrivanCheckBox
                {
                    DarkModeTextColor = Color.White,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    IsBold = false,

                    TextColor = Color.Black,
                    VerticalOptions = LayoutOptions.StartAndExpand
                };

                // The automation id is built from the Description by the page's converter, with
                // "FilterRouteList" as the parameter.
                checkBox.SetBinding(Element.AutomationIdProperty, new Binding { Converter = (IValueConverter)Resources["ObjectToElementIdentifierConverter"], ConverterParameter = "FilterRouteList", Path = "Description" });
                checkBox.SetBinding(GalrivanCheckBox.CheckedProperty, new Binding { Path = "Checked" });
                checkBox.SetBinding(GalrivanCheckBox.CheckedTextProperty, new Binding { Path = "Description" });
                checkBox.SetBinding(GalrivanCheckBox.DefaultTextProperty, new Binding { Path = "Description" });
                checkBox.SetBinding(GalrivanCheckBox.UncheckedTextProperty, new Binding { Path = "Description" });

                vc.View = checkBox;
                return vc;
            });

            PagePopped += DocumentBarcode_PagePopped;
        }

        async void DocumentBarcode_PagePopped(object sender, EventArgs e)
        {
            await Navigation.PopAsync(false);
            // Opening the default page is queued on the main thread after this page has been
            // popped without animation.
            Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(async () =>
            {
                // The half-second wait gives the pop time to finish before the default page is
                // opened.
                await System.Threading.Tasks.Task.Delay(TimeSpan.FromMilliseconds(500));
                await App.ExistingInstance.OpenDefaultPage(DataManager.Instance.CurrentSiteData, MobileEntryPoint.OptionsList);
            });
        }

        /// <summary>
        /// Perform any required clean up after exiting a view
        /// </summary>
        public async void CleanUpView()
        {
            // The flag is read before it is cleared, so the default order is restored only when
            // the route was sorted by distance; the flag is reset to false either way.
            if (App.ExistingInstance.ViewModelLocator.RouteDetailListViewModel.SortingRouteByDistance)
            {
                await App.ExistingInstance.ViewModelLocator.RouteDetailListViewModel.SortByDefaultRouteOrder();
            }

            App.ExistingInstance.ViewModelLocator.RouteDetailListViewModel.SortingRouteByDistance = false;
        }
    }
}
