/*
 * Builds the row template for a list of lost meters. Each row is a three-row, three-column grid
 * showing a state image, the endpoint id, a category image, the last-heard time and a separator.
 * Values bind to properties of each row's item, while tapping the id runs the page view model's
 * LostMeterDetailsCommand with that item. Converters come from FindConverter, which checks the
 * page resources first and then the application resources each time a cell is built.
 */
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Views
{
    public partial class EndpointTrackingView : TelemetryContentPage<EndpointTrackingViewModel>
    {
        DataTemplate LoadDataTemplate()
        {
            // The factory runs for each cell the list creates, so every row gets its own controls,
            // bindings and converter lookups.
            return new DataTemplate(() =>
            {
                ViewCell listCellTemplate = new ViewCell();
                Grid listItemGrid = new Grid { StyleId = "LostMeterInfo", RowSpacing = 1, HorizontalOptions = LayoutOptions.FillAndExpand };
                listItemGrid.SetBinding(VisualElement.BackgroundColorProperty, new Binding("BackgroundColor"));
                // The two equal star rows split the text area between the id line and the
                // last-heard line.
                listItemGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                listItemGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                // This auto row takes only the separator's height.
                listItemGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) });

                // The auto side columns size to their 32- and 16-unit images, leaving the star
                // middle column for the text.
                listItemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0, GridUnitType.Auto) });
                listItemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                listItemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0, GridUnitType.Auto) });

                Image lostMeterImage = new Image { StyleId = "LostMeterStatusIndicator", AutomationId = "LostMeterStatusImage", WidthRequest = 32, HeightRequest = 32 };
                lostMeterImage.SetBinding(Image.SourceProperty, new Binding("State", converter: FindConverter("LostMeterStateToImageConverter")));
                lostMeterImage.SetValue(Grid.RowProperty, 0);
                lostMeterImage.SetValue(Grid.ColumnProperty, 0);
                // Spanning both text rows keeps the state image vertically centered beside the two
                // lines.
                lostMeterImage.SetValue(Grid.RowSpanProperty, 2);
                lostMeterImage.SetValue(Grid.HorizontalOptionsProperty, LayoutOptions.Center);
                lostMeterImage.SetValue(Grid.VerticalOptionsProperty, LayoutOptions.Center);

                listItemGrid.Children.Add(lostMeterImage);

                Label lblEndpointId = new Label();
                lblEndpointId.SetValue(Grid.RowProperty, 0);
                lblEndpointId.SetValue(Grid.ColumnProperty, 1);
                lblEndpointId.SetBinding(Label.TextProperty, new Binding("EndpointId"));
                lblEndpointId.SetValue(Label.TextColorProperty, Color.Blue);
                lblEndpointId.SetValue(Label.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
                lblEndpointId.SetDynamicResource(Label.StyleProperty, "Data");
                TapGestureRecognizer endpointIdTap = new TapGestureRecognizer();
                // The source is the page, so the path reaches the page's view model rather than
                // the row item that is the cell's binding context.
                endpointIdTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.LostMeterDetailsCommand", source: this));
                // "." passes the whole row item, not one of its properties, as the command
                // parameter.
                endpointIdTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                lblEndpointId.GestureRecognizers.Add(endpointIdTap);

                listItemGrid.Children.Add(lblEndpointId);

                Image lostMeterMarketTypeImage = new Image { AutomationId = "LostMeterMarketTypeImage", WidthRequest = 16, HeightRequest = 16 };
                lostMeterMarketTypeImage.SetValue(Grid.RowProperty, 0);
                lostMeterMarketTypeImage.SetValue(Grid.ColumnProperty, 2);
                lostMeterMarketTypeImage.SetValue(Grid.HorizontalOptionsProperty, LayoutOptions.Center);
                lostMeterMarketTypeImage.SetValue(Grid.VerticalOptionsProperty, LayoutOptions.Center);
                lostMeterMarketTypeImage.SetBinding(Image.SourceProperty, new Binding("MeterCategory", converter: FindConverter("MarketTypeToImage")));
                lostMeterMarketTypeImage.Margin = new Thickness(0, 0, 5, 0);
                listItemGrid.Children.Add(lostMeterMarketTypeImage);

                Label lblLastHeard = new Label();
                lblLastHeard.SetValue(Grid.RowProperty, 1);
                lblLastHeard.SetValue(Grid.ColumnProperty, 1);
                // Spanning two columns lets the last-heard text run under the category image as
                // well.
                lblLastHeard.SetValue(Grid.ColumnSpanProperty, 2);

                lblLastHeard.SetBinding(Label.TextProperty, new Binding("LastHeard", converter: FindConverter("DateTimeOffsetConverter")));

                listItemGrid.Children.Add(lblLastHeard);

                BoxView separator = new BoxView();
                separator.SetValue(Grid.ColumnProperty, 0);
                separator.SetValue(Grid.RowProperty, 2);
                // Spanning all three columns makes the separator cross the full row width.
                separator.SetValue(Grid.ColumnSpanProperty, 3);

                separator.SetDynamicResource(View.StyleProperty, "Separator");

                listItemGrid.Children.Add(separator);

                listCellTemplate.View = listItemGrid;

                return listCellTemplate;
            });
        }

        IValueConverter FindConverter(string key)
        {
            // Page resources take precedence when both dictionaries hold the key, and the null
            // check skips a page with no resources. The cast throws if the stored value is not an
            // IValueConverter.
            if (Resources != null && Resources.TryGetValue(key, out object converter))
                return (IValueConverter)converter;

            // When the page lacks the key, the application resources must hold it, or this indexer
            // throws.
            return (IValueConverter)Application.Current.Resources[key];
        }
    }
}
