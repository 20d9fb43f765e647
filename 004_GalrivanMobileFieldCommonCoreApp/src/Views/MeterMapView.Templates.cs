/*
 * Builds the row cell of the selected meters popup in code instead of XAML and adds a helper that
 * shows a caught error in an alert. LoadDataTemplate assembles a grid whose children all bind to
 * properties of the row's item: a status image on the left, three text lines beside it, then a
 * navigate button with the endpoint name, then a separator. CreateLabel keeps the three text lines
 * alike in alignment, truncation and style lookup.
 */
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Views
{
    public partial class MeterMapView : GalrivanContentPage<MapViewModel>
    {
        /// <summary>
        /// Shows an error the page caught.
        /// </summary>
        private void DisplayExceptionAlert(string message)
        {
            // The task DisplayAlert returns is not awaited, so this method returns before the user
            // dismisses the alert.
            DisplayAlert("Error", message, "OK");
        }

        /// <summary>
        /// The row of the selected meters popup: the cell of the item template in MeterMapView.xaml.
        /// </summary>
        private sealed class SelectedItemTemplateLoader
        {
            internal MeterMapView root;

            /// <summary>
            /// Returns a new ViewCell on each call, and each binding path resolves against that
            /// cell's BindingContext, which is the item of the row.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // Binding the background to the item lets each row carry its own colour.
                var grid = new Grid { HorizontalOptions = LayoutOptions.FillAndExpand, RowSpacing = 1 };
                grid.SetBinding(VisualElement.BackgroundColorProperty, "BackgroundColor");
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                // The last, star-sized row holds only the separator and takes any height left
                // after the four auto rows.
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var meterStatusIndicator = new Image
                {
                    AutomationId = "MeterStatusImage",
                    WidthRequest = 32,
                    HeightRequest = 32,
                    VerticalOptions = LayoutOptions.Center
                };
                // The indexer throws KeyNotFoundException when no StateToImage converter is in the
                // application resources, so building a row fails then.
                meterStatusIndicator.SetBinding(Image.SourceProperty, "ImageState",
                    converter: (IValueConverter)Application.Current.Resources["StateToImage"]);
                // Spans column 0 from row 0 to row 3 exclusive, so the 32-pixel icon sits beside
                // the three text lines.
                grid.Children.Add(meterStatusIndicator, 0, 1, 0, 3);

                grid.Children.Add(CreateLabel("CustomerNameLabel", "FullName", "Heading"), 1, 4, 0, 1);
                grid.Children.Add(CreateLabel("CustomerAddressLabel", "FullAddress", "Data"), 1, 4, 1, 2);
                grid.Children.Add(CreateLabel("MeterNumberLabel", "MeterSessionLabel", "BlueData"), 1, 4, 2, 3);

                var buttonLayout = new StackLayout { VerticalOptions = LayoutOptions.Start, Orientation = StackOrientation.Horizontal };
                var navigateButton = new Button
                {
                    AutomationId = "MapNavigationButton",
                    IsEnabled = true,
                    HorizontalOptions = LayoutOptions.End,
                    WidthRequest = new OnPlatform<double> { iOS = 36, Android = 36, WinPhone = 50 },
                    HeightRequest = new OnPlatform<double> { iOS = 36, Android = 36, WinPhone = 50 }
                };
                navigateButton.SetBinding(Button.ImageProperty, "DriveToIcon");
                navigateButton.SetBinding(Button.CommandProperty, "NavigateAddressCommand");
                // The command gets the row's FullAddress string as its parameter, so the
                // navigation target is the address shown in that row.
                navigateButton.SetBinding(Button.CommandParameterProperty, "FullAddress");
                buttonLayout.Children.Add(navigateButton);

                var endpointLabel = new Label
                {
                    AutomationId = "EndpointNameLabel",
                    HorizontalTextAlignment = TextAlignment.End,
                    VerticalOptions = LayoutOptions.Center
                };
                endpointLabel.SetBinding(Label.TextProperty, "DisplayEndpointId");
                endpointLabel.SetDynamicResource(VisualElement.StyleProperty, "Heading");
                buttonLayout.Children.Add(endpointLabel);
                // The button and endpoint name take row 3 under the icon and text, starting at
                // column 0.
                grid.Children.Add(buttonLayout, 0, 3, 3, 4);

                // The separator shows only on WinPhone; on iOS and Android row 4 holds a hidden
                // box.
                var separator = new BoxView { IsVisible = new OnPlatform<bool> { iOS = false, Android = false, WinPhone = true } };
                separator.SetDynamicResource(VisualElement.StyleProperty, "Separator");
                grid.Children.Add(separator, 0, 3, 4, 5);

                return new ViewCell { View = grid };
            }

            /// <summary>
            /// SetDynamicResource keeps following the style key, so a style replaced in the
            /// resources restyles labels already made.
            /// </summary>
            private static Label CreateLabel(string automationId, string path, string style)
            {
                var label = new Label
                {
                    AutomationId = automationId,
                    VerticalTextAlignment = TextAlignment.Start,
                    LineBreakMode = LineBreakMode.TailTruncation
                };
                label.SetBinding(Label.TextProperty, path);
                label.SetDynamicResource(VisualElement.StyleProperty, style);
                return label;
            }
        }
    }
}
