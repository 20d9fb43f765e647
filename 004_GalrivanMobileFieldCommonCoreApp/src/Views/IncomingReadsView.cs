/*
 * Builds, in code, the visual tree for one entry of a list of meter reads: a grid with a status
 * image, three stacked text labels, a right-hand column holding a map navigation button over an
 * endpoint label, and a divider line. Each element's values come from bindings to the item's
 * properties. Converters are looked up by key through FindStaticResource, searching the template's
 * parent elements first and then the application. Taps on the entry are routed to the owning
 * page's handler, so root must be assigned before LoadDataTemplate runs.
 */
using System;
using System.Collections.Generic;
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Views
{
	public partial class IncomingReadsView : TelemetryContentPage<IncomingReadsViewModel>
	{
		private sealed partial class EndpointItemTemplate
		{
			/// <summary>
			/// Elements searched in array order for resource keys. If null, only application
			/// resources are consulted.
			/// </summary>
			internal object[] parentValues;
			/// <summary>
			/// Page whose tap handler is attached to every built entry. A null value makes
			/// LoadDataTemplate fail when it wires the handler.
			/// </summary>
			internal IncomingReadsView root;

			/// <summary>
			/// Each call returns a fresh grid, typed as object, so every list entry gets its own
			/// controls and name scope.
			/// </summary>
			internal object LoadDataTemplate()
			{
				Grid grid = new Grid();
				// A per-grid scope lets every entry register the same names without colliding with
				// other entries.
				INameScope nameScope = new NameScope();
				NameScope.SetNameScope(grid, nameScope);

				Image image = new Image();
				StackLayout stackLayout = new StackLayout();
				nameScope.RegisterName("MeterStatusIndicator", image);
				// StyleId is only filled in when nothing has set it yet.
				if (image.StyleId == null)
				{
					image.StyleId = "MeterStatusIndicator";
				}
				nameScope.RegisterName("NavigateStack", stackLayout);
				if (stackLayout.StyleId == null)
				{
					stackLayout.StyleId = "NavigateStack";
				}

				// The automation id is derived from MeterSessionLabel through a converter, with
				// "MeterListItem" as its parameter. If the converter key is missing anywhere,
				// FindStaticResource throws and the entry is not built.
				grid.SetBinding(Element.AutomationIdProperty, new Binding("MeterSessionLabel", converter: (IValueConverter)FindStaticResource("ObjectToElementIdentifierConverter"), converterParameter: "MeterListItem"));
				grid.ColumnSpacing = 5.0;
				grid.HorizontalOptions = LayoutOptions.FillAndExpand;
				grid.RowSpacing = 1.0;
				grid.VerticalOptions = LayoutOptions.FillAndExpand;

				VisualStateGroup commonStates = new VisualStateGroup { Name = "CommonStates" };
				VisualState normalState = new VisualState { Name = "Normal" };
				// Normal and Selected both bind the background to the item's BackgroundColor, so
				// selecting an entry does not change its color. The data alone decides it.
				normalState.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = new Binding("BackgroundColor") });
				commonStates.States.Add(normalState);
				VisualState selectedState = new VisualState { Name = "Selected" };
				selectedState.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = new Binding("BackgroundColor") });
				commonStates.States.Add(selectedState);
				VisualStateManager.GetVisualStateGroups(grid).Add(commonStates);

				// Rows 0–2 hold the text lines and row 3 the divider. The columns are the image
				// (auto), the text (star, taking the remaining width) and the right-hand stack
				// (auto).
				grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

				TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
				// The recognizer covers the whole grid, so a tap anywhere on the entry reaches the
				// page handler.
				tapGestureRecognizer.Tapped += new EventHandler(root.TapGestureRecognizer_Tapped);
				grid.GestureRecognizers.Add(tapGestureRecognizer);

				// The image spans the three text rows in the first column, vertically centered
				// beside them.
				Grid.SetRow(image, 0);
				Grid.SetRowSpan(image, 3);
				Grid.SetColumn(image, 0);
				image.AutomationId = "MeterStatusImage";
				image.HeightRequest = 32.0;
				image.SetBinding(Image.SourceProperty, new Binding("ImageState", converter: (IValueConverter)FindStaticResource("StateToImage")));
				image.VerticalOptions = LayoutOptions.Center;
				image.WidthRequest = 32.0;
				// This later assignment replaces the earlier 32, so the image requests 30 high by
				// 32 wide.
				image.HeightRequest = (double)new OnPlatform<double> { Android = 30.0, WinPhone = 30.0, iOS = 30.0 };
				grid.Children.Add(image);

				Label customerNameLabel = new Label();
				customerNameLabel.AutomationId = "CustomerNameLabel";
				Grid.SetRow(customerNameLabel, 0);
				Grid.SetColumn(customerNameLabel, 1);
				Grid.SetColumnSpan(customerNameLabel, 1);
				customerNameLabel.SetDynamicResource(VisualElement.StyleProperty, "CustomerName");
				customerNameLabel.SetBinding(Label.TextProperty, new Binding("FullName"));
				customerNameLabel.VerticalOptions = LayoutOptions.FillAndExpand;
				customerNameLabel.VerticalTextAlignment = TextAlignment.Center;
				customerNameLabel.HorizontalTextAlignment = TextAlignment.Start;
				customerNameLabel.FontAttributes = FontAttributes.Bold;
				customerNameLabel.FontSize = (double)new OnPlatform<double> { Android = 15.0, WinPhone = 15.0, iOS = 15.0 };
				grid.Children.Add(customerNameLabel);

				Label customerAddressLabel = new Label();
				customerAddressLabel.AutomationId = "CustomerAddressLabel";
				Grid.SetRow(customerAddressLabel, 1);
				Grid.SetColumn(customerAddressLabel, 1);
				Grid.SetColumnSpan(customerAddressLabel, 1);
				customerAddressLabel.SetDynamicResource(VisualElement.StyleProperty, "CustomerAddress");
				customerAddressLabel.HorizontalTextAlignment = TextAlignment.Start;
				customerAddressLabel.SetBinding(Label.TextProperty, new Binding("FullAddress"));
				customerAddressLabel.VerticalOptions = LayoutOptions.FillAndExpand;
				customerAddressLabel.FontSize = (double)new OnPlatform<double> { Android = 20.0, WinPhone = 20.0, iOS = 20.0 };
				grid.Children.Add(customerAddressLabel);

				Label meterNumberLabel = new Label();
				meterNumberLabel.AutomationId = "MeterNumberLabel";
				Grid.SetRow(meterNumberLabel, 2);
				Grid.SetColumn(meterNumberLabel, 1);
				Grid.SetColumnSpan(meterNumberLabel, 1);
				meterNumberLabel.SetDynamicResource(VisualElement.StyleProperty, "MeterNumber");
				meterNumberLabel.SetBinding(Label.TextProperty, new Binding("MeterSessionLabel"));
				meterNumberLabel.HorizontalTextAlignment = TextAlignment.Start;
				meterNumberLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
				meterNumberLabel.VerticalOptions = LayoutOptions.FillAndExpand;
				meterNumberLabel.VerticalTextAlignment = TextAlignment.Start;
				grid.Children.Add(meterNumberLabel);

				// The stack occupies the right column across the three text rows and places the
				// navigation button above the endpoint label.
				Grid.SetRow(stackLayout, 0);
				Grid.SetRowSpan(stackLayout, 3);
				Grid.SetColumn(stackLayout, 2);
				stackLayout.Margin = new Thickness(0.0, 5.0, 10.0, 0.0);
				stackLayout.Spacing = 2.0;
				stackLayout.VerticalOptions = LayoutOptions.FillAndExpand;

				GalrivanMapNavigationButton galrivanMapNavigationButton = new GalrivanMapNavigationButton();
				// The button runs the item's NavigateAddressCommand and passes the same
				// FullAddress that the address label shows.
				galrivanMapNavigationButton.SetBinding(Button.CommandProperty, new Binding("NavigateAddressCommand"));
				galrivanMapNavigationButton.SetBinding(Button.CommandParameterProperty, new Binding("FullAddress"));
				galrivanMapNavigationButton.HorizontalOptions = LayoutOptions.End;
				galrivanMapNavigationButton.IsEnabled = true;
				galrivanMapNavigationButton.StyleId = "MapNavigationButton";
				galrivanMapNavigationButton.VerticalOptions = LayoutOptions.Center;
				stackLayout.Children.Add(galrivanMapNavigationButton);

				Label endpointLabel = new Label();
				endpointLabel.HorizontalTextAlignment = TextAlignment.End;
				endpointLabel.SetDynamicResource(VisualElement.StyleProperty, "EndpointID");
				endpointLabel.StyleId = "EndpointNameLabel";
				endpointLabel.SetBinding(Label.TextProperty, new Binding("DisplayEndpointId"));
				endpointLabel.VerticalOptions = LayoutOptions.Fill;
				endpointLabel.VerticalTextAlignment = TextAlignment.Center;
				stackLayout.Children.Add(endpointLabel);
				grid.Children.Add(stackLayout);

				// A thin, semi-transparent line in row 3 spans all three columns to separate
				// consecutive entries.
				BoxView boxView = new BoxView();
				boxView.Color = Color.DarkGray;
				boxView.Opacity = 0.4;
				boxView.HeightRequest = 2.0;
				Grid.SetRow(boxView, 3);
				Grid.SetColumn(boxView, 0);
				Grid.SetColumnSpan(boxView, 3);
				grid.Children.Add(boxView);
				return grid;
			}

			/// <summary>
			/// Returns the first match for key. Parents are tried in array order, skipping entries
			/// that are not VisualElements or have no resources. Application.Current.Resources is
			/// tried next, and a KeyNotFoundException is thrown if neither has the key. For
			/// example, if a parent and the application both define "StateToImage", the parent's
			/// value wins.
			/// </summary>
			private object FindStaticResource(string key)
			{
				if (parentValues != null)
				{
					foreach (object parent in parentValues)
					{
						VisualElement element = parent as VisualElement;
						if (element != null && element.Resources != null && element.Resources.TryGetValue(key, out object value))
						{
							return value;
						}
					}
				}
				if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out object applicationValue))
				{
					return applicationValue;
				}
				throw new KeyNotFoundException("StaticResource not found for key " + key);
			}
		}
	}
}
