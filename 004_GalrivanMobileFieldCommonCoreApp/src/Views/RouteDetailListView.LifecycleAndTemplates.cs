/*
 * Shows a route's meters in a list whose rows are built in code, and passes user actions on to the
 * view model. Row taps and list selection both hand the row's MeterSessionInfoProxy to
 * OnRowSelected, search typing calls ApplySearch, and the select-all check box calls
 * PerformSelectAllSelection. When the page disappears it detaches the selection handler and then
 * calls the view model's Cleanup. The nested template classes build each meter row and each route
 * check-box row, and reach the page through their root field.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Diagnostics;

using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using GalaSoft.MvvmLight.Command;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using System.Linq;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Views
{
	[XamlFilePath("Views/RouteDetailListView.xaml")]
	public partial class RouteDetailListView : GalrivanContentPage<ViewModels.RouteDetailListViewModel>, ICleanUp
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="T:Galrivan.Mobile.Field.Common.CoreApplication.Views.RouteDetailListView"/> class.
		/// Initialize UI components.
		/// </summary>
		public RouteDetailListView()
		{
			// Builds the XAML-defined tree, so ResultsList and the other named elements exist only
			// after this call.
			InitializeComponent();
		}

		#region RouteDetailListView overload
		/// <summary>
		/// Raises the appearing event.  This code is called when the page is populated and should perform
		/// an initialize actions that need access to the page cycle.  Any command methods bind should
		/// be set here.
		/// </summary>
		protected override void OnAppearing()
		{
			base.OnAppearing();
		}

		/// <summary>
		/// Called when the page is navigated away.  Provides a method to cleanup of Bindings
		/// on the Content using the utility method RemoveBindings.
		/// </summary>
		protected override void OnDisappearing()
		{
			// Unsubscribing before CleanUp stops selection changes from reaching the view model
			// while it is being cleaned up.
			ResultsList.SelectionChanged -= OnItemSelected;
			CleanUp();

			base.OnDisappearing();
		}

		#region IcleanUp

		/// <summary>
		/// Cleanup this instance.
		/// </summary>
		public void CleanUp()
		{			
			// Runs from OnDisappearing, and is also the entry point through ICleanUp.
			this.ViewModel.Cleanup();
		}
		#endregion
		#endregion

		#region Event Handlers
		void TapGestureRecognizer_Tapped(object sender, EventArgs e)
		{
			// The tapped grid's BindingContext is the row item; an item that is not a
			// MeterSessionInfoProxy throws InvalidCastException here.
			this.ViewModel.OnRowSelected((MeterSessionInfoProxy)((BindableObject)sender).BindingContext);
		}

		void OnItemSelected(object sender, SelectionChangedEventArgs e)
		{
			// Guards against selection events that arrive before a view model is set.
			if (ViewModel != null)
			{
				// With several items selected, only the first is used; an emptied selection gives
				// null from FirstOrDefault, and that null is passed on to OnRowSelected.
				ViewModel.OnRowSelected((MeterSessionInfoProxy)e.CurrentSelection.FirstOrDefault());
			}
		}

		/// <summary>
		/// The header's search bar searches as the user types.
		/// </summary>
		void Search_TextChanged(object sender, TextChangedEventArgs e)
		{
			// Runs on every keystroke; the old and new text in e are not passed to ApplySearch.
			ViewModel.ApplySearch();
		}

		void SelectCheckbox_PropertyChanged(object sender, EventArgs e)
		{
			// The event arguments are cast to CheckChangedArgs, so arguments of any other type
			// throw InvalidCastException; only the new check state is passed on.
			ViewModel.PerformSelectAllSelection(((GalrivanCheckBox.CheckChangedArgs)e).IsChecked);
		}
		#endregion

		#region Meter item template
		/// <summary>
		/// Builds the row layout of a meter in the route list.
		/// </summary>
		private sealed partial class MeterItemTemplate
		{
			/// <summary>
			/// Must be set before LoadDataTemplate runs, because the resource lookup and the tap
			/// handler both go through it and would throw NullReferenceException on null.
			/// </summary>
			internal RouteDetailListView root;

			internal object LoadDataTemplate()
			{
				// The layout is three auto-height rows over an auto column for the status image, a
				// star column for the text, and an auto column for the navigation stack.
				Grid meterItemGrid = new Grid
				{
					ColumnSpacing = 5d,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					RowSpacing = 1d,
					VerticalOptions = LayoutOptions.FillAndExpand
				};
				// Each row gets its own name scope, so the names registered below do not collide
				// between rows.
				NameScope nameScope = new NameScope();
				NameScope.SetNameScope(meterItemGrid, nameScope);

				// The automation id is derived from MeterSessionLabel by the converter, with
				// "MeterListItem" as its parameter.
				meterItemGrid.SetBinding(Element.AutomationIdProperty, new Binding("MeterSessionLabel",
					converter: (IValueConverter)GetStaticResource("ObjectToElementIdentifierConverter"),
					converterParameter: "MeterListItem"));

				// Both Normal and Selected bind the background to the item's BackgroundColor, so
				// selecting a row does not replace the item's own color.
				VisualStateGroup commonStates = new VisualStateGroup { Name = "CommonStates" };
				VisualState normalState = new VisualState { Name = "Normal" };
				normalState.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = new Binding("BackgroundColor") });
				commonStates.States.Add(normalState);
				VisualState selectedState = new VisualState { Name = "Selected" };
				selectedState.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = new Binding("BackgroundColor") });
				commonStates.States.Add(selectedState);
				VisualStateManager.GetVisualStateGroups(meterItemGrid).Add(commonStates);

				meterItemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				meterItemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				meterItemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				meterItemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
				meterItemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
				meterItemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

				TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
				// Tapping anywhere on a row opens its meter through the page handler.
				tapGestureRecognizer.Tapped += root.TapGestureRecognizer_Tapped;
				meterItemGrid.GestureRecognizers.Add(tapGestureRecognizer);

				// Meter status image
				Image meterStatusIndicator = new Image
				{
					AutomationId = "MeterStatusImage",
					StyleId = "MeterStatusIndicator",
					VerticalOptions = LayoutOptions.Center,
					WidthRequest = 32d,
					HeightRequest = 30d
				};
				((INameScope)nameScope).RegisterName("MeterStatusIndicator", meterStatusIndicator);
				// The status image spans all three rows in the first column.
				Grid.SetRow(meterStatusIndicator, 0);
				Grid.SetRowSpan(meterStatusIndicator, 3);
				Grid.SetColumn(meterStatusIndicator, 0);
				// The image source comes from ImageState through the StateToImage converter, which
				// is looked up page-first.
				meterStatusIndicator.SetBinding(Image.SourceProperty, new Binding("ImageState",
					converter: (IValueConverter)GetStaticResource("StateToImage")));
				meterItemGrid.Children.Add(meterStatusIndicator);

				// Customer name
				Label customerNameLabel = new Label
				{
					AutomationId = "CustomerNameLabel",
					VerticalOptions = LayoutOptions.FillAndExpand,
					VerticalTextAlignment = TextAlignment.Center,
					HorizontalTextAlignment = TextAlignment.Start,
					FontAttributes = FontAttributes.Bold,
					FontSize = 15d
				};
				// Name, address and meter number fill rows 0, 1 and 2 of the star column.
				Grid.SetRow(customerNameLabel, 0);
				Grid.SetColumn(customerNameLabel, 1);
				Grid.SetColumnSpan(customerNameLabel, 1);
				// A dynamic resource re-applies the style if the resource is replaced later.
				customerNameLabel.SetDynamicResource(VisualElement.StyleProperty, "CustomerName");
				customerNameLabel.SetBinding(Label.TextProperty, new Binding("FullName"));
				meterItemGrid.Children.Add(customerNameLabel);

				// Customer address
				Label customerAddressLabel = new Label
				{
					AutomationId = "CustomerAddressLabel",
					HorizontalTextAlignment = TextAlignment.Start,
					VerticalOptions = LayoutOptions.FillAndExpand,
					FontSize = 20d
				};
				Grid.SetRow(customerAddressLabel, 1);
				Grid.SetColumn(customerAddressLabel, 1);
				Grid.SetColumnSpan(customerAddressLabel, 1);
				customerAddressLabel.SetDynamicResource(VisualElement.StyleProperty, "CustomerAddress");
				customerAddressLabel.SetBinding(Label.TextProperty, new Binding("FullAddress"));
				meterItemGrid.Children.Add(customerAddressLabel);

				// Meter number
				Label meterNumberLabel = new Label
				{
					AutomationId = "MeterNumberLabel",
					HorizontalTextAlignment = TextAlignment.Start,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.FillAndExpand,
					VerticalTextAlignment = TextAlignment.Start
				};
				Grid.SetRow(meterNumberLabel, 2);
				Grid.SetColumn(meterNumberLabel, 1);
				Grid.SetColumnSpan(meterNumberLabel, 1);
				meterNumberLabel.SetDynamicResource(VisualElement.StyleProperty, "MeterNumber");
				meterNumberLabel.SetBinding(Label.TextProperty, new Binding("MeterSessionLabel"));
				meterItemGrid.Children.Add(meterNumberLabel);

				// Navigation button and endpoint id
				StackLayout navigateStack = new StackLayout
				{
					StyleId = "NavigateStack",
					Margin = new Thickness(0d, 5d, 10d, 0d),
					Spacing = 2d,
					VerticalOptions = LayoutOptions.FillAndExpand
				};
				((INameScope)nameScope).RegisterName("NavigateStack", navigateStack);
				// The stack spans all three rows in the last column, so the button and endpoint id
				// sit beside all three text lines.
				Grid.SetRow(navigateStack, 0);
				Grid.SetRowSpan(navigateStack, 3);
				Grid.SetColumn(navigateStack, 2);

				GalrivanMapNavigationButton mapNavigationButton = new GalrivanMapNavigationButton
				{
					HorizontalOptions = LayoutOptions.End,
					IsEnabled = true,
					StyleId = "MapNavigationButton",
					VerticalOptions = LayoutOptions.Center
				};
				// The button runs the item's NavigateAddressCommand with the item's FullAddress as
				// its parameter.
				mapNavigationButton.SetBinding(Button.CommandProperty, new Binding("NavigateAddressCommand"));
				mapNavigationButton.SetBinding(Button.CommandParameterProperty, new Binding("FullAddress"));
				navigateStack.Children.Add(mapNavigationButton);

				Label endpointNameLabel = new Label
				{
					HorizontalTextAlignment = TextAlignment.End,
					StyleId = "EndpointNameLabel",
					VerticalOptions = LayoutOptions.Fill,
					VerticalTextAlignment = TextAlignment.Center
				};
				endpointNameLabel.SetDynamicResource(VisualElement.StyleProperty, "EndpointID");
				// The endpoint id sits below the button inside the stack.
				endpointNameLabel.SetBinding(Label.TextProperty, new Binding("DisplayEndpointId"));
				navigateStack.Children.Add(endpointNameLabel);

				meterItemGrid.Children.Add(navigateStack);

				return meterItemGrid;
			}

			/// <summary>
			/// Checks the page's own Resources first, so a page resource overrides an application
			/// resource with the same key. A key found in neither throws from the application
			/// dictionary's indexer.
			/// </summary>
			private object GetStaticResource(string key)
			{
				object resource;
				if (root.Resources != null && root.Resources.TryGetValue(key, out resource))
				{
					return resource;
				}

				return Application.Current.Resources[key];
			}
		}
		#endregion

		#region Route item template
		/// <summary>
		/// Builds the row of a route in the filter's route check list: a check box bound to the
		/// route's check item.
		/// </summary>
		private sealed class RouteItemTemplate
		{
			internal RouteDetailListView root;

			internal object LoadDataTemplate()
			{
				GalrivanCheckBox checkBox = new GalrivanCheckBox
				{
					DarkModeTextColor = Color.White,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					IsBold = false,
					TextColor = Color.Black,
					VerticalOptions = LayoutOptions.StartAndExpand
				};
				// Unlike the meter template, the converter is taken only from the application
				// resources.
				checkBox.SetBinding(Element.AutomationIdProperty, new Binding("Description",
					converter: (IValueConverter)Application.Current.Resources["ObjectToElementIdentifierConverter"],
					converterParameter: "FilterRouteList"));
				checkBox.SetBinding(GalrivanCheckBox.CheckedProperty, new Binding("Checked"));
				// All three texts bind to Description, so the label stays the same whether the box
				// is checked or not.
				checkBox.SetBinding(GalrivanCheckBox.CheckedTextProperty, new Binding("Description"));
				checkBox.SetBinding(GalrivanCheckBox.DefaultTextProperty, new Binding("Description"));
				checkBox.SetBinding(GalrivanCheckBox.UncheckedTextProperty, new Binding("Description"));

				// The check box is returned wrapped in a ViewCell, whereas the meter template
				// returns its grid directly.
				return new ViewCell { View = checkBox };
			}
		}
		#endregion
	}
}
