/*
 * Builds the alerts page in code and wires it to the AlertsViewModel through property-path
 * bindings that resolve against the page's binding context. The page has a drive-by toolbar item,
 * a collapsible filter panel, a collapsible search panel and a list of meters. The filter panel
 * holds route, validation and tamper code lists, each with a select-all box, plus relation and
 * category pickers. The view holds no filter or search state of its own: it forwards check, text,
 * selection and tap events to view-model methods, and the commands come from bindings. CleanUp
 * removes the search handler that InitializeComponent attached.
 */
using System;
using System.Linq;
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Galrivan.Mobile.Common.Enumerations;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Views
{
    public partial class AlertsView : GalrivanContentPage<AlertsViewModel>, ICleanUp
    {
        /// <summary>
        /// Filled only by InitializeComponent, which the constructor runs first, so every event
        /// handler can rely on them being set.
        /// </summary>
        private Image FilterExpandImage;
        private Grid FilterLayout;
        private Image RouteImageTamper;
        private GalrivanCheckBox SelectAllCheckBoxRoute;
        private CheckboxListView CodesRoute;
        private Image ArrowImageValidation;
        private GalrivanCheckBox SelectAllCheckBoxValidation;
        private CheckboxListView CodesValidation;
        private Image ArrowImageTamper;
        private GalrivanCheckBox SelectAllCheckBoxTamper;
        private CheckboxListView CodesTamper;
        private SearchBar SearchCriteria;
        private Image SearchExpandImage;
        private Grid SearchLayout;
        private Entry searchBar;
        private CollectionView AlertsList;

        public AlertsView()
        {
            InitializeComponent();
        }

        public void CleanUp()
        {
            // Only the SearchBar's TextChanged handler is detached here; the view model then no
            // longer hears about typed text.
            SearchCriteria.TextChanged -= Search_TextChanged;
        }

        #region Event Handlers

        protected override bool OnBackButtonPressed()
        {
            // The settings view is hidden before the default back handling, and the base result is
            // returned so navigation goes on as usual.
            ViewModel.IsSettingsViewVisible = false;
            return base.OnBackButtonPressed();
        }

        protected void OnItemSelected(object sender, SelectionChangedEventArgs changedEventArgs)
        {
            // SelectionMode is Single, so FirstOrDefault yields the one selected meter, or null
            // when the selection is cleared. That null is passed on unchanged, and the cast throws
            // if the item is not a MeterSessionInfoProxy.
            ViewModel.DisplayDetailsPageAsync((Data.MeterSessionInfoProxy)changedEventArgs.CurrentSelection.FirstOrDefault());
        }

        /// <summary>
        /// A tapped row of the alerts list opens its meter.
        /// </summary>
        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // The sender is the tapped element inside a row, and its BindingContext is that row's
            // item from MeterList.
            ViewModel.DisplayDetailsPageAsync((Data.MeterSessionInfoProxy)((BindableObject)sender).BindingContext);
        }

        protected void RouteSelectCheckbox_PropertyChanged(object sender, EventArgs changedEventArgs)
        {
            // The event arguments are ignored; every check change of the route select-all box
            // triggers the view-model toggle.
            ViewModel.ToggleRouteSelectCheckBox();
        }

        protected void ValidationSelectCheckbox_PropertyChanged(object sender, EventArgs changedEventArgs)
        {
            ViewModel.ToggleValidationSelectCheckBox();
        }

        protected void TamperSelectCheckbox_PropertyChanged(object sender, EventArgs changedEventArgs)
        {
            ViewModel.ToggleTamperSelectCheckBox();
        }

        protected void Search_TextChanged(object sender, EventArgs changedEventArgs)
        {
            // The SearchBar and the Entry are both two-way bound to SearchByFieldValue, but only
            // the SearchBar raises this handler.
            ViewModel.AlertsSearchTextChanged();
        }
        #endregion

        #region Layout

        /// <summary>
        /// Rows 0, 2 and 4 of the eight-row filter grid hold the group headers, and rows 1, 3 and 5
        /// hold the matching code panels. Row 6 holds the relation picker and row 7 the category
        /// picker. Column 0 takes labels and column 1 takes controls. The search grid has four
        /// rows, but only rows 1 and 2 are used. The filter header, filter expand image and all
        /// three group arrows share the ToggleArrow source. The search expand image binds to it as
        /// well.
        /// </summary>
        private void InitializeComponent()
        {
            SetBinding(Page.TitleProperty, new Binding("Title"));

            var driveByItem = new HideableToolbarItem
            {
                Name = "DriveBy",
                AutomationId = "DriveByToolBarItem",
                Order = ToolbarItemOrder.Primary,
                Priority = 0
            };
            driveByItem.SetBinding(MenuItem.CommandProperty, "ReadContinuousCommand");
            driveByItem.SetBinding(MenuItem.IconProperty, new Binding("DrivebyState.CurrentDrivebyState", converter: GetConverter("ReadContinuousStateToImageConverter")));
            driveByItem.SetBinding(HideableToolbarItem.IsVisibleProperty, "DrivebyState.IsDriveByModeAvailable");
            driveByItem.SetBinding(MenuItem.TextProperty, new Binding("DrivebyState.CurrentDrivebyState", converter: GetConverter("ReadContinuousStateToTextConverter")));
            ToolbarItems.Add(driveByItem);

            var rootLayout = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand };

            // Filter section header
            var filterHeader = new StackLayout
            {
                HeightRequest = 35,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            filterHeader.SetDynamicResource(VisualElement.StyleProperty, "Section");
            filterHeader.GestureRecognizers.Add(CreateTap("AlertsFilterExpandCommand"));

            var filterTitle = new Label
            {
                AutomationId = "FilterSectionLabel",
                HorizontalOptions = LayoutOptions.Start
            };
            filterTitle.SetDynamicResource(VisualElement.StyleProperty, "SectionTitle");
            filterTitle.SetBinding(Label.TextProperty, "FilterTitle");
            filterHeader.Children.Add(filterTitle);

            FilterExpandImage = new Image { HorizontalOptions = LayoutOptions.EndAndExpand };
            FilterExpandImage.SetBinding(Image.SourceProperty, "ToggleArrow");
            FilterExpandImage.GestureRecognizers.Add(CreateTap("AlertsFilterExpandCommand"));
            filterHeader.Children.Add(FilterExpandImage);
            rootLayout.Children.Add(filterHeader);

            // Filter panel
            var filterScroll = new ScrollView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                MinimumHeightRequest = 250
            };
            filterScroll.SetBinding(VisualElement.IsVisibleProperty, new Binding("AppSettings.AlertsFilterPanelOpen", BindingMode.TwoWay));

            FilterLayout = new Grid
            {
                Padding = new Thickness(5),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            FilterLayout.SetBinding(VisualElement.IsVisibleProperty, "AppSettings.AlertsFilterPanelOpen");
            FilterLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            FilterLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            for (int row = 0; row < 8; row++)
            {
                FilterLayout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }

            // Route codes
            FilterLayout.Children.Add(CreateGroupLabel("Route", 0));
            RouteImageTamper = new Image();
            FilterLayout.Children.Add(CreateGroupHeader("Select Routes for filter ", "RouteTamperExpandCommand", RouteImageTamper, 0));
            SelectAllCheckBoxRoute = new GalrivanCheckBox();
            CodesRoute = new CheckboxListView();
            FilterLayout.Children.Add(CreateCodesPanel(1, "RouteTamperPanelOpen", SelectAllCheckBoxRoute, "RouteSelectAllChecked",
                RouteSelectCheckbox_PropertyChanged, CodesRoute, "RouteAlertsList", new DataTemplate(LoadCodeTemplate)));

            // Validation codes
            FilterLayout.Children.Add(CreateGroupLabel("Validation", 2));
            ArrowImageValidation = new Image();
            FilterLayout.Children.Add(CreateGroupHeader("Select Validation for filter ", "ValidationExpandCommand", ArrowImageValidation, 2));
            SelectAllCheckBoxValidation = new GalrivanCheckBox();
            CodesValidation = new CheckboxListView();
            FilterLayout.Children.Add(CreateCodesPanel(3, "ValidationPanelOpen", SelectAllCheckBoxValidation, "ValidationSelectAllChecked",
                ValidationSelectCheckbox_PropertyChanged, CodesValidation, "ValidationList", new DataTemplate(LoadCodeTemplate)));

            // Tamper codes
            FilterLayout.Children.Add(CreateGroupLabel("Tampers", 4));
            ArrowImageTamper = new Image();
            FilterLayout.Children.Add(CreateGroupHeader("Select Tampers for filter ", "TamperExpandCommand", ArrowImageTamper, 4));
            SelectAllCheckBoxTamper = new GalrivanCheckBox();
            CodesTamper = new CheckboxListView();
            FilterLayout.Children.Add(CreateCodesPanel(5, "TamperPanelOpen", SelectAllCheckBoxTamper, "TamperSelectAllChecked",
                TamperSelectCheckbox_PropertyChanged, CodesTamper, "TamperList", new DataTemplate(LoadCodeTemplate)));

            // Relation
            var relationLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                Text = "Relation",
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(relationLabel, 6);
            Grid.SetColumn(relationLabel, 0);
            FilterLayout.Children.Add(relationLabel);

            var relationPicker = new EnumBindablePicker<AlertsRelationship>
            {
                Title = "",
                AutomationId = "FilterByPickList"
            };
            Grid.SetRow(relationPicker, 6);
            Grid.SetColumn(relationPicker, 1);
            relationPicker.SetBinding(EnumBindablePicker<AlertsRelationship>.SelectedItemProperty, new Binding("AlertsRelationship", BindingMode.TwoWay));
            FilterLayout.Children.Add(relationPicker);

            // Category
            var categoryLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                Text = "Category",
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(categoryLabel, 7);
            Grid.SetColumn(categoryLabel, 0);
            FilterLayout.Children.Add(categoryLabel);

            var categoryPicker = new EnumBindablePicker<MeterCategoryFilter>
            {
                Title = "",
                AutomationId = "FilterByPickList"
            };
            Grid.SetRow(categoryPicker, 7);
            Grid.SetColumn(categoryPicker, 1);
            categoryPicker.SetBinding(EnumBindablePicker<MeterCategoryFilter>.SelectedItemProperty, new Binding("AlertsMeterCategoryFilter", BindingMode.TwoWay));
            FilterLayout.Children.Add(categoryPicker);

            filterScroll.Content = FilterLayout;
            rootLayout.Children.Add(filterScroll);

            // Filter buttons
            var filterButtons = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            Grid.SetColumnSpan(filterButtons, 2);
            filterButtons.SetBinding(VisualElement.IsVisibleProperty, new Binding("AppSettings.AlertsFilterPanelOpen", BindingMode.TwoWay));
            filterButtons.Children.Add(CreateButton("Clear", "ClearFilterCommand"));
            filterButtons.Children.Add(CreateButton("Apply", "ApplyFilterCommand"));
            rootLayout.Children.Add(filterButtons);

            var loadingLabel = new Label
            {
                AutomationId = "LoadingFilterSearchLabel",
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            loadingLabel.SetBinding(VisualElement.IsVisibleProperty, "IsLoading");
            loadingLabel.SetBinding(Label.TextProperty, "NoAlertsText");
            rootLayout.Children.Add(loadingLabel);

            // Search section header
            var searchHeader = new StackLayout
            {
                HeightRequest = 35,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            searchHeader.SetDynamicResource(VisualElement.StyleProperty, "Section");
            searchHeader.GestureRecognizers.Add(CreateTap("AlertsSearchExpandCommand"));

            var searchTitle = new Label
            {
                AutomationId = "FilterSectionLabel",
                HorizontalOptions = LayoutOptions.Start,
                Text = "Search"
            };
            searchTitle.SetDynamicResource(VisualElement.StyleProperty, "SectionTitle");
            searchTitle.SetBinding(VisualElement.IsVisibleProperty, "SearchPanelOpen");
            searchHeader.Children.Add(searchTitle);

            SearchCriteria = new SearchBar { HorizontalOptions = LayoutOptions.FillAndExpand };
            SearchCriteria.SetBinding(SearchBar.TextProperty, new Binding("SearchByFieldValue", BindingMode.TwoWay));
            SearchCriteria.TextChanged += Search_TextChanged;
            SearchCriteria.SetBinding(VisualElement.IsVisibleProperty, new Binding("SearchPanelOpen", converter: GetConverter("NegativeBooleanConverter")));
            searchHeader.Children.Add(SearchCriteria);

            SearchExpandImage = new Image { HorizontalOptions = LayoutOptions.EndAndExpand };
            SearchExpandImage.SetBinding(Image.SourceProperty, "ToggleArrow");
            SearchExpandImage.GestureRecognizers.Add(CreateTap("AlertsSearchExpandCommand"));
            searchHeader.Children.Add(SearchExpandImage);
            rootLayout.Children.Add(searchHeader);

            // Search panel
            SearchLayout = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(5)
            };
            SearchLayout.SetBinding(VisualElement.IsVisibleProperty, "SearchPanelOpen");
            SearchLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            SearchLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            for (int row = 0; row < 4; row++)
            {
                SearchLayout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }

            var fieldLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                Text = "Field",
                FontAttributes = FontAttributes.Bold
            };
            Grid.SetRow(fieldLabel, 1);
            Grid.SetColumn(fieldLabel, 0);
            SearchLayout.Children.Add(fieldLabel);

            var searchFieldPicker = new EnumBindablePicker<AlertsSearchFields>
            {
                AutomationId = "SearchByPickList",
                Title = ""
            };
            Grid.SetRow(searchFieldPicker, 1);
            Grid.SetColumn(searchFieldPicker, 1);
            searchFieldPicker.SetBinding(EnumBindablePicker<AlertsSearchFields>.SelectedItemProperty, new Binding("SearchByField", BindingMode.TwoWay));
            SearchLayout.Children.Add(searchFieldPicker);

            var containsLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                Text = "contains",
                FontAttributes = FontAttributes.Italic
            };
            Grid.SetRow(containsLabel, 2);
            Grid.SetColumn(containsLabel, 0);
            SearchLayout.Children.Add(containsLabel);

            searchBar = new Entry { Placeholder = "Enter Search Text" };
            Grid.SetRow(searchBar, 2);
            Grid.SetColumn(searchBar, 1);
            searchBar.SetBinding(Entry.TextProperty, new Binding("SearchByFieldValue", BindingMode.TwoWay));
            SearchLayout.Children.Add(searchBar);
            rootLayout.Children.Add(SearchLayout);

            // Search buttons
            var searchButtons = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            searchButtons.SetBinding(VisualElement.IsVisibleProperty, "SearchPanelOpen");
            Grid.SetColumnSpan(searchButtons, 2);
            searchButtons.Children.Add(CreateButton("Clear", "ClearSearchCommand"));
            searchButtons.Children.Add(CreateButton("Apply", "ApplySearchCommand"));
            rootLayout.Children.Add(searchButtons);

            var noResultsLabel = new Label
            {
                AutomationId = "NoSearchResultsLabel",
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            noResultsLabel.SetBinding(Label.TextProperty, "NoSearchResultsText");
            noResultsLabel.SetBinding(VisualElement.IsVisibleProperty, "DisplaySearchFailedMessage");
            rootLayout.Children.Add(noResultsLabel);

            var loadingIndicator = new ActivityIndicator
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            loadingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsLoading");
            loadingIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsLoading");
            rootLayout.Children.Add(loadingIndicator);

            // Alerts list
            AlertsList = new CollectionView
            {
                SelectionMode = SelectionMode.Single,
                VerticalOptions = LayoutOptions.FillAndExpand,
                ItemSizingStrategy = ItemSizingStrategy.MeasureFirstItem,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalScrollBarVisibility = new OnPlatform<ScrollBarVisibility>
                {
                    Android = ScrollBarVisibility.Always,
                    iOS = ScrollBarVisibility.Default,
                    WinPhone = ScrollBarVisibility.Default
                },
                ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical) { Span = 1 },
                ItemTemplate = new DataTemplate(new AlertsHeaderTemplate { root = this }.LoadDataTemplate)
            };
            AlertsList.SetBinding(ItemsView.ItemsSourceProperty, "MetersToDisplay.MainMeterList");
            AlertsList.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLoading", converter: GetConverter("NegativeBooleanConverter")));
            AlertsList.SelectionChanged += OnItemSelected;
            rootLayout.Children.Add(AlertsList);

            Content = rootLayout;
        }

        private static IValueConverter GetConverter(string key)
        {
            // Converters are looked up once, while the page is built, so each key must already be
            // in the application resources. A missing key or a value that is not an
            // IValueConverter fails at construction.
            return (IValueConverter)Application.Current.Resources[key];
        }

        /// <summary>
        /// A row of the route, validation and tamper lists: a check box with the item's
        /// description.
        /// </summary>
        private static object LoadCodeTemplate()
        {
            // Every row carries the same AutomationId, so UI tests cannot tell rows apart by this
            // id.
            var checkBox = new GalrivanCheckBox
            {
                AutomationId = "MarketTypeFilterCheckbox",
                DarkModeTextColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsBold = false,
                TextColor = Color.Black,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            checkBox.SetBinding(GalrivanCheckBox.CheckedProperty, new Binding("Checked"));
            // Checked, unchecked and default text are all bound to Description, so the label reads
            // the same in every check state.
            checkBox.SetBinding(GalrivanCheckBox.CheckedTextProperty, new Binding("Description"));
            checkBox.SetBinding(GalrivanCheckBox.DefaultTextProperty, new Binding("Description"));
            checkBox.SetBinding(GalrivanCheckBox.UncheckedTextProperty, new Binding("Description"));
            // The result is wrapped in a ViewCell because CheckboxListView is fed through
            // ListView.ItemsSourceProperty, and ListView templates produce cells.
            return new ViewCell { View = checkBox };
        }

        private static TapGestureRecognizer CreateTap(string commandPath)
        {
            var tap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            // The command is given as a path, so it resolves against whatever binding context the
            // tapped element inherits.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
            return tap;
        }

        private static GalrivanButton CreateButton(string text, string commandPath)
        {
            var button = new GalrivanButton { Text = text };
            button.SetBinding(Button.CommandProperty, commandPath);
            return button;
        }

        private static Label CreateGroupLabel(string text, int row)
        {
            var label = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                FontAttributes = FontAttributes.Bold,
                Text = text,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(label, row);
            Grid.SetColumn(label, 0);
            Grid.SetColumnSpan(label, 1);
            return label;
        }

        /// <summary>
        /// Both the header strip and its arrow image get their own tap bound to the same expand
        /// command.
        /// </summary>
        private static StackLayout CreateGroupHeader(string text, string expandCommandPath, Image arrowImage, int row)
        {
            var header = new StackLayout
            {
                BackgroundColor = Color.WhiteSmoke,
                HeightRequest = 35,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            Grid.SetRow(header, row);
            Grid.SetColumn(header, 1);
            header.SetDynamicResource(VisualElement.StyleProperty, "Section");
            header.GestureRecognizers.Add(CreateTap(expandCommandPath));

            var label = new Label
            {
                AutomationId = "FilterSectionLabel",
                FontAttributes = FontAttributes.None,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Text = text
            };
            label.SetDynamicResource(VisualElement.StyleProperty, "HeadingLight");
            header.Children.Add(label);

            // The arrow image is created by the caller and stored in a field, then styled and
            // wired here before it is added to the header.
            arrowImage.HorizontalOptions = LayoutOptions.End;
            arrowImage.SetBinding(Image.SourceProperty, "ToggleArrow");
            arrowImage.GestureRecognizers.Add(CreateTap(expandCommandPath));
            header.Children.Add(arrowImage);
            return header;
        }

        /// <summary>
        /// Returns a grid for column 1 of the given filter row, with two auto rows and three auto
        /// columns. The select-all box sits at row 0, column 1, and the code list at row 1, column
        /// 1, so columns 0 and 2 stay empty.
        /// </summary>
        private static Grid CreateCodesPanel(int row, string panelOpenPath, GalrivanCheckBox selectAllCheckBox, string selectAllPath,
            EventHandler checkChanged, CheckboxListView codesList, string codesPath, DataTemplate codeTemplate)
        {
            var panel = new Grid
            {
                Padding = new Thickness(5),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(panel, row);
            Grid.SetColumn(panel, 1);
            // The panel shows or hides with its own view-model flag (for example
            // RouteTamperPanelOpen), independent of the group header.
            panel.SetBinding(VisualElement.IsVisibleProperty, new Binding(panelOpenPath, BindingMode.TwoWay));
            panel.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            panel.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            panel.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            panel.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            panel.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var selectAllLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetRow(selectAllLayout, 0);
            Grid.SetColumn(selectAllLayout, 1);
            selectAllLayout.SetDynamicResource(VisualElement.StyleProperty, "PaddedContent");

            // The select-all box's Checked is bound to the view model, and OnCheckChanged also
            // calls the toggle handler, so both paths run when the box changes.
            selectAllCheckBox.SetBinding(GalrivanCheckBox.CheckedProperty, selectAllPath);
            selectAllCheckBox.SetValue(GalrivanCheckBox.CheckedTextProperty, "Unselect All");
            selectAllCheckBox.HorizontalOptions = LayoutOptions.FillAndExpand;
            selectAllCheckBox.SetValue(GalrivanCheckBox.IsBoldProperty, true);
            selectAllCheckBox.OnCheckChanged += checkChanged;
            selectAllCheckBox.SetValue(GalrivanCheckBox.UncheckedTextProperty, "Select All");
            selectAllCheckBox.VerticalOptions = LayoutOptions.CenterAndExpand;
            selectAllLayout.Children.Add(selectAllCheckBox);
            panel.Children.Add(selectAllLayout);

            Grid.SetRow(codesList, 1);
            Grid.SetColumn(codesList, 1);
            codesList.AutomationId = "MarketTypeFilterCheckboxListView";
            codesList.HorizontalOptions = LayoutOptions.FillAndExpand;
            codesList.SetBinding(ListView.ItemsSourceProperty, codesPath);
            codesList.VerticalOptions = LayoutOptions.Start;
            // Android and iOS rows are 40 high and WinPhone rows 35.
            codesList.RowHeight = new OnPlatform<int> { Android = 40, WinPhone = 35, iOS = 40 };
            codesList.ItemTemplate = codeTemplate;
            panel.Children.Add(codesList);
            return panel;
        }

        #endregion
    }
}
