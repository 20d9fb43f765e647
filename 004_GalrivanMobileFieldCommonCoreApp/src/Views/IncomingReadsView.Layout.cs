/*
 * Builds the incoming reads page in code: a toolbar, collapsible filter and search panels, status
 * indicators and the endpoint list, all bound by property path.
 */
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Views
{
    public partial class IncomingReadsView : TelemetryContentPage<IncomingReadsViewModel>
    {
        private void InitializeComponent()
        {
            Title = "Incoming";

            // Toolbar
            var driveByItem = new HideableToolbarItem
            {
                Name = "DriveBy",
                AutomationId = "DriveByToolBarItem",
                Order = ToolbarItemOrder.Primary,
                Priority = 0
            };
            driveByItem.SetBinding(MenuItem.CommandProperty, "ReadContinuousCommand");
            driveByItem.SetBinding(MenuItem.IconProperty,
                new Binding("DrivebyState.CurrentDrivebyState", converter: FindConverter("ReadContinuousStateToImageConverter")));
            driveByItem.SetBinding(HideableToolbarItem.IsVisibleProperty, "DrivebyState.IsDriveByModeAvailable");
            driveByItem.SetBinding(MenuItem.TextProperty,
                new Binding("DrivebyState.CurrentDrivebyState", converter: FindConverter("ReadContinuousStateToTextConverter")));
            ToolbarItems.Add(driveByItem);

            var goToTopItem = new HideableToolbarItem
            {
                Name = "GoToTop",
                AutomationId = "GoToTopToolBarItem",
                Order = ToolbarItemOrder.Primary,
                Priority = 1,
                Text = "Go To Top"
            };
            goToTopItem.Clicked += GoToTop_Clicked;
            goToTopItem.SetBinding(MenuItem.IconProperty, "GoUpIcon");
            ToolbarItems.Add(goToTopItem);

            var rootLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // Filter section header
            var filterHeader = new StackLayout
            {
                HeightRequest = 35d,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            filterHeader.SetDynamicResource(VisualElement.StyleProperty, "Section");
            filterHeader.GestureRecognizers.Add(CreateTapGesture("FilterExpandCommand"));

            var filterSectionLabel = new Label
            {
                AutomationId = "FilterSectionLabel",
                HorizontalOptions = LayoutOptions.Start
            };
            filterSectionLabel.SetDynamicResource(VisualElement.StyleProperty, "SectionTitle");
            filterSectionLabel.SetBinding(Label.TextProperty, "PanelText");
            filterHeader.Children.Add(filterSectionLabel);

            FilterExpandImage = new Image
            {
                AutomationId = "FilterExpandToggle",
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            FilterExpandImage.SetBinding(Image.SourceProperty, "ToggleArrow");
            FilterExpandImage.GestureRecognizers.Add(CreateTapGesture("FilterExpandCommand"));
            filterHeader.Children.Add(FilterExpandImage);
            rootLayout.Children.Add(filterHeader);

            // Filter panel
            var filterScroll = new ScrollView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                MinimumHeightRequest = 200d
            };
            filterScroll.SetBinding(VisualElement.IsVisibleProperty, "AppSettings.FilterPanelOpen");

            FilterLayout = new Grid
            {
                Padding = new Thickness(5d),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            FilterLayout.SetBinding(VisualElement.IsVisibleProperty, "AppSettings.FilterPanelOpen");
            FilterLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            FilterLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            for (int row = 0; row < 8; row++)
                FilterLayout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var filterRouteLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center
            };
            filterRouteLabel.SetBinding(Label.TextProperty, "FilterRouteText");
            Grid.SetRow(filterRouteLabel, 0);
            Grid.SetColumn(filterRouteLabel, 0);
            Grid.SetColumnSpan(filterRouteLabel, 2);
            FilterLayout.Children.Add(filterRouteLabel);

            var routeLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                Text = "Route",
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(routeLabel, 1);
            Grid.SetColumn(routeLabel, 0);
            Grid.SetColumnSpan(routeLabel, 2);
            FilterLayout.Children.Add(routeLabel);

            var routeHeader = new StackLayout
            {
                BackgroundColor = Color.WhiteSmoke,
                HeightRequest = 35d,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            Grid.SetRow(routeHeader, 1);
            Grid.SetColumn(routeHeader, 1);
            routeHeader.SetDynamicResource(VisualElement.StyleProperty, "Section");
            routeHeader.GestureRecognizers.Add(CreateTapGesture("RouteExpandCommand"));

            var selectRoutesLabel = new Label
            {
                AutomationId = "FilterSectionLabel",
                FontAttributes = FontAttributes.None,
                HorizontalOptions = LayoutOptions.Start
            };
            selectRoutesLabel.SetDynamicResource(VisualElement.StyleProperty, "SectionTitle");
            selectRoutesLabel.Text = "Select Routes for filter ";
            routeHeader.Children.Add(selectRoutesLabel);

            ArrowImage = new Image
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                AutomationId = "FilterRoutesExpandToggle"
            };
            ArrowImage.SetBinding(Image.SourceProperty, "ToggleArrow");
            ArrowImage.GestureRecognizers.Add(CreateTapGesture("RouteExpandCommand"));
            routeHeader.Children.Add(ArrowImage);
            FilterLayout.Children.Add(routeHeader);

            var routeGrid = new Grid
            {
                Padding = new Thickness(5d),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(routeGrid, 2);
            Grid.SetColumn(routeGrid, 1);
            routeGrid.SetBinding(VisualElement.IsVisibleProperty, "RoutePanelOpen", BindingMode.TwoWay);
            routeGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            routeGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            routeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            routeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            routeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var selectAllLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetRow(selectAllLayout, 0);
            Grid.SetColumn(selectAllLayout, 1);
            selectAllLayout.SetDynamicResource(VisualElement.StyleProperty, "PaddedContent");

            SelectAllCheckBox = new GalrivanCheckBox
            {
                AutomationId = "FilterRoutesSelctAll",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            SelectAllCheckBox.SetBinding(GalrivanCheckBox.CheckedProperty, "SelectAllChecked");
            SelectAllCheckBox.SetValue(GalrivanCheckBox.CheckedTextProperty, "Unselect All");
            SelectAllCheckBox.SetValue(GalrivanCheckBox.IsBoldProperty, true);
            SelectAllCheckBox.OnCheckChanged += SelectCheckbox_PropertyChanged;
            SelectAllCheckBox.SetValue(GalrivanCheckBox.UncheckedTextProperty, "Select All");
            selectAllLayout.Children.Add(SelectAllCheckBox);
            routeGrid.Children.Add(selectAllLayout);

            Codes = new CheckboxListView
            {
                AutomationId = "MarketTypeFilterCheckboxListView",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetRow(Codes, 1);
            Grid.SetColumn(Codes, 1);
            Codes.SetBinding(ListView.ItemsSourceProperty, "ActiveRouteList");
            Codes.RowHeight = new OnPlatform<int> { Android = 40, WinPhone = 35, iOS = 40 };

            var routeTemplateLoader = new RouteFilterItemTemplate();
            var routeTemplate = new DataTemplate(routeTemplateLoader.LoadDataTemplate);
            routeTemplateLoader.parentValues = new object[] { routeTemplate, Codes, routeGrid, FilterLayout, filterScroll, rootLayout, this };
            routeTemplateLoader.root = this;
            Codes.ItemTemplate = routeTemplate;
            routeGrid.Children.Add(Codes);
            FilterLayout.Children.Add(routeGrid);

            var statusLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                Text = "Status",
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(statusLabel, 3);
            Grid.SetColumn(statusLabel, 0);
            FilterLayout.Children.Add(statusLabel);

            var statusPicker = new Picker
            {
                Title = "",
                AutomationId = "FilterByStatus"
            };
            Grid.SetRow(statusPicker, 3);
            Grid.SetColumn(statusPicker, 1);
            statusPicker.SetBinding(Picker.ItemsSourceProperty, "StatusTypeList");
            statusPicker.SetBinding(Picker.SelectedItemProperty, "CurrentMeterSessionFilter", BindingMode.TwoWay);
            FilterLayout.Children.Add(statusPicker);

            var categoryLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                Text = "Category",
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(categoryLabel, 4);
            Grid.SetColumn(categoryLabel, 0);
            FilterLayout.Children.Add(categoryLabel);

            var categoryPicker = new EnumBindablePicker<MeterCategoryFilter>
            {
                Title = "",
                AutomationId = "FilterByMeterCategory"
            };
            Grid.SetRow(categoryPicker, 4);
            Grid.SetColumn(categoryPicker, 1);
            categoryPicker.SetBinding(EnumBindablePicker<MeterCategoryFilter>.SelectedItemProperty, "CurrentMeterCategoryFilter", BindingMode.TwoWay);
            FilterLayout.Children.Add(categoryPicker);

            var filterFieldLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                Text = "Field",
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(filterFieldLabel, 5);
            Grid.SetColumn(filterFieldLabel, 0);
            FilterLayout.Children.Add(filterFieldLabel);

            var filterFieldPicker = new EnumBindablePicker<MeterSessionSearchFields>
            {
                Title = "",
                AutomationId = "FilterSearchByPickList"
            };
            Grid.SetRow(filterFieldPicker, 5);
            Grid.SetColumn(filterFieldPicker, 1);
            filterFieldPicker.SetBinding(EnumBindablePicker<MeterSessionSearchFields>.SelectedItemProperty, "MeterSessionSearchField", BindingMode.TwoWay);
            FilterLayout.Children.Add(filterFieldPicker);

            var filterContainsLabel = new Label
            {
                FontAttributes = FontAttributes.Italic,
                Text = "contains",
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(filterContainsLabel, 6);
            Grid.SetColumn(filterContainsLabel, 0);
            FilterLayout.Children.Add(filterContainsLabel);

            filterBar = new Entry
            {
                Placeholder = "Enter Filter Text",
                AutomationId = "FilterSearchByEntry"
            };
            Grid.SetRow(filterBar, 6);
            Grid.SetColumn(filterBar, 1);
            filterBar.SetBinding(Entry.TextProperty, "MeterSessionSearchValue", BindingMode.TwoWay);
            FilterLayout.Children.Add(filterBar);

            filterScroll.Content = FilterLayout;
            rootLayout.Children.Add(filterScroll);

            var filterButtons = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            filterButtons.SetBinding(VisualElement.IsVisibleProperty, "AppSettings.FilterPanelOpen");
            Grid.SetColumnSpan(filterButtons, 2);

            var filterClearButton = new GalrivanButton
            {
                AutomationId = "FilterClearButton",
                Text = "Clear"
            };
            filterClearButton.SetBinding(Button.CommandProperty, "ClearFilterCommand");
            filterButtons.Children.Add(filterClearButton);

            var filterApplyButton = new GalrivanButton
            {
                AutomationId = "FilterApplyButton",
                Text = "Apply"
            };
            filterApplyButton.SetBinding(Button.CommandProperty, "ApplyFilterCommand");
            filterButtons.Children.Add(filterApplyButton);
            rootLayout.Children.Add(filterButtons);

            // Searching indicator
            var searchingLayout = new StackLayout
            {
                HeightRequest = 100d,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            searchingLayout.SetBinding(VisualElement.IsVisibleProperty, "IsSearching");

            var searchingIndicator = new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            searchingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsSearching");
            searchingLayout.Children.Add(searchingIndicator);

            var searchingLabel = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            searchingLabel.SetDynamicResource(VisualElement.StyleProperty, "Heading");
            searchingLabel.Text = "Searching...";
            searchingLayout.Children.Add(searchingLabel);
            rootLayout.Children.Add(searchingLayout);

            var noFilterResultsLabel = new Label
            {
                AutomationId = "NoFilterResultsLabel",
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            noFilterResultsLabel.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("HasItems", converter: FindConverter("NegativeBooleanConverter")));
            noFilterResultsLabel.SetBinding(Label.TextProperty, "NoFilterResultsText");
            rootLayout.Children.Add(noFilterResultsLabel);

            // Search section header
            var searchHeader = new StackLayout
            {
                HeightRequest = 35d,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            searchHeader.SetDynamicResource(VisualElement.StyleProperty, "Section");
            searchHeader.Orientation = StackOrientation.Horizontal;

            var searchSectionLabel = new Label
            {
                AutomationId = "FilterSectionLabel",
                HorizontalOptions = LayoutOptions.Start,
                Text = "Search"
            };
            searchSectionLabel.SetDynamicResource(VisualElement.StyleProperty, "SectionTitle");
            searchSectionLabel.SetBinding(VisualElement.IsVisibleProperty, "SearchPanelOpen");
            searchHeader.Children.Add(searchSectionLabel);

            SearchCriteria = new SearchBar
            {
                AutomationId = "SearchBar",
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            SearchCriteria.SetBinding(SearchBar.TextProperty, "SearchByFieldValue", BindingMode.TwoWay);
            SearchCriteria.TextChanged += Search_TextChanged;
            SearchCriteria.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("SearchPanelOpen", converter: FindConverter("NegativeBooleanConverter")));
            searchHeader.Children.Add(SearchCriteria);

            SearchExpandImage = new Image
            {
                AutomationId = "SearchExpandToggle",
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            SearchExpandImage.SetBinding(Image.SourceProperty, "ToggleArrow");
            SearchExpandImage.GestureRecognizers.Add(CreateTapGesture("SearchExpandCommand"));
            searchHeader.Children.Add(SearchExpandImage);
            rootLayout.Children.Add(searchHeader);

            // Search panel
            SearchLayout = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(5d)
            };
            SearchLayout.SetBinding(VisualElement.IsVisibleProperty, "SearchPanelOpen");
            SearchLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            SearchLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            for (int row = 0; row < 4; row++)
                SearchLayout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var searchRouteLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center
            };
            searchRouteLabel.SetBinding(Label.TextProperty, "SearchRouteText");
            Grid.SetRow(searchRouteLabel, 0);
            Grid.SetColumn(searchRouteLabel, 0);
            Grid.SetColumnSpan(searchRouteLabel, 2);
            SearchLayout.Children.Add(searchRouteLabel);

            var searchFieldLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                Text = "Field",
                FontAttributes = FontAttributes.Bold
            };
            Grid.SetRow(searchFieldLabel, 1);
            Grid.SetColumn(searchFieldLabel, 0);
            SearchLayout.Children.Add(searchFieldLabel);

            var searchFieldPicker = new EnumBindablePicker<MeterSessionSearchFields>
            {
                AutomationId = "SearchByPickList",
                Title = ""
            };
            Grid.SetRow(searchFieldPicker, 1);
            Grid.SetColumn(searchFieldPicker, 1);
            searchFieldPicker.SetBinding(EnumBindablePicker<MeterSessionSearchFields>.SelectedItemProperty, "SearchByField", BindingMode.TwoWay);
            SearchLayout.Children.Add(searchFieldPicker);

            var searchContainsLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                Text = "contains",
                FontAttributes = FontAttributes.Italic
            };
            Grid.SetRow(searchContainsLabel, 2);
            Grid.SetColumn(searchContainsLabel, 0);
            SearchLayout.Children.Add(searchContainsLabel);

            searchBar = new Entry
            {
                AutomationId = "SearchByEntry",
                Placeholder = "Enter Search Text"
            };
            Grid.SetRow(searchBar, 2);
            Grid.SetColumn(searchBar, 1);
            searchBar.SetBinding(Entry.TextProperty, "SearchByFieldValue", BindingMode.TwoWay);
            SearchLayout.Children.Add(searchBar);
            rootLayout.Children.Add(SearchLayout);

            var searchButtons = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetColumnSpan(searchButtons, 2);
            searchButtons.SetBinding(VisualElement.IsVisibleProperty, "SearchPanelOpen");

            var searchClearButton = new GalrivanButton
            {
                AutomationId = "SearchClearButton",
                Text = "Clear"
            };
            searchClearButton.SetBinding(Button.CommandProperty, "ClearSearchCommand");
            searchButtons.Children.Add(searchClearButton);

            var searchApplyButton = new GalrivanButton
            {
                AutomationId = "SearchApplyButton",
                Text = "Apply"
            };
            searchApplyButton.SetBinding(Button.CommandProperty, "ApplySearchCommand");
            searchButtons.Children.Add(searchApplyButton);
            rootLayout.Children.Add(searchButtons);

            var noSearchResultsLabel = new Label
            {
                AutomationId = "NoSearchResultsLabel",
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            noSearchResultsLabel.SetBinding(Label.TextProperty, "NoSearchResultsText");
            noSearchResultsLabel.SetBinding(VisualElement.IsVisibleProperty, "DisplaySearchFailedMessage");
            rootLayout.Children.Add(noSearchResultsLabel);

            var loadingIndicator = new ActivityIndicator
            {
                AutomationId = "LoadingStatus",
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            loadingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsLoading");
            loadingIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsLoading");
            rootLayout.Children.Add(loadingIndicator);

            // Endpoint list
            EndpointList = new CollectionView
            {
                AutomationId = "IncomingList",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            EndpointList.SetBinding(ItemsView.ItemsSourceProperty, "EndpointCollection");

            var endpointTemplateLoader = new EndpointItemTemplate();
            var endpointTemplate = new DataTemplate(endpointTemplateLoader.LoadDataTemplate);
            endpointTemplateLoader.parentValues = new object[] { endpointTemplate, EndpointList, rootLayout, this };
            endpointTemplateLoader.root = this;
            EndpointList.ItemTemplate = endpointTemplate;
            rootLayout.Children.Add(EndpointList);

            Content = rootLayout;
        }

        private static TapGestureRecognizer CreateTapGesture(string commandPath)
        {
            var tapGesture = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
            return tapGesture;
        }

        private IValueConverter FindConverter(string key)
        {
            // Page resources win over application resources with the same key; a key found in
            // neither fails at the application lookup.
            if (Resources.TryGetValue(key, out object value))
                return (IValueConverter)value;

            return (IValueConverter)Application.Current.Resources[key];
        }
    }
}
