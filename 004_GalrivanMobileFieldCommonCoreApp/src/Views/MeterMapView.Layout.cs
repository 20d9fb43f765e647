/*
 * Builds the meter map page in code. The toolbar toggles orientation, GPS following, map type,
 * drive-by and the alert list. A root grid with columns at 3:1 holds the map section and the
 * alerting-meters list. The map section stacks the filter header and panel, the map, and a popup
 * of selected meters. Every element binds by path string to the MapViewModel. While the page is
 * shown, it watches the view model's PropertyChanged to rewrite the toolbar labels and icons, and
 * it sends map-change and disappearance messages through MessagingCenter.
 */
using System;
using System.ComponentModel;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.Resx;
using Galrivan.Mobile.Field.Common.CoreApplication.Utilities;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;
using Point = Xamarin.Forms.Maps.Position;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Views
{
    public partial class MeterMapView : GalrivanContentPage<MapViewModel>
    {
        /// <summary>
        /// These fields hold the elements that the handlers below read later, such as the
        /// select-all box, along with other named parts of the layout.
        /// </summary>
        private Grid MapSection;
        private Image FilterExpandImage;
        private Grid FilterLayout;
        private Image ArrowImage;
        private GalrivanCheckBox SelectAllCheckBox;
        private CheckboxListView Codes;
        private Entry filterBar;
        private MeterMap MeterMap;
        private StackLayout MeterListSection;
        private GalrivanListView AlertingMetersList;

        #region Constructor

        public MeterMapView()
        {
            // The layout must be built here, because no XAML produces it.
            InitializeComponent();
        }

        #endregion //Constructor

        #region Layout

        /// <summary>
        /// Binding paths are plain strings resolved against the view model at runtime, so renaming
        /// a view model property requires changing the matching string here. The map section's
        /// column span is bound, so hiding the alert list can let the map take both columns.
        /// </summary>
        private void InitializeComponent()
        {
            this.SetBinding(TitleProperty, "Title");

            var mapOrientationItem = new ToolbarItem
            {
                AutomationId = "MapOrientationToolbarItem",
                Order = ToolbarItemOrder.Primary,
                Priority = 0
            };
            mapOrientationItem.SetBinding(MenuItem.TextProperty, "MapOrientationLabel");
            mapOrientationItem.SetBinding(MenuItem.CommandProperty, "MapOrientationCommand");
            mapOrientationItem.SetBinding(MenuItem.IconProperty, "MapOrientation",
                converter: FindConverter("MapOrientationToImageConverter"));
            ToolbarItems.Add(mapOrientationItem);

            var followGpsItem = new ToolbarItem
            {
                AutomationId = "MapFollowGpsToolbarItem",
                Order = ToolbarItemOrder.Primary,
                Priority = 0
            };
            followGpsItem.SetBinding(MenuItem.TextProperty, "FollowGPSLabel");
            followGpsItem.SetBinding(MenuItem.CommandProperty, "FollowGPSCommand");
            followGpsItem.SetBinding(MenuItem.IconProperty, "FollowGPS",
                converter: FindConverter("CurrentFollowGpsToImageConverter"));
            ToolbarItems.Add(followGpsItem);

            var mapModeItem = new ToolbarItem
            {
                AutomationId = "MapModeToolbarItem",
                Order = ToolbarItemOrder.Primary,
                Priority = 0
            };
            mapModeItem.SetBinding(MenuItem.TextProperty, "MapModeLabel");
            mapModeItem.SetBinding(MenuItem.CommandProperty, "MapModeCommand");
            mapModeItem.SetBinding(MenuItem.IconProperty, "MapMode",
                converter: FindConverter("CurrentMapModeToImageConverter"));
            ToolbarItems.Add(mapModeItem);

            var driveByItem = new HideableToolbarItem
            {
                AutomationId = "DriveByToolBarItem",
                Name = "DriveBy",
                Order = ToolbarItemOrder.Primary,
                Priority = 0
            };
            driveByItem.SetBinding(HideableToolbarItem.IsVisibleProperty, "DrivebyState.IsDriveByModeAvailable");
            driveByItem.SetBinding(MenuItem.TextProperty, "DrivebyState.CurrentDrivebyState",
                converter: FindConverter("ReadContinuousStateToTextConverter"));
            driveByItem.SetBinding(MenuItem.IconProperty, "DrivebyState.CurrentDrivebyState",
                converter: FindConverter("ReadContinuousStateToImageConverter"));
            driveByItem.SetBinding(MenuItem.CommandProperty, "ReadContinuousCommand");
            ToolbarItems.Add(driveByItem);

            var missedAlertListItem = new HideableToolbarItem
            {
                AutomationId = "MissedAlertListToolbarItem",
                Name = "MissedAlertList",
                Order = ToolbarItemOrder.Primary,
                Priority = 0
            };
            missedAlertListItem.SetBinding(HideableToolbarItem.IsVisibleProperty, "MissedAlertService.IsDriveByMissedAlertActive");
            missedAlertListItem.SetBinding(MenuItem.TextProperty, "MeterListButtonLabel");
            missedAlertListItem.SetBinding(MenuItem.IconProperty, "MissedAlertListIcon");
            missedAlertListItem.SetBinding(MenuItem.CommandProperty, "ToggleAlertingMetersListCommand");
            ToolbarItems.Add(missedAlertListItem);

            var rootGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ColumnSpacing = 0
            };
            rootGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });
            rootGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            // Map section
            MapSection = new Grid
            {
                StyleId = "MapSection",
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetColumn(MapSection, 0);
            MapSection.SetBinding(Grid.ColumnSpanProperty, "MapSectionColumnSpan");

            var mapContent = new StackLayout
            {
                HeightRequest = 35,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            mapContent.SetBinding(VisualElement.IsEnabledProperty, "IsPopupVisible",
                converter: FindConverter("NegativeBooleanConverter"));

            var filterHeader = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            filterHeader.SetDynamicResource(VisualElement.StyleProperty, "Section");
            filterHeader.GestureRecognizers.Add(CreateTapGesture("FilterExpandCommand"));

            var filterLabel = new Label
            {
                AutomationId = "FilterSectionLabel",
                HorizontalOptions = LayoutOptions.Start
            };
            filterLabel.SetBinding(Label.TextProperty, "FilterText");
            filterLabel.SetDynamicResource(VisualElement.StyleProperty, "SectionTitle");
            filterHeader.Children.Add(filterLabel);

            FilterExpandImage = new Image
            {
                StyleId = "FilterExpandImage",
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            FilterExpandImage.SetBinding(Image.SourceProperty, "ToggleArrow");
            FilterExpandImage.GestureRecognizers.Add(CreateTapGesture("FilterExpandCommand"));
            filterHeader.Children.Add(FilterExpandImage);

            mapContent.Children.Add(filterHeader);

            // Filter panel
            var filterScroll = new ScrollView { MinimumHeightRequest = 200 };
            filterScroll.SetBinding(VisualElement.IsVisibleProperty, "AppSettings.FilterPanelOpen");

            FilterLayout = new Grid
            {
                StyleId = "FilterLayout",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(5)
            };
            FilterLayout.SetBinding(VisualElement.IsVisibleProperty, "AppSettings.FilterPanelOpen");
            FilterLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            FilterLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            for (int row = 0; row < 8; row++)
            {
                FilterLayout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }

            var filterRouteLabel = new Label { HorizontalTextAlignment = TextAlignment.Center };
            filterRouteLabel.SetBinding(Label.TextProperty, "FilterRouteText");
            FilterLayout.Children.Add(filterRouteLabel, 0, 2, 0, 1);

            var routeTitleLabel = new Label
            {
                Text = "Route",
                VerticalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.Bold
            };
            FilterLayout.Children.Add(routeTitleLabel, 0, 2, 1, 2);

            var routeHeader = new StackLayout
            {
                BackgroundColor = Color.WhiteSmoke,
                HeightRequest = 35,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            routeHeader.SetDynamicResource(VisualElement.StyleProperty, "Section");
            routeHeader.GestureRecognizers.Add(CreateTapGesture("RouteExpandCommand"));

            var routeLabel = new Label
            {
                AutomationId = "FilterSectionLabel",
                Text = "Select Routes for filter ",
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            routeLabel.SetDynamicResource(VisualElement.StyleProperty, "HeadingLight");
            routeHeader.Children.Add(routeLabel);

            ArrowImage = new Image
            {
                StyleId = "ArrowImage",
                HorizontalOptions = LayoutOptions.End
            };
            ArrowImage.SetBinding(Image.SourceProperty, "ToggleArrow");
            ArrowImage.GestureRecognizers.Add(CreateTapGesture("RouteExpandCommand"));
            routeHeader.Children.Add(ArrowImage);

            FilterLayout.Children.Add(routeHeader, 1, 1);

            var routeGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(5)
            };
            routeGrid.SetBinding(VisualElement.IsVisibleProperty, "RoutePanelOpen");
            routeGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            routeGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            routeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            routeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            routeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var selectAllLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Fill
            };
            selectAllLayout.SetDynamicResource(VisualElement.StyleProperty, "PaddedContent");

            SelectAllCheckBox = new GalrivanCheckBox
            {
                StyleId = "SelectAllCheckBox",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            SelectAllCheckBox.SetValue(GalrivanCheckBox.CheckedTextProperty, "Unselect All");
            SelectAllCheckBox.SetValue(GalrivanCheckBox.UncheckedTextProperty, "Select All");
            SelectAllCheckBox.SetBinding(GalrivanCheckBox.CheckedProperty, "SelectAllChecked");
            SelectAllCheckBox.OnCheckChanged += SelectCheckbox_PropertyChanged;
            SelectAllCheckBox.SetValue(GalrivanCheckBox.IsBoldProperty, true);
            selectAllLayout.Children.Add(SelectAllCheckBox);
            routeGrid.Children.Add(selectAllLayout, 1, 0);

            var routeRowHeight = new OnPlatform<int> { iOS = 40, Android = 40, WinPhone = 35 };
            Codes = new CheckboxListView
            {
                StyleId = "Codes",
                AutomationId = "MarketTypeFilterCheckboxListView",
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowHeight = routeRowHeight
            };
            Codes.SetBinding(ListView.ItemsSourceProperty, "ActiveRouteList");
            Codes.ItemTemplate = CreateCodeItemTemplate();
            routeGrid.Children.Add(Codes, 1, 1);

            FilterLayout.Children.Add(routeGrid, 1, 2);

            FilterLayout.Children.Add(CreateFilterLabel("Status", FontAttributes.Bold), 0, 3);
            var statusPicker = new EnumBindablePicker<StatusType>
            {
                AutomationId = "FilterByPickList",
                Title = ""
            };
            statusPicker.SetBinding(EnumBindablePicker<StatusType>.SelectedItemProperty,
                "CurrentMeterSessionFilter", BindingMode.TwoWay);
            FilterLayout.Children.Add(statusPicker, 1, 3);

            FilterLayout.Children.Add(CreateFilterLabel("Category", FontAttributes.Bold), 0, 4);
            var categoryPicker = new EnumBindablePicker<MeterCategoryFilter>
            {
                AutomationId = "FilterByPickList",
                Title = ""
            };
            categoryPicker.SetBinding(EnumBindablePicker<MeterCategoryFilter>.SelectedItemProperty,
                "CurrentMeterCategoryFilter", BindingMode.TwoWay);
            FilterLayout.Children.Add(categoryPicker, 1, 4);

            FilterLayout.Children.Add(CreateFilterLabel("Read Method", FontAttributes.Bold), 0, 5);
            var readMethodPicker = new EnumBindablePicker<ReadMethodFilter>
            {
                AutomationId = "FilterByPickList",
                Title = ""
            };
            readMethodPicker.SetBinding(EnumBindablePicker<ReadMethodFilter>.SelectedItemProperty,
                "CurrentReadMethodFilter", BindingMode.TwoWay);
            FilterLayout.Children.Add(readMethodPicker, 1, 5);

            FilterLayout.Children.Add(CreateFilterLabel("Field", FontAttributes.Bold), 0, 6);
            var searchFieldPicker = new EnumBindablePicker<MeterSessionSearchFields>
            {
                AutomationId = "SearchByPickList",
                Title = ""
            };
            searchFieldPicker.SetBinding(EnumBindablePicker<MeterSessionSearchFields>.SelectedItemProperty,
                "MeterSessionSearchField", BindingMode.TwoWay);
            FilterLayout.Children.Add(searchFieldPicker, 1, 6);

            FilterLayout.Children.Add(CreateFilterLabel("contains", FontAttributes.Italic), 0, 7);
            filterBar = new Entry
            {
                StyleId = "filterBar",
                Placeholder = "Enter Search Text"
            };
            filterBar.SetBinding(Entry.TextProperty, "MeterSessionSearchValue", BindingMode.TwoWay);
            FilterLayout.Children.Add(filterBar, 1, 7);

            filterScroll.Content = FilterLayout;
            mapContent.Children.Add(filterScroll);

            var filterButtons = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            filterButtons.SetBinding(VisualElement.IsVisibleProperty, "AppSettings.FilterPanelOpen");
            Grid.SetColumnSpan(filterButtons, 2);

            var clearButton = new GalrivanButton { Text = "Clear" };
            clearButton.SetBinding(Button.CommandProperty, "ClearFilterCommand");
            filterButtons.Children.Add(clearButton);

            var applyButton = new GalrivanButton { Text = "Apply" };
            applyButton.SetBinding(Button.CommandProperty, "ApplyFilterCommand");
            filterButtons.Children.Add(applyButton);

            mapContent.Children.Add(filterButtons);

            // Map
            var mapGrid = new Grid { VerticalOptions = LayoutOptions.FillAndExpand };
            mapGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mapGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var noResultsLabel = new Label
            {
                AutomationId = "NoResultsLabel",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            noResultsLabel.SetBinding(Label.TextProperty, "NoFilterResultsText");
            noResultsLabel.SetBinding(VisualElement.IsVisibleProperty, "HasItems",
                converter: FindConverter("NegativeBooleanConverter"));
            mapGrid.Children.Add(noResultsLabel, 0, 0);

            var mapLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            MeterMap = new MeterMap
            {
                StyleId = "MeterMap",
                IsShowingUser = false,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            MeterMap.SetBinding(MeterMap.MetersProperty, "Meters");
            MeterMap.SetBinding(MeterMap.MeterClickCommandProperty, "ShowDetailCommand");
            MeterMap.SetBinding(Map.MapTypeProperty, "MapMode", BindingMode.TwoWay);
            MeterMap.SetBinding(VisualElement.IsVisibleProperty, "IsGeoLocationEnabled");
            mapLayout.Children.Add(MeterMap);

            mapGrid.Children.Add(mapLayout, 0, 1);
            mapContent.Children.Add(mapGrid);

            MapSection.Children.Add(mapContent);

            // Selected meters popup
            var popupGrid = new Grid
            {
                RowSpacing = 1,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            popupGrid.SetBinding(VisualElement.IsVisibleProperty, "IsPopupVisible");
            popupGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            popupGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(8, GridUnitType.Star) });
            popupGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            popupGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            popupGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(8, GridUnitType.Star) });
            popupGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });

            var popupLayout = new StackLayout
            {
                BackgroundColor = new Color(0.8, 0.8, 0.8),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };

            var popupHeader = new StackLayout { Orientation = StackOrientation.Horizontal };
            popupHeader.GestureRecognizers.Add(CreateTapGesture("ClosePopupCommand"));

            var popupLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Black,
                LineBreakMode = LineBreakMode.WordWrap,
                FontSize = 14
            };
            popupLabel.SetBinding(Label.TextProperty, "MeterPopupText");
            popupHeader.Children.Add(popupLabel);

            var popupCloseImage = new Image { HorizontalOptions = LayoutOptions.EndAndExpand };
            popupCloseImage.SetBinding(Image.SourceProperty, "CloseIcon");
            popupHeader.Children.Add(popupCloseImage);

            popupLayout.Children.Add(popupHeader);

            var hasUnevenRows = new OnPlatform<bool> { iOS = true, Android = true, WinPhone = false };
            var separatorColor = new OnPlatform<Color> { Android = Color.Black };
            var selectedItemsList = new GalrivanListView
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HasUnevenRows = hasUnevenRows,
                SeparatorColor = separatorColor
            };
            selectedItemsList.SetBinding(ListView.ItemsSourceProperty, "CurrentSelectedItems");
            selectedItemsList.SetBinding(GalrivanListView.ItemClickCommandProperty, "ItemClickedCommand");
            selectedItemsList.ItemTemplate = new DataTemplate(new SelectedItemTemplateLoader { root = this }.LoadDataTemplate);
            popupLayout.Children.Add(selectedItemsList);

            popupGrid.Children.Add(popupLayout, 1, 1);
            MapSection.Children.Add(popupGrid);

            rootGrid.Children.Add(MapSection);

            // Alerting meters list
            MeterListSection = new StackLayout
            {
                StyleId = "MeterListSection",
                Spacing = 0,
                Orientation = StackOrientation.Horizontal
            };
            Grid.SetColumn(MeterListSection, 1);
            MeterListSection.SetBinding(VisualElement.IsVisibleProperty, "AlertingMetersListVisible");

            MeterListSection.Children.Add(new BoxView
            {
                Color = Color.SteelBlue,
                WidthRequest = 2,
                Opacity = 0.7
            });

            var meterListLayout = new StackLayout { Spacing = 0 };

            var meterListHeader = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = Color.Gray,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var meterListTitleGrid = new Grid { HorizontalOptions = LayoutOptions.FillAndExpand };
            meterListTitleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            meterListTitleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            meterListTitleGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            meterListTitleGrid.GestureRecognizers.Add(CreateTapGesture("CloseMeterListCommand"));

            var meterListTitle = new Label
            {
                Text = "Meters in Alert State",
                HorizontalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Black,
                LineBreakMode = LineBreakMode.WordWrap,
                FontSize = 18,
                Margin = new Thickness(5)
            };
            meterListTitleGrid.Children.Add(meterListTitle, 0, 0);

            var meterListCloseImage = new Image
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(5)
            };
            meterListCloseImage.SetBinding(Image.SourceProperty, "CloseIcon");
            meterListTitleGrid.Children.Add(meterListCloseImage, 1, 0);

            meterListHeader.Children.Add(meterListTitleGrid);
            meterListLayout.Children.Add(meterListHeader);

            var emptyListLayout = new StackLayout();
            var emptyListLabel = new Label
            {
                Text = "No meters matching alert criteria!",
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.WordWrap
            };
            emptyListLabel.SetBinding(VisualElement.IsVisibleProperty, "AlertingMeterListEmpty");
            emptyListLayout.Children.Add(emptyListLabel);
            meterListLayout.Children.Add(emptyListLayout);

            AlertingMetersList = new GalrivanListView { StyleId = "AlertingMetersList" };
            AlertingMetersList.SetBinding(ListView.ItemsSourceProperty, "AlertingMetersList");
            AlertingMetersList.SetBinding(GalrivanListView.ItemClickCommandProperty, "ItemClickedCommand");
            AlertingMetersList.ItemTemplate = new DataTemplate(new AlertingMeterItemTemplate().LoadDataTemplate);
            meterListLayout.Children.Add(AlertingMetersList);

            MeterListSection.Children.Add(meterListLayout);
            rootGrid.Children.Add(MeterListSection);

            Content = rootGrid;
        }

        private static IValueConverter FindConverter(string key)
        {
            // Throws if the key is not in the application resources; a missing key yields null,
            // and the cast then returns null.
            return (IValueConverter)Application.Current.Resources[key];
        }

        private static TapGestureRecognizer CreateTapGesture(string commandPath)
        {
            // A single tap fires the command. The filter header and its arrow both get a
            // recognizer bound to FilterExpandCommand, so either one toggles the panel.
            var tapGesture = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
            return tapGesture;
        }

        /// <summary>
        /// Used for the left-hand labels in filter rows 3 to 7, all vertically centred.
        /// </summary>
        private static Label CreateFilterLabel(string text, FontAttributes fontAttributes)
        {
            return new Label
            {
                VerticalOptions = LayoutOptions.Center,
                Text = text,
                FontAttributes = fontAttributes
            };
        }

        #endregion //Layout

        #region Event Handlers

        void SelectCheckbox_PropertyChanged(object sender, EventArgs e)
        {
           // The view model is told the opposite of the box state: checking the box with the
           // session unselected runs SelectAllRouteCommand with false, unchecking with it selected
           // runs it with true. Each branch fires only when box and session disagree, so a change
           // that came from the binding itself triggers no command.
           if (SelectAllCheckBox.Checked && !ViewModel.ChildMeterSession.Selected) 
                ViewModel.SelectAllRouteCommand.Execute(false);
            else if (!SelectAllCheckBox.Checked && ViewModel.ChildMeterSession.Selected)
                ViewModel.SelectAllRouteCommand.Execute(true);
        }

        #endregion Event Hanlders
        
        #region Overrides
        
        protected override void OnAppearing()
        {
            // Announces the map change before subscribing and before base.OnAppearing, passing the
            // view model as payload.
            MessagingCenter.Send(MessagingKeys.MapChangeMessageKey, CustomViewMessages.MapChange, ViewModel);

            // It is attached here and detached in OnDisappearing, so the label updates run only
            // while the page is shown.
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;

            base.OnAppearing();
        }

        /// <summary>
        /// async void so exceptions cannot escape to the caller; a failure while detaching or in
        /// base.OnDisappearing is shown as an alert instead.
        /// </summary>
        protected override async void OnDisappearing()
        {
            try
            {
                // The handler is detached before base.OnDisappearing runs, so later view model
                // changes no longer rewrite the toolbar.
                ViewModel.PropertyChanged -= ViewModel_PropertyChanged;

                base.OnDisappearing();
            }
            catch (Exception ex)
            {
                // The alert shows the route-generation text followed by the exception's message.
                DisplayExceptionAlert(MeterMapR.UnableToGenerateRoute + ex.Message);
            }

            // Sent outside the try, so listeners learn of the disappearance even when the cleanup
            // above threw.
            MessagingCenter.Send(MessagingKeys.PageDataMessageKey,
                    CustomViewMessages.MapViewModelOnDisappearing,
                    new PageChangedEventArgs<MapViewModel>(ViewModel));
        }

        #endregion //Overrides

        #region Methods

        /// <summary>
        /// Updates the map toolbar labels and icons when the view model's properties change
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "MapOrientation")
            {
                // Labels name the action a tap would take: in north-up the button offers
                // heading-up, otherwise north-up.
                ViewModel.MapOrientationLabel = ViewModel.MapOrientation == MapOrientation.NorthUp ?
                    MapViewModelR.HeadingUp : MapViewModelR.HeadingNorth;
            }
            else if (e.PropertyName == "FollowGPS")
            {
                // While following, the label offers to stop following; otherwise it offers to
                // follow.
                ViewModel.FollowGPSLabel = (ViewModel.FollowGPS) ?
                    MapViewModelR.StopFollowingGPS : MapViewModelR.FollowGPS;
            }
            else if (e.PropertyName == "IsGeoLocationEnabled")
            {
                // The icon path is prefixed with the platform name, e.g. "Android" gives
                // "AndroidImages/location2.png".
                ViewModel.FollowGPSIcon = (ViewModel.IsGeoLocationEnabled) ?
                       string.Format("{0}Images/location2.png", Device.RuntimePlatform) : string.Format("{0}Images/location2_off.png", Device.RuntimePlatform);
            }
            else if (e.PropertyName == "MapMode")
            {
                // Street mode offers Satellite; any other map type offers Street.
                ViewModel.MapModeLabel = (ViewModel.MapMode == MapType.Street) ?
                    MapViewModelR.Satellite : MapViewModelR.Street;
            }
        }

        #endregion //Methods
    }
}
