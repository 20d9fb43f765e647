/*
 * Builds, in code, the view for one item of a data template: a four-row, three-column grid whose
 * image, labels and button bind by property name to whatever object becomes the grid's binding
 * context. The enclosing view supplies the tap handler, and its Resources are searched before the
 * application's for the image converter. Each grid gets its own name scope for the elements it
 * registers by name. The root field must be assigned before LoadDataTemplate runs, because
 * building the grid reads it for both the handler and the resource lookup.
 */
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Views
{
    public partial class AlertsView : GalrivanContentPage<AlertsViewModel>, ICleanUp
    {
        private sealed partial class AlertsHeaderTemplate
        {
            /// <summary>
            /// Must be set before LoadDataTemplate is called; if it is null, attaching the tap
            /// handler throws a NullReferenceException.
            /// </summary>
            internal AlertsView root;

            /// <summary>
            /// Returns a fresh grid on every call, so it can act as a template factory. Every
            /// binding below is a path string, resolved later against the grid's BindingContext
            /// rather than when the grid is built.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // Column 0 (auto) holds the status image across all four rows. Column 1 (star)
                // takes the remaining width for name, address, meter number and alerts in rows 0
                // to 3. Column 2 (auto) holds the navigation stack across all four rows.
                Grid grid = new Grid ()
                {
                    RowSpacing = 1,
                    ColumnSpacing = 5,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    RowDefinitions =
                    {
                        new RowDefinition {Height = GridLength.Auto},
                        new RowDefinition {Height = GridLength.Auto},
                        new RowDefinition {Height = GridLength.Auto},
                        new RowDefinition {Height = GridLength.Auto}
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) },
                        new ColumnDefinition { Width = GridLength.Auto }
                    }
                };
                // Lets each bound item choose its own background through its BackgroundColor
                // property.
                grid.SetBinding(VisualElement.BackgroundColorProperty, "BackgroundColor");

                // A separate scope per grid is needed because every item registers the same names,
                // and a single shared scope would reject the second registration of a name.
                INameScope nameScope = new NameScope();
                // Attaching the scope to the grid makes names registered below resolvable from
                // within that grid only.
                NameScope.SetNameScope(grid, nameScope);

                TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
                // Every generated grid subscribes the same handler on root, so a tap on any item
                // is handled by the enclosing view.
                tapGestureRecognizer.Tapped += root.TapGestureRecognizer_Tapped;
                grid.GestureRecognizers.Add(tapGestureRecognizer);

                #region 
                // Create our status image
                Image meterStatusImage = new Image()
                {
                    StyleId = "MeterStatusIndicator",
                    WidthRequest = 32,
                    HeightRequest = 30,
                    VerticalOptions = LayoutOptions.Center,
                    AutomationId = "MeterStatusImage",
                };
                // The converter is resolved once, while the grid is built, not dynamically. If the
                // key exists in neither dictionary, the application lookup throws, and a value of
                // the wrong type fails this cast.
                meterStatusImage.SetBinding(Image.SourceProperty, new Binding("ImageState", converter: (IValueConverter)FindStaticResource("StateToImage")));
                // Registered under the same string as its StyleId.
                nameScope.RegisterName("MeterStatusIndicator", meterStatusImage);
                #endregion

                #region
                // create customer full name label
                Label customerNameLabel = new Label()
                {
                    VerticalOptions = LayoutOptions.Fill,
                    VerticalTextAlignment = TextAlignment.Center,
                    AutomationId = "CustomerNameLabel"
                };
                // Unlike the converter above, this style is a dynamic resource, so it follows
                // later changes to the "CustomerName" resource.
                customerNameLabel.SetDynamicResource(VisualElement.StyleProperty, "CustomerName");
                customerNameLabel.SetBinding(Label.TextProperty, "FullName");
                #endregion

                #region 
                // create customer address label
                Label customerAddressLabel = new Label()
                {
                    VerticalOptions = LayoutOptions.Fill,
                    VerticalTextAlignment = TextAlignment.End,
                    AutomationId = "CustomerAddressLabel"
                };
                customerAddressLabel.SetDynamicResource(VisualElement.StyleProperty, "CustomerAddress");
                customerAddressLabel.SetBinding(Label.TextProperty, "FullAddress");
                #endregion

                #region
                //create Meter number label
                Label meterNumberLabel = new Label()
                {
                    VerticalOptions = LayoutOptions.Fill,
                    VerticalTextAlignment = TextAlignment.Start,
                    AutomationId = "MeterNumberLabel"
                };
                meterNumberLabel.SetDynamicResource(VisualElement.StyleProperty, "MeterNumber");
                meterNumberLabel.SetBinding(Label.TextProperty, "MeterSessionLabel");
                #endregion

                #region
                // stack layout that contains the map button, endpoint ID, and name label
                StackLayout endpointInformationStackLayout = new StackLayout()
                {
                    StyleId = "NavigateStack",
                    Margin = new Thickness(0, 5, 10, 0),
                    Spacing = 2,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                // Registered in this grid's own scope, alongside the status image.
                nameScope.RegisterName("NavigateStack", endpointInformationStackLayout);

                // create map navigation button
                GalrivanMapNavigationButton mapNavigationButton = new GalrivanMapNavigationButton()
                {
                    StyleId = "MapNavigationButton",
                    IsEnabled = true,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.End,
                };
                mapNavigationButton.SetBinding(Button.CommandProperty, "NavigateAddressCommand");
                // The command receives the item's FullAddress value as its parameter, the same
                // value shown by the address label.
                mapNavigationButton.SetBinding(Button.CommandParameterProperty, "FullAddress");

                // The button is added before the endpoint label, so it sits above it in the
                // vertical stack.
                endpointInformationStackLayout.Children.Add(mapNavigationButton);

                // Create our Endpoint # label
                Label endpointNameLabel = new Label()
                {
                    HorizontalTextAlignment = TextAlignment.End,
                    StyleId = "EndpointNameLabel",
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                endpointNameLabel.SetDynamicResource(VisualElement.StyleProperty, "EndpointID");
                endpointNameLabel.SetBinding(Label.TextProperty, "DisplayEndpointId");
                // The endpoint label is placed below the button, right-aligned to match the
                // button's End alignment.
                endpointInformationStackLayout.Children.Add(endpointNameLabel);
                #endregion

                #region
                // create a stack layout with alerts text in a label
                StackLayout alertsStackLayout = new StackLayout()
                {
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Orientation = StackOrientation.Vertical
                };

                // With Lines set to 3 and tail truncation, longer alert text is cut at the end of
                // the third line.
                MultiLineLabel alertsListLabel = new MultiLineLabel()
                {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    Lines = 3,
                    VerticalOptions = LayoutOptions.End,
                    VerticalTextAlignment = TextAlignment.Start
                };
                alertsListLabel.SetDynamicResource(VisualElement.StyleProperty, "Alerts");

                // Binds to the item's ListOfAlerts property; the label goes into its own stack,
                // which is placed in column 1, row 3.
                alertsListLabel.SetBinding(Label.TextProperty, "ListOfAlerts");
                alertsStackLayout.Children.Add(alertsListLabel);
                #endregion

                // warning icon at top
                grid.Children.Add(meterStatusImage, 0, 1, 0, 4);

                // Customer name
                grid.Children.Add(customerNameLabel, 1, 0);

                // Customer Address
                grid.Children.Add(customerAddressLabel, 1, 1);

                // Meter number
                grid.Children.Add(meterNumberLabel, 1, 2);

                // Show the navigation stack layout at the very top (spans 4 rows)
                grid.Children.Add(endpointInformationStackLayout, 2, 3, 0, 4);

                // Show the alerts list view below all of the content
                grid.Children.Add(alertsStackLayout, 1, 3);

                // Returned as object, so callers treat the result only as the template's content.
                return grid;
            }

            /// <summary>
            /// Lookup order is the view's own Resources first, then the application's.
            /// </summary>
            private object FindStaticResource(string key)
            {
                // The null check guards views that have no resource dictionary; a missing key
                // falls through to the application lookup.
                if (root.Resources != null && root.Resources.TryGetValue(key, out object value))
                {
                    return value;
                }

                // Uses the indexer rather than TryGetValue, so a key missing at this level throws
                // instead of returning null.
                return Application.Current.Resources[key];
            }
        }
    }
}
