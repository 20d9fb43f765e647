namespace Galrivan.Mobile.Field.Common.CoreApplication.Views {
    using Xamarin.Forms;
    
    
    public partial class MeterMapView : Galrivan.Mobile.Field.Common.CoreApplication.Controls.GalrivanContentPage<Galrivan.Mobile.Field.Common.CoreApplication.ViewModels.MapViewModel> {
        
        private sealed partial class AlertingMeterItemTemplate {
            
            internal object LoadDataTemplate() {
                global::Xamarin.Forms.ViewCell cell = new global::Xamarin.Forms.ViewCell();
                global::Xamarin.Forms.StackLayout rowLayout = new global::Xamarin.Forms.StackLayout();
                rowLayout.SetValue(global::Xamarin.Forms.StackLayout.OrientationProperty, global::Xamarin.Forms.StackOrientation.Horizontal);
                {
                    global::Xamarin.Forms.BoxView alertBox = new global::Xamarin.Forms.BoxView();
                    alertBox.SetBinding(global::Xamarin.Forms.BoxView.ColorProperty, new global::Xamarin.Forms.Binding("MeterAlertColor"));
                    alertBox.SetValue(global::Xamarin.Forms.VisualElement.WidthRequestProperty, 10.0);
                    rowLayout.Children.Add(alertBox);
                }
                {
                    global::Xamarin.Forms.Grid detailsGrid = new global::Xamarin.Forms.Grid();
                    detailsGrid.SetValue(global::Xamarin.Forms.Grid.RowSpacingProperty, 1.0);
                    detailsGrid.SetBinding(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, new global::Xamarin.Forms.Binding("BackgroundColor"));
                    detailsGrid.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.FillAndExpand);
                    detailsGrid.RowDefinitions.Add(new global::Xamarin.Forms.RowDefinition { Height = global::Xamarin.Forms.GridLength.Auto });
                    detailsGrid.RowDefinitions.Add(new global::Xamarin.Forms.RowDefinition { Height = global::Xamarin.Forms.GridLength.Auto });
                    detailsGrid.RowDefinitions.Add(new global::Xamarin.Forms.RowDefinition { Height = global::Xamarin.Forms.GridLength.Auto });
                    detailsGrid.RowDefinitions.Add(new global::Xamarin.Forms.RowDefinition { Height = global::Xamarin.Forms.GridLength.Star });
                    detailsGrid.ColumnDefinitions.Add(new global::Xamarin.Forms.ColumnDefinition { Width = global::Xamarin.Forms.GridLength.Star });
                    detailsGrid.ColumnDefinitions.Add(new global::Xamarin.Forms.ColumnDefinition { Width = global::Xamarin.Forms.GridLength.Auto });
                    {
                        global::Xamarin.Forms.Label customerNameLabel = new global::Xamarin.Forms.Label();
                        customerNameLabel.SetValue(global::Xamarin.Forms.Element.AutomationIdProperty, "CustomerNameLabel");
                        customerNameLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("FullName"));
                        customerNameLabel.SetDynamicResource(global::Xamarin.Forms.VisualElement.StyleProperty, "Heading");
                        customerNameLabel.SetValue(global::Xamarin.Forms.Grid.RowProperty, 0);
                        customerNameLabel.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 0);
                        customerNameLabel.SetValue(global::Xamarin.Forms.Label.VerticalTextAlignmentProperty, global::Xamarin.Forms.TextAlignment.Start);
                        customerNameLabel.SetValue(global::Xamarin.Forms.Label.LineBreakModeProperty, global::Xamarin.Forms.LineBreakMode.TailTruncation);
                        detailsGrid.Children.Add(customerNameLabel);
                    }
                    {
                        global::Xamarin.Forms.Label customerAddressLabel = new global::Xamarin.Forms.Label();
                        customerAddressLabel.SetValue(global::Xamarin.Forms.Element.AutomationIdProperty, "CustomerAddressLabel");
                        customerAddressLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("FullAddress"));
                        customerAddressLabel.SetDynamicResource(global::Xamarin.Forms.VisualElement.StyleProperty, "Data");
                        customerAddressLabel.SetValue(global::Xamarin.Forms.Grid.RowProperty, 1);
                        customerAddressLabel.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 0);
                        customerAddressLabel.SetValue(global::Xamarin.Forms.Label.VerticalTextAlignmentProperty, global::Xamarin.Forms.TextAlignment.Start);
                        customerAddressLabel.SetValue(global::Xamarin.Forms.Label.LineBreakModeProperty, global::Xamarin.Forms.LineBreakMode.TailTruncation);
                        detailsGrid.Children.Add(customerAddressLabel);
                    }
                    {
                        global::Xamarin.Forms.Label meterNumberLabel = new global::Xamarin.Forms.Label();
                        meterNumberLabel.SetValue(global::Xamarin.Forms.Element.AutomationIdProperty, "MeterNumberLabel");
                        meterNumberLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("MeterSessionLabel"));
                        meterNumberLabel.SetDynamicResource(global::Xamarin.Forms.VisualElement.StyleProperty, "BlueData");
                        meterNumberLabel.SetValue(global::Xamarin.Forms.Grid.RowProperty, 2);
                        meterNumberLabel.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 0);
                        meterNumberLabel.SetValue(global::Xamarin.Forms.Label.VerticalTextAlignmentProperty, global::Xamarin.Forms.TextAlignment.Start);
                        meterNumberLabel.SetValue(global::Xamarin.Forms.Label.LineBreakModeProperty, global::Xamarin.Forms.LineBreakMode.TailTruncation);
                        detailsGrid.Children.Add(meterNumberLabel);
                    }
                    {
                        global::Xamarin.Forms.StackLayout buttonLayout = new global::Xamarin.Forms.StackLayout();
                        buttonLayout.SetValue(global::Xamarin.Forms.Grid.RowProperty, 0);
                        buttonLayout.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 1);
                        buttonLayout.SetValue(global::Xamarin.Forms.Grid.RowSpanProperty, 2);
                        buttonLayout.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Start);
                        buttonLayout.SetValue(global::Xamarin.Forms.StackLayout.OrientationProperty, global::Xamarin.Forms.StackOrientation.Horizontal);
                        {
                            global::Xamarin.Forms.Button navigateButton = new global::Xamarin.Forms.Button();
                            navigateButton.SetValue(global::Xamarin.Forms.Element.AutomationIdProperty, "MapNavigationButton");
                            navigateButton.SetBinding(global::Xamarin.Forms.Button.ImageProperty, new global::Xamarin.Forms.Binding("DriveToIcon"));
                            navigateButton.SetValue(global::Xamarin.Forms.VisualElement.IsEnabledProperty, true);
                            navigateButton.SetBinding(global::Xamarin.Forms.Button.CommandProperty, new global::Xamarin.Forms.Binding("NavigateAddressCommand"));
                            navigateButton.SetBinding(global::Xamarin.Forms.Button.CommandParameterProperty, new global::Xamarin.Forms.Binding("FullAddress"));
                            navigateButton.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
                            navigateButton.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Start);
                            global::Xamarin.Forms.OnPlatform<double> navigateWidth = new global::Xamarin.Forms.OnPlatform<double> {
                                iOS = 36.0,
                                Android = 36.0,
                                WinPhone = 50.0
                            };
                            navigateButton.SetValue(global::Xamarin.Forms.VisualElement.WidthRequestProperty, (double)navigateWidth);
                            global::Xamarin.Forms.OnPlatform<double> navigateHeight = new global::Xamarin.Forms.OnPlatform<double> {
                                iOS = 36.0,
                                Android = 36.0,
                                WinPhone = 50.0
                            };
                            navigateButton.SetValue(global::Xamarin.Forms.VisualElement.HeightRequestProperty, (double)navigateHeight);
                            buttonLayout.Children.Add(navigateButton);
                        }
                        {
                            global::Xamarin.Forms.Button dismissButton = new global::Xamarin.Forms.Button();
                            dismissButton.SetValue(global::Xamarin.Forms.Element.AutomationIdProperty, "MapNavigationButton");
                            dismissButton.SetBinding(global::Xamarin.Forms.Button.ImageProperty, new global::Xamarin.Forms.Binding("DismissIcon"));
                            dismissButton.SetValue(global::Xamarin.Forms.VisualElement.IsEnabledProperty, true);
                            dismissButton.SetBinding(global::Xamarin.Forms.Button.CommandProperty, new global::Xamarin.Forms.Binding("DismissMeterCommand"));
                            dismissButton.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
                            dismissButton.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Start);
                            global::Xamarin.Forms.OnPlatform<double> dismissWidth = new global::Xamarin.Forms.OnPlatform<double> {
                                iOS = 36.0,
                                Android = 36.0,
                                WinPhone = 50.0
                            };
                            dismissButton.SetValue(global::Xamarin.Forms.VisualElement.WidthRequestProperty, (double)dismissWidth);
                            global::Xamarin.Forms.OnPlatform<double> dismissHeight = new global::Xamarin.Forms.OnPlatform<double> {
                                iOS = 36.0,
                                Android = 36.0,
                                WinPhone = 50.0
                            };
                            dismissButton.SetValue(global::Xamarin.Forms.VisualElement.HeightRequestProperty, (double)dismissHeight);
                            buttonLayout.Children.Add(dismissButton);
                        }
                        detailsGrid.Children.Add(buttonLayout);
                    }
                    {
                        global::Xamarin.Forms.StackLayout endpointLayout = new global::Xamarin.Forms.StackLayout();
                        endpointLayout.SetValue(global::Xamarin.Forms.Grid.RowProperty, 2);
                        endpointLayout.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 1);
                        endpointLayout.SetValue(global::Xamarin.Forms.StackLayout.SpacingProperty, 2.0);
                        {
                            global::Xamarin.Forms.Label distanceLabel = new global::Xamarin.Forms.Label();
                            distanceLabel.SetValue(global::Xamarin.Forms.Element.AutomationIdProperty, "EndpointNameLabel");
                            distanceLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("DistanceToTheCurrentLocation"));
                            distanceLabel.SetValue(global::Xamarin.Forms.Label.HorizontalTextAlignmentProperty, global::Xamarin.Forms.TextAlignment.Center);
                            distanceLabel.SetDynamicResource(global::Xamarin.Forms.VisualElement.StyleProperty, "Heading");
                            endpointLayout.Children.Add(distanceLabel);
                        }
                        {
                            global::Xamarin.Forms.Label endpointIdLabel = new global::Xamarin.Forms.Label();
                            endpointIdLabel.SetValue(global::Xamarin.Forms.Element.AutomationIdProperty, "EndpointNameLabel");
                            endpointIdLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("DisplayEndpointId"));
                            endpointIdLabel.SetValue(global::Xamarin.Forms.Label.HorizontalTextAlignmentProperty, global::Xamarin.Forms.TextAlignment.Center);
                            endpointIdLabel.SetDynamicResource(global::Xamarin.Forms.VisualElement.StyleProperty, "Heading");
                            endpointLayout.Children.Add(endpointIdLabel);
                        }
                        detailsGrid.Children.Add(endpointLayout);
                    }
                    {
                        global::Xamarin.Forms.BoxView separator = new global::Xamarin.Forms.BoxView();
                        separator.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 0);
                        separator.SetValue(global::Xamarin.Forms.Grid.RowProperty, 3);
                        separator.SetValue(global::Xamarin.Forms.Grid.ColumnSpanProperty, 2);
                        separator.SetDynamicResource(global::Xamarin.Forms.VisualElement.StyleProperty, "Separator");
                        global::Xamarin.Forms.OnPlatform<bool> separatorVisible = new global::Xamarin.Forms.OnPlatform<bool> {
                            iOS = false,
                            Android = false,
                            WinPhone = true
                        };
                        separator.SetValue(global::Xamarin.Forms.VisualElement.IsVisibleProperty, (bool)separatorVisible);
                        detailsGrid.Children.Add(separator);
                    }
                    rowLayout.Children.Add(detailsGrid);
                }
                cell.View = rowLayout;
                return cell;
            }
        }
    }
}
