/*
 * Builds the route detail page in code: toolbar actions, collapsible filter and search panels, and
 * a single-select meter results list. Panels show or hide through view-model flags, and the
 * results list is hidden while IsLoading is true.
 */
using Xamarin.Forms;
using Galrivan.Mobile.Common;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Views
{
	public partial class RouteDetailListView : GalrivanContentPage<RouteDetailListViewModel>, ICleanUp
	{
		private RouteDetailListView RDetailList;
		private Image FilterExpandImage;
		private Grid FilterLayout;
		private Image ArrowImage;
		private GalrivanCheckBox SelectAllCheckBox;
		private CheckboxListView Codes;
		private Entry filterBar;
		private SearchBar SearchCriteria;
		private Image SearchExpandImage;
		private Grid SearchLayout;
		private Entry searchBar;
		private CollectionView ResultsList;

		/// <summary>
		/// Converters are read from Application.Current.Resources here, so those keys must exist
		/// before this runs.
		/// </summary>
		private void InitializeComponent()
		{
			RDetailList = this;
			SetBinding(TitleProperty, new Binding("Title"));

			#region Toolbar

			var driveByItem = new HideableToolbarItem { Name = "DriveBy", AutomationId = "DriveByToolBarItem", Order = ToolbarItemOrder.Primary, Priority = 0 };
			driveByItem.SetBinding(MenuItem.CommandProperty, new Binding("ReadContinuousCommand"));
			driveByItem.SetBinding(MenuItem.IconProperty, new Binding("DrivebyState.CurrentDrivebyState", converter: (IValueConverter)Application.Current.Resources["ReadContinuousStateToImageConverter"]));
			driveByItem.SetBinding(HideableToolbarItem.IsVisibleProperty, new Binding("DrivebyState.IsDriveByModeAvailable"));
			driveByItem.SetBinding(MenuItem.TextProperty, new Binding("DrivebyState.CurrentDrivebyState", converter: (IValueConverter)Application.Current.Resources["ReadContinuousStateToTextConverter"]));
			ToolbarItems.Add(driveByItem);

			var goToTopItem = new HideableToolbarItem { Name = "GoToTop", AutomationId = "GoToTopToolBarItem", Order = ToolbarItemOrder.Primary, Priority = 1, Text = "Go To Top" };
			goToTopItem.SetBinding(MenuItem.CommandProperty, new Binding("GoToTopCommand"));
			goToTopItem.SetBinding(MenuItem.IconProperty, new Binding("GoUpIcon"));
			ToolbarItems.Add(goToTopItem);

			var goToBottomItem = new HideableToolbarItem { Name = "GoToBottom", AutomationId = "GoToBottomToolBarItem", Order = ToolbarItemOrder.Primary, Priority = 2, Text = "Go To Bottom" };
			goToBottomItem.SetBinding(MenuItem.CommandProperty, new Binding("GoToBottomCommand"));
			goToBottomItem.SetBinding(MenuItem.IconProperty, new Binding("GoDownIcon"));
			ToolbarItems.Add(goToBottomItem);

			var newServiceItem = new HideableToolbarItem { Name = "NewServiceSpotRead", AutomationId = "NewServiceSpotReadToolBarItem", Order = ToolbarItemOrder.Primary, Priority = 4, Text = "Add Account" };
			newServiceItem.SetBinding(MenuItem.CommandProperty, new Binding("StartNewServiceSpotReadCommand"));
			newServiceItem.SetBinding(MenuItem.IconProperty, new Binding("AddNewServiceIcon"));
			ToolbarItems.Add(newServiceItem);

			var surveysItem = new ToolbarItem { Name = "Surveys", AutomationId = "RouteSurveyButton", Order = ToolbarItemOrder.Secondary, Priority = 1, Text = "Surveys" };
			surveysItem.SetBinding(MenuItem.CommandProperty, new Binding("ShowRouteSurveyCommand"));
			ToolbarItems.Add(surveysItem);

			#endregion

			var mainLayout = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand };

			#region Filter view controls

			var filterHeader = new StackLayout { HeightRequest = 35, HorizontalOptions = LayoutOptions.FillAndExpand, Orientation = StackOrientation.Horizontal };
			filterHeader.SetDynamicResource(VisualElement.StyleProperty, "Section");
			var filterHeaderTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
			filterHeaderTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("FilterExpandCommand"));
			filterHeader.GestureRecognizers.Add(filterHeaderTap);

			var filterSectionLabel = new Label { AutomationId = "FilterSectionLabel", HorizontalOptions = LayoutOptions.Start };
			filterSectionLabel.SetDynamicResource(VisualElement.StyleProperty, "SectionTitle");
			filterSectionLabel.SetBinding(Label.TextProperty, new Binding("FilterText"));
			filterHeader.Children.Add(filterSectionLabel);

			FilterExpandImage = new Image { AutomationId = "FilterExpandToggle", HorizontalOptions = LayoutOptions.EndAndExpand };
			FilterExpandImage.SetBinding(Image.SourceProperty, new Binding("ToggleArrow"));
			var filterExpandTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
			filterExpandTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("FilterExpandCommand"));
			FilterExpandImage.GestureRecognizers.Add(filterExpandTap);
			filterHeader.Children.Add(FilterExpandImage);

			mainLayout.Children.Add(filterHeader);

			var filterScrollView = new ScrollView { VerticalOptions = LayoutOptions.FillAndExpand, MinimumHeightRequest = 200 };
			filterScrollView.SetBinding(IsVisibleProperty, new Binding("AppSettings.FilterPanelOpen"));

			FilterLayout = new Grid { Padding = new Thickness(5), VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand };
			FilterLayout.SetBinding(IsVisibleProperty, new Binding("AppSettings.FilterPanelOpen"));
			FilterLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			FilterLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			for (int row = 0; row < 10; row++)
			{
				FilterLayout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			}

			var filterRouteTitle = new Label { HorizontalTextAlignment = TextAlignment.Center };
			Grid.SetRow(filterRouteTitle, 0);
			Grid.SetColumn(filterRouteTitle, 0);
			Grid.SetColumnSpan(filterRouteTitle, 2);
			filterRouteTitle.SetBinding(Label.TextProperty, new Binding("FilterRouteText"));
			FilterLayout.Children.Add(filterRouteTitle);

			var sortSelectorLabel = new Label { VerticalOptions = LayoutOptions.Center, Text = "Sort", FontAttributes = FontAttributes.Bold };
			Grid.SetRow(sortSelectorLabel, 1);
			Grid.SetColumn(sortSelectorLabel, 0);
			FilterLayout.Children.Add(sortSelectorLabel);

			var sortSelector = new EnumBindablePicker<SortType> { AutomationId = "SearchByPickList", Title = "" };
			Grid.SetRow(sortSelector, 1);
			Grid.SetColumn(sortSelector, 1);
			sortSelector.SetBinding(EnumBindablePicker<SortType>.SelectedItemProperty, new Binding("CurrentSortByType", BindingMode.TwoWay));
			FilterLayout.Children.Add(sortSelector);

			var routeLabel = new Label { FontAttributes = FontAttributes.Bold, Text = "Route", VerticalOptions = LayoutOptions.Center };
			Grid.SetRow(routeLabel, 2);
			Grid.SetColumn(routeLabel, 0);
			Grid.SetColumnSpan(routeLabel, 2);
			FilterLayout.Children.Add(routeLabel);

			var expandRouteHeader = new StackLayout { BackgroundColor = Color.WhiteSmoke, HeightRequest = 35, HorizontalOptions = LayoutOptions.FillAndExpand, Orientation = StackOrientation.Horizontal };
			Grid.SetRow(expandRouteHeader, 2);
			Grid.SetColumn(expandRouteHeader, 1);
			expandRouteHeader.SetDynamicResource(VisualElement.StyleProperty, "Section");
			var routeHeaderTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
			routeHeaderTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("RouteExpandCommand"));
			expandRouteHeader.GestureRecognizers.Add(routeHeaderTap);

			var expandedRouteLabel = new Label { AutomationId = "FilterSectionLabel", FontAttributes = FontAttributes.None, HorizontalOptions = LayoutOptions.Start };
			expandedRouteLabel.SetDynamicResource(VisualElement.StyleProperty, "SectionTitle");
			expandedRouteLabel.Text = "Select Routes for filter ";
			expandRouteHeader.Children.Add(expandedRouteLabel);

			ArrowImage = new Image { HorizontalOptions = LayoutOptions.EndAndExpand, AutomationId = "FilterRoutesExpandToggle" };
			ArrowImage.SetBinding(Image.SourceProperty, new Binding("ToggleArrow"));
			var arrowTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
			arrowTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("RouteExpandCommand"));
			ArrowImage.GestureRecognizers.Add(arrowTap);
			expandRouteHeader.Children.Add(ArrowImage);

			FilterLayout.Children.Add(expandRouteHeader);

			var routeExpandView = new Grid { Padding = new Thickness(5), HorizontalOptions = LayoutOptions.FillAndExpand };
			Grid.SetRow(routeExpandView, 3);
			Grid.SetColumn(routeExpandView, 1);
			routeExpandView.SetBinding(IsVisibleProperty, new Binding("RoutePanelOpen", BindingMode.TwoWay));
			routeExpandView.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			routeExpandView.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			routeExpandView.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			routeExpandView.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			routeExpandView.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

			#region CheckboxListView

			var selectAllLayout = new StackLayout { HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Start };
			Grid.SetRow(selectAllLayout, 0);
			Grid.SetColumn(selectAllLayout, 1);
			selectAllLayout.SetDynamicResource(VisualElement.StyleProperty, "PaddedContent");

			SelectAllCheckBox = new GalrivanCheckBox { AutomationId = "FilterRoutesSelctAll", HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand };
			SelectAllCheckBox.SetBinding(GalrivanCheckBox.CheckedProperty, new Binding("SelectAllChecked"));
			SelectAllCheckBox.SetValue(GalrivanCheckBox.CheckedTextProperty, "Unselect All");
			SelectAllCheckBox.SetValue(GalrivanCheckBox.IsBoldProperty, true);
			SelectAllCheckBox.OnCheckChanged += SelectCheckbox_PropertyChanged;
			SelectAllCheckBox.SetValue(GalrivanCheckBox.UncheckedTextProperty, "Select All");
			selectAllLayout.Children.Add(SelectAllCheckBox);

			routeExpandView.Children.Add(selectAllLayout);

			Codes = new CheckboxListView { AutomationId = "MarketTypeFilterCheckboxListView", HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Start };
			Grid.SetRow(Codes, 1);
			Grid.SetColumn(Codes, 1);
			Codes.SetBinding(ListView.ItemsSourceProperty, new Binding("ActiveRouteList"));
			Codes.RowHeight = Device.RuntimePlatform == Device.Android ? 40 : (Device.RuntimePlatform == Device.UWP ? 35 : 40);
			Codes.ItemTemplate = new DataTemplate(new RouteItemTemplate { root = this }.LoadDataTemplate);
			routeExpandView.Children.Add(Codes);

			FilterLayout.Children.Add(routeExpandView);

			#endregion

			var labelFilterBy = new Label { FontAttributes = FontAttributes.Bold, Text = "Status", VerticalOptions = LayoutOptions.Center };
			Grid.SetRow(labelFilterBy, 4);
			Grid.SetColumn(labelFilterBy, 0);
			FilterLayout.Children.Add(labelFilterBy);

			var pickerFilterBy = new EnumBindablePicker<StatusType> { Title = "", AutomationId = "FilterByStatus" };
			Grid.SetRow(pickerFilterBy, 4);
			Grid.SetColumn(pickerFilterBy, 1);
			pickerFilterBy.SetBinding(EnumBindablePicker<StatusType>.SelectedItemProperty, new Binding("CurrentMeterSessionFilter", BindingMode.TwoWay));
			FilterLayout.Children.Add(pickerFilterBy);

			var labelFilterCategory = new Label { FontAttributes = FontAttributes.Bold, Text = "Category", VerticalOptions = LayoutOptions.Center };
			Grid.SetRow(labelFilterCategory, 5);
			Grid.SetColumn(labelFilterCategory, 0);
			FilterLayout.Children.Add(labelFilterCategory);

			var pickerFilterByCategory = new EnumBindablePicker<MeterCategoryFilter> { Title = "", AutomationId = "FilterByMeterCategory" };
			Grid.SetRow(pickerFilterByCategory, 5);
			Grid.SetColumn(pickerFilterByCategory, 1);
			pickerFilterByCategory.SetBinding(EnumBindablePicker<MeterCategoryFilter>.SelectedItemProperty, new Binding("CurrentMeterCategoryFilter", BindingMode.TwoWay));
			FilterLayout.Children.Add(pickerFilterByCategory);

			var labelFilterReadMethod = new Label { FontAttributes = FontAttributes.Bold, Text = "Read Method", VerticalOptions = LayoutOptions.Center };
			Grid.SetRow(labelFilterReadMethod, 6);
			Grid.SetColumn(labelFilterReadMethod, 0);
			FilterLayout.Children.Add(labelFilterReadMethod);

			var filterPickListBy = new EnumBindablePicker<ReadMethodFilter> { Title = "", AutomationId = "FilterByPickList" };
			Grid.SetRow(filterPickListBy, 6);
			Grid.SetColumn(filterPickListBy, 1);
			filterPickListBy.SetBinding(EnumBindablePicker<ReadMethodFilter>.SelectedItemProperty, new Binding("CurrentReadMethodFilter", BindingMode.TwoWay));
			FilterLayout.Children.Add(filterPickListBy);

			var filterByLabel = new Label { FontAttributes = FontAttributes.Bold, Text = "Field", VerticalOptions = LayoutOptions.Center };
			Grid.SetRow(filterByLabel, 7);
			Grid.SetColumn(filterByLabel, 0);
			FilterLayout.Children.Add(filterByLabel);

			var filterByPickList = new EnumBindablePicker<MeterSessionSearchFields> { Title = "", AutomationId = "FilterSearchByPickList" };
			Grid.SetRow(filterByPickList, 7);
			Grid.SetColumn(filterByPickList, 1);
			filterByPickList.SetBinding(EnumBindablePicker<MeterSessionSearchFields>.SelectedItemProperty, new Binding("MeterSessionSearchField", BindingMode.TwoWay));
			FilterLayout.Children.Add(filterByPickList);

			var filterByEntryLabel = new Label { FontAttributes = FontAttributes.Italic, Text = "contains", VerticalOptions = LayoutOptions.Center };
			Grid.SetRow(filterByEntryLabel, 8);
			Grid.SetColumn(filterByEntryLabel, 0);
			FilterLayout.Children.Add(filterByEntryLabel);

			filterBar = new Entry { Placeholder = "Enter Filter Text", AutomationId = "FilterSearchByEntry" };
			Grid.SetRow(filterBar, 8);
			Grid.SetColumn(filterBar, 1);
			filterBar.SetBinding(Entry.TextProperty, new Binding("MeterSessionSearchValue", BindingMode.TwoWay));
			FilterLayout.Children.Add(filterBar);

			filterScrollView.Content = FilterLayout;
			mainLayout.Children.Add(filterScrollView);

			#endregion

			#region Filter apply buttons

			var filterButtonStackLayout = new StackLayout { HorizontalOptions = LayoutOptions.CenterAndExpand, Orientation = StackOrientation.Horizontal };
			Grid.SetColumnSpan(filterButtonStackLayout, 2);
			filterButtonStackLayout.SetBinding(IsVisibleProperty, new Binding("AppSettings.FilterPanelOpen"));

			var filterClearButton = new GalrivanButton { AutomationId = "FilterClearButton", Text = "Clear" };
			filterClearButton.SetBinding(Button.CommandProperty, new Binding("ClearFilterCommand"));
			filterButtonStackLayout.Children.Add(filterClearButton);

			var filterApplyButton = new GalrivanButton { AutomationId = "FilterApplyButton", Text = "Apply" };
			filterApplyButton.SetBinding(Button.CommandProperty, new Binding("ApplyFilterCommand"));
			filterButtonStackLayout.Children.Add(filterApplyButton);

			mainLayout.Children.Add(filterButtonStackLayout);

			#endregion

			#region Search view controls

			var searchResultsLayout = new StackLayout { HeightRequest = 100, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
			searchResultsLayout.SetBinding(IsVisibleProperty, new Binding("IsSearching"));

			var searchingStatus = new ActivityIndicator { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
			searchingStatus.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsSearching"));
			searchResultsLayout.Children.Add(searchingStatus);

			var searchingLabel = new Label { HorizontalOptions = LayoutOptions.FillAndExpand, Text = "Searching..." };
			searchingLabel.SetDynamicResource(VisualElement.StyleProperty, "Heading");
			searchResultsLayout.Children.Add(searchingLabel);

			mainLayout.Children.Add(searchResultsLayout);

			var noFilterResultsLabel = new Label { AutomationId = "NoFilterResultsLabel", HorizontalOptions = LayoutOptions.CenterAndExpand };
			noFilterResultsLabel.SetBinding(IsVisibleProperty, new Binding("HasItems", converter: (IValueConverter)Application.Current.Resources["NegativeBooleanConverter"]));
			noFilterResultsLabel.SetBinding(Label.TextProperty, new Binding("NoFilterResultsText"));
			mainLayout.Children.Add(noFilterResultsLabel);

			var searchHeader = new StackLayout { HeightRequest = 35, HorizontalOptions = LayoutOptions.FillAndExpand, Orientation = StackOrientation.Horizontal };
			searchHeader.SetDynamicResource(VisualElement.StyleProperty, "Section");

			var searchSectionLabel = new Label { AutomationId = "FilterSectionLabel", HorizontalOptions = LayoutOptions.Start, Text = "Search" };
			searchSectionLabel.SetDynamicResource(VisualElement.StyleProperty, "SectionTitle");
			searchSectionLabel.SetBinding(IsVisibleProperty, new Binding("SearchPanelOpen"));
			searchHeader.Children.Add(searchSectionLabel);

			#region Search specific controls

			SearchCriteria = new SearchBar { AutomationId = "SearchBar", HorizontalOptions = LayoutOptions.FillAndExpand };
			SearchCriteria.SetBinding(SearchBar.TextProperty, new Binding("SearchByFieldValue", BindingMode.TwoWay));
			SearchCriteria.TextChanged += Search_TextChanged;
			SearchCriteria.SetBinding(IsVisibleProperty, new Binding("SearchPanelOpen", converter: (IValueConverter)Application.Current.Resources["NegativeBooleanConverter"]));
			searchHeader.Children.Add(SearchCriteria);

			SearchExpandImage = new Image { AutomationId = "SearchExpandToggle", HorizontalOptions = LayoutOptions.EndAndExpand };
			SearchExpandImage.SetBinding(Image.SourceProperty, new Binding("ToggleArrow"));
			var searchExpandTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
			searchExpandTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("SearchExpandCommand"));
			SearchExpandImage.GestureRecognizers.Add(searchExpandTap);
			searchHeader.Children.Add(SearchExpandImage);

			mainLayout.Children.Add(searchHeader);

			SearchLayout = new Grid { HorizontalOptions = LayoutOptions.FillAndExpand, Padding = new Thickness(5) };
			SearchLayout.SetBinding(IsVisibleProperty, new Binding("SearchPanelOpen"));
			SearchLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			SearchLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			for (int row = 0; row < 4; row++)
			{
				SearchLayout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			}

			var searchRouteTitle = new Label { HorizontalTextAlignment = TextAlignment.Center };
			searchRouteTitle.SetBinding(Label.TextProperty, new Binding("SearchRouteText"));
			Grid.SetRow(searchRouteTitle, 0);
			Grid.SetColumn(searchRouteTitle, 0);
			Grid.SetColumnSpan(searchRouteTitle, 2);
			SearchLayout.Children.Add(searchRouteTitle);

			var row1 = new Label { VerticalOptions = LayoutOptions.Center, Text = "Field", FontAttributes = FontAttributes.Bold };
			Grid.SetRow(row1, 1);
			Grid.SetColumn(row1, 0);
			SearchLayout.Children.Add(row1);

			var picker = new EnumBindablePicker<MeterSessionSearchFields> { AutomationId = "SearchByPickList", Title = "" };
			picker.SetBinding(EnumBindablePicker<MeterSessionSearchFields>.SelectedItemProperty, new Binding("SearchByField", BindingMode.TwoWay));
			Grid.SetRow(picker, 1);
			Grid.SetColumn(picker, 1);
			SearchLayout.Children.Add(picker);

			var row2 = new Label { VerticalOptions = LayoutOptions.Center, Text = "contains", FontAttributes = FontAttributes.Italic };
			Grid.SetRow(row2, 2);
			Grid.SetColumn(row2, 0);
			SearchLayout.Children.Add(row2);

			searchBar = new Entry { AutomationId = "SearchByEntry", Placeholder = "Enter Search Text" };
			searchBar.SetBinding(Entry.TextProperty, new Binding("SearchByFieldValue", BindingMode.TwoWay));
			Grid.SetRow(searchBar, 2);
			Grid.SetColumn(searchBar, 1);
			SearchLayout.Children.Add(searchBar);

			mainLayout.Children.Add(SearchLayout);

			#endregion

			var searchButtonStackLayout = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.CenterAndExpand };
			searchButtonStackLayout.SetBinding(IsVisibleProperty, new Binding("SearchPanelOpen"));
			Grid.SetRow(searchButtonStackLayout, 3);
			Grid.SetColumn(searchButtonStackLayout, 0);
			Grid.SetColumnSpan(searchButtonStackLayout, 2);

			var searchClearButton = new GalrivanButton { AutomationId = "SearchClearButton", Text = "Clear" };
			searchClearButton.SetBinding(Button.CommandProperty, new Binding("ClearSearchCommand"));
			searchButtonStackLayout.Children.Add(searchClearButton);

			var searchApplyButton = new GalrivanButton { AutomationId = "SearchApplyButton", Text = "Apply" };
			searchApplyButton.SetBinding(Button.CommandProperty, new Binding("ApplySearchCommand"));
			searchButtonStackLayout.Children.Add(searchApplyButton);

			mainLayout.Children.Add(searchButtonStackLayout);

			var noSearchResultsLabel = new Label { AutomationId = "NoSearchResultsLabel", HorizontalOptions = LayoutOptions.CenterAndExpand };
			noSearchResultsLabel.SetBinding(Label.TextProperty, new Binding("NoSearchResultsText"));
			noSearchResultsLabel.SetBinding(IsVisibleProperty, new Binding("DisplaySearchFailedMessage"));
			mainLayout.Children.Add(noSearchResultsLabel);

			var loadingStatus = new ActivityIndicator { AutomationId = "LoadingStatus", VerticalOptions = LayoutOptions.Start, HorizontalOptions = LayoutOptions.CenterAndExpand };
			loadingStatus.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsLoading"));
			loadingStatus.SetBinding(IsVisibleProperty, new Binding("IsLoading"));
			mainLayout.Children.Add(loadingStatus);

			#endregion

			#region Results list

			ResultsList = new CollectionView
			{
				SelectionMode = SelectionMode.Single,
				VerticalOptions = LayoutOptions.FillAndExpand,
				ItemSizingStrategy = ItemSizingStrategy.MeasureFirstItem,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				ItemsUpdatingScrollMode = ItemsUpdatingScrollMode.KeepItemsInView,
				VerticalScrollBarVisibility = Device.RuntimePlatform == Device.Android ? ScrollBarVisibility.Always : ScrollBarVisibility.Default,
				ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical) { Span = 1 }
			};
			ResultsList.SetBinding(ItemsView.ItemsSourceProperty, new Binding("MetersToDisplay.MainMeterList"));
			ResultsList.SetBinding(IsVisibleProperty, new Binding("IsLoading", converter: (IValueConverter)Application.Current.Resources["NegativeBooleanConverter"]));
			ResultsList.SelectionChanged += OnItemSelected;
			ResultsList.ItemTemplate = new DataTemplate(new MeterItemTemplate { root = this }.LoadDataTemplate);
			mainLayout.Children.Add(ResultsList);

			#endregion

			Content = mainLayout;
		}
	}
}
