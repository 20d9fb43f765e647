/*
 * Builds an endpoint tracking page in code. It has a map with toolbar buttons, a side panel with
 * filters and a list of lost meters, and a signal strength popup, all bound by property name to an
 * EndpointTrackingViewModel. The constructor builds the controls first and then hooks property
 * changes. Each "Size" change switches between a portrait layout, where the map takes the full
 * width and the popup list shows, and a landscape layout, where the side panel takes a fifth of
 * the width.
 */
#pragma warning disable RECS0001
using System;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Field.Common.CoreApplication.MarkupExtensions;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Views
{
    public partial class EndpointTrackingView : TelemetryContentPage<EndpointTrackingViewModel>
    {
        /// <summary>
        /// These hold controls created in InitializeComponent; TrackerLayout and LostMeterList must
        /// exist before any size change, since the orientation methods index the grid's first two
        /// columns and toggle the list.
        /// </summary>
        private TelemetryContentPage<EndpointTrackingViewModel> Page;
        private Grid TrackerLayout;
        private EndpointTrackingMap EndpointTrackingMap;
        private Image FilterExpandImage;
        private Grid FilterLayout;
        private Entry filterBar;
        private GalrivanCheckBox SoundsCheckBox;
        private GalrivanListView LostMeterList;

        public EndpointTrackingView()
        {
            InitializeComponent();
            BindingContextChanged += endpointTrackingView_BindingContextChanged;
            SetupBottomSheet();
        }

        protected override void OnAppearing()
        {
            // Skips the refresh while an earlier run is still executing, so coming back to the
            // page does not start overlapping refreshes.
            if (ViewModel != null && ViewModel.RefreshFilteredLostMeterListCommand.CanExecute(null)
                && !ViewModel.RefreshFilteredLostMeterListCommand.IsExecuting)
            {
                ViewModel.RefreshFilteredLostMeterListCommand.Execute(null);
            }

            base.OnAppearing();
        }

        private void endpointTrackingView_BindingContextChanged(object sender, EventArgs e)
        {
            if (BindingContext != null)
            {
                var viewModel = BindingContext as EndpointTrackingViewModel;

                PropertyChanged += EndpointTrackingView_PropertyChanged;
                // The page and the view model both feed the same handler, which only acts on the
                // "Size" property name and ignores every other change.
                viewModel.PropertyChanged += EndpointTrackingView_PropertyChanged;
            }
        }

        public void EndpointTrackingView_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("Size"))
            {
                //Having the core page manage popups can be problematic. When rotating to landscape, we dont want to re-open the popup.
                if (Height > Width && !ViewModel.IsPopupVisible)
                {
                    //this is a portrait layout
                    ChangeToPortrait();
                }
                else
                {
                    // Also reached in portrait when the popup is already open: a 400 by 800 resize
                    // with IsPopupVisible true lands here, which closes the popup and brings the
                    // side panel back.
                    ChangeToLandscape();
                }
            }
        }

        public void ChangeToPortrait()
        {
            //Modify the default layout to be portrait
            TrackerLayout.ColumnDefinitions[0].Width = new GridLength(100, GridUnitType.Star);
            // Star widths of 100:0 give the map the whole row and collapse the side panel's column
            // to nothing.
            TrackerLayout.ColumnDefinitions[1].Width = new GridLength(0, GridUnitType.Star);

            LostMeterList.IsVisible = false;

            //Show the popup list
            ViewModel.IsPopupVisible = true;
        }

        public void ChangeToLandscape()
        {
            //Modify the default layout to be landscape
            TrackerLayout.ColumnDefinitions[0].Width = new GridLength(80, GridUnitType.Star);
            // Restores the 80:20 star split that the grid is created with.
            TrackerLayout.ColumnDefinitions[1].Width = new GridLength(20, GridUnitType.Star);
            LostMeterList.IsVisible = true;

            //Hide the popup list
            ViewModel.IsPopupVisible = false;
        }

        private static string Translate(string key)
        {
            // Resolves a localization key through TranslateExtension with no service provider and
            // casts the result to string.
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        private static IValueConverter GetConverter(string key)
        {
            // Reads an app-wide resource by key; a missing key throws from the dictionary indexer,
            // and a value that is not a converter fails the cast.
            return (IValueConverter)Application.Current.Resources[key];
        }

        /// <summary>
        /// The map and the unavailable notice share cell 0,0, and their visibility comes from
        /// IsMapEnabled and its negation, so only one shows. The popup grid is added without a
        /// cell, so it also lands in 0,0 over the map. The filter grid has six auto rows; its
        /// buttons span both columns on row 5, which leaves rows 3 and 4 empty.
        /// </summary>
        private void InitializeComponent()
        {
            Page = this;
            if (StyleId == null)
            {
                StyleId = "Page";
            }

            Title = Translate("EndpointTrackingView_Title");

            //Toolbar
            var mapOrientationToolbarItem = new ToolbarItem
            {
                AutomationId = "MapOrientationToolbarItem",
                Order = ToolbarItemOrder.Primary,
                Priority = 0
            };
            mapOrientationToolbarItem.SetBinding(MenuItem.TextProperty, "MapOrientationLabel");
            mapOrientationToolbarItem.SetBinding(MenuItem.CommandProperty, "MapOrientationCommand");
            mapOrientationToolbarItem.SetBinding(MenuItem.IconProperty, new Binding("MapOrientation", converter: GetConverter("MapOrientationToImageConverter")));
            ToolbarItems.Add(mapOrientationToolbarItem);

            var mapFollowGpsToolbarItem = new ToolbarItem
            {
                AutomationId = "MapFollowGpsToolbarItem",
                Order = ToolbarItemOrder.Primary,
                Priority = 0
            };
            mapFollowGpsToolbarItem.SetBinding(MenuItem.TextProperty, "FollowGPSLabel");
            mapFollowGpsToolbarItem.SetBinding(MenuItem.CommandProperty, "FollowGPSCommand");
            mapFollowGpsToolbarItem.SetBinding(MenuItem.IconProperty, new Binding("FollowGPS", converter: GetConverter("CurrentFollowGpsToImageConverter")));
            ToolbarItems.Add(mapFollowGpsToolbarItem);

            var mapModeToolbarItem = new ToolbarItem
            {
                AutomationId = "MapModeToolbarItem",
                Order = ToolbarItemOrder.Primary,
                Priority = 0
            };
            mapModeToolbarItem.SetBinding(MenuItem.TextProperty, "MapModeLabel");
            mapModeToolbarItem.SetBinding(MenuItem.CommandProperty, "MapModeCommand");
            mapModeToolbarItem.SetBinding(MenuItem.IconProperty, new Binding("MapMode", converter: GetConverter("CurrentMapModeToImageConverter")));
            ToolbarItems.Add(mapModeToolbarItem);

            var driveByToolbarItem = new HideableToolbarItem
            {
                AutomationId = "DriveByToolBarItem",
                Name = "DriveBy",
                Order = ToolbarItemOrder.Primary,
                Priority = 0
            };
            driveByToolbarItem.SetBinding(HideableToolbarItem.IsVisibleProperty, "IsMapEnabled");
            driveByToolbarItem.SetBinding(MenuItem.TextProperty, new Binding("DrivebyState.CurrentDrivebyState", converter: GetConverter("ReadContinuousStateToTextConverter")));
            driveByToolbarItem.SetBinding(MenuItem.IconProperty, new Binding("DrivebyState.CurrentDrivebyState", converter: GetConverter("ReadContinuousStateToImageConverter")));
            driveByToolbarItem.SetBinding(MenuItem.CommandProperty, "ReadContinuousCommand");
            ToolbarItems.Add(driveByToolbarItem);

            //Main layout
            TrackerLayout = new Grid { StyleId = "TrackerLayout" };
            TrackerLayout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            TrackerLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(80, GridUnitType.Star) });
            TrackerLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20, GridUnitType.Star) });

            //Map
            var mapPanel = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            mapPanel.SetBinding(VisualElement.IsVisibleProperty, "IsMapEnabled");

            EndpointTrackingMap = new EndpointTrackingMap
            {
                StyleId = "EndpointTrackingMap",
                WidthRequest = 320
            };
            EndpointTrackingMap.SetBinding(EndpointTrackingMap.TrackingPinsProperty, "TrackingPins");
            EndpointTrackingMap.SetBinding(EndpointTrackingMap.TrackingPinClickCommandProperty, "ShowDetailCommand");
            EndpointTrackingMap.IsShowingUser = false;
            EndpointTrackingMap.SetBinding(Map.MapTypeProperty, "MapMode", BindingMode.TwoWay);
            EndpointTrackingMap.VerticalOptions = LayoutOptions.FillAndExpand;
            mapPanel.Children.Add(EndpointTrackingMap);
            TrackerLayout.Children.Add(mapPanel, 0, 0);

            //Map unavailable notice
            var mapUnavailablePanel = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            mapUnavailablePanel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsMapEnabled", converter: GetConverter("NegativeBooleanConverter")));

            var mapUnavailableLabel = new Label { Text = Translate("EndpointTracking_Label_Unavailable") };
            mapUnavailableLabel.SetDynamicResource(VisualElement.StyleProperty, "BlackText");
            mapUnavailableLabel.FontAttributes = FontAttributes.Bold;
            mapUnavailablePanel.Children.Add(mapUnavailableLabel);
            TrackerLayout.Children.Add(mapUnavailablePanel, 0, 0);

            //Side panel with filter and list
            var sidePanel = new StackLayout { BackgroundColor = Color.White };

            var filterHeader = new StackLayout
            {
                HeightRequest = 35,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            filterHeader.SetDynamicResource(VisualElement.StyleProperty, "Section");
            filterHeader.Orientation = StackOrientation.Horizontal;
            var filterHeaderTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            filterHeaderTap.SetBinding(TapGestureRecognizer.CommandProperty, "FilterExpandCommand");
            filterHeader.GestureRecognizers.Add(filterHeaderTap);

            var filterSectionLabel = new Label
            {
                AutomationId = "FilterSectionLabel",
                HorizontalOptions = LayoutOptions.Start,
                Text = Translate("Generic_Filter")
            };
            filterSectionLabel.SetDynamicResource(VisualElement.StyleProperty, "SectionTitle");
            filterHeader.Children.Add(filterSectionLabel);

            FilterExpandImage = new Image
            {
                StyleId = "FilterExpandImage",
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            FilterExpandImage.SetBinding(Image.SourceProperty, "ToggleArrow");
            var filterExpandImageTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            filterExpandImageTap.SetBinding(TapGestureRecognizer.CommandProperty, "FilterExpandCommand");
            FilterExpandImage.GestureRecognizers.Add(filterExpandImageTap);
            filterHeader.Children.Add(FilterExpandImage);
            sidePanel.Children.Add(filterHeader);

            FilterLayout = new Grid
            {
                StyleId = "FilterLayout",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(5)
            };
            FilterLayout.SetBinding(VisualElement.IsVisibleProperty, "FilterPanelOpen");
            FilterLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            FilterLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            for (int row = 0; row < 6; row++)
            {
                FilterLayout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }

            var statusLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                Text = "Status",
                FontAttributes = FontAttributes.Bold
            };
            FilterLayout.Children.Add(statusLabel, 0, 0);

            var statusPicker = new EnumBindablePicker<LostMeterStateFilter>
            {
                AutomationId = "FilterByPickList",
                Title = ""
            };
            statusPicker.SetBinding(EnumBindablePicker<LostMeterStateFilter>.SelectedItemProperty, "CurrentLostMeterStatusFilter", BindingMode.TwoWay);
            FilterLayout.Children.Add(statusPicker, 1, 0);

            var categoryLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                Text = "Category",
                FontAttributes = FontAttributes.Bold
            };
            FilterLayout.Children.Add(categoryLabel, 0, 1);

            var categoryPicker = new EnumBindablePicker<MeterCategoryFilter>
            {
                AutomationId = "FilterByPickList",
                Title = ""
            };
            categoryPicker.SetBinding(EnumBindablePicker<MeterCategoryFilter>.SelectedItemProperty, "CurrentMeterCategoryFilter", BindingMode.TwoWay);
            FilterLayout.Children.Add(categoryPicker, 1, 1);

            var endpointIdLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                Text = Translate("EndpointTrackingView_Label_EndpointID"),
                FontAttributes = FontAttributes.Bold
            };
            FilterLayout.Children.Add(endpointIdLabel, 0, 2);

            filterBar = new Entry { StyleId = "filterBar" };
            filterBar.SetBinding(Entry.TextProperty, "EndpointIdSearchValue", BindingMode.TwoWay);
            filterBar.Placeholder = Translate("EndpointTrackingView_TextPlaceholder_Contains");
            filterBar.Keyboard = Keyboard.Numeric;
            FilterLayout.Children.Add(filterBar, 1, 2);

            var filterButtons = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            var clearButton = new GalrivanButton { Text = "Clear" };
            clearButton.SetBinding(Button.CommandProperty, "ClearFilterCommand");
            filterButtons.Children.Add(clearButton);
            var applyButton = new GalrivanButton { Text = "Apply" };
            applyButton.SetBinding(Button.CommandProperty, "ApplyFilterCommand");
            filterButtons.Children.Add(applyButton);
            FilterLayout.Children.Add(filterButtons, 0, 2, 5, 6);
            sidePanel.Children.Add(FilterLayout);

            SoundsCheckBox = new GalrivanCheckBox
            {
                StyleId = "SoundsCheckBox",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            SoundsCheckBox.SetValue(GalrivanCheckBox.CheckedTextProperty, "Sounds");
            SoundsCheckBox.SetValue(GalrivanCheckBox.UncheckedTextProperty, "Sounds");
            SoundsCheckBox.SetBinding(GalrivanCheckBox.CheckedProperty, "PlayAlerts", BindingMode.TwoWay);
            SoundsCheckBox.SetValue(GalrivanCheckBox.IsBoldProperty, false);
            sidePanel.Children.Add(SoundsCheckBox);

            var separator = new GalrivanSeparator();
            separator.SetDynamicResource(VisualElement.StyleProperty, "YellowHorizontalRow");
            sidePanel.Children.Add(separator);

            LostMeterList = new GalrivanListView
            {
                StyleId = "LostMeterList",
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                SeparatorVisibility = SeparatorVisibility.Default,
                SeparatorColor = Color.Black,
                HasUnevenRows = new OnPlatform<bool> { iOS = true, Android = true, WinPhone = false }
            };
            LostMeterList.SetBinding(ListView.ItemsSourceProperty, "FilteredLostMeters");
            LostMeterList.SetBinding(ListView.SelectedItemProperty, "SelectedLostMeter", BindingMode.TwoWay);
            LostMeterList.SetBinding(GalrivanListView.ItemClickCommandProperty, "LostMeterTappedCommand");

            var lostMeterTemplateLoader = new LostMeterItemTemplate { root = this };
            var lostMeterTemplate = new DataTemplate(lostMeterTemplateLoader.LoadDataTemplate);
            lostMeterTemplateLoader.parentValues = new object[] { lostMeterTemplate, LostMeterList, sidePanel, TrackerLayout, this };
            LostMeterList.ItemTemplate = lostMeterTemplate;
            sidePanel.Children.Add(LostMeterList);
            TrackerLayout.Children.Add(sidePanel, 1, 0);

            //Signal strength popup
            var popupLayout = new Grid
            {
                RowSpacing = 1,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            popupLayout.SetBinding(VisualElement.IsVisibleProperty, "IsPopupVisible");
            popupLayout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            popupLayout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            popupLayout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            popupLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });
            popupLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(8, GridUnitType.Star) });
            popupLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });

            var popupPanel = new StackLayout
            {
                BackgroundColor = new Color(0.8, 0.8, 0.8),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start
            };

            var popupHeader = new StackLayout { Orientation = StackOrientation.Horizontal };
            var popupHeaderTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            popupHeaderTap.SetBinding(TapGestureRecognizer.CommandProperty, "ClosePopupCommand");
            popupHeader.GestureRecognizers.Add(popupHeaderTap);

            var popupTitleLabel = new Label
            {
                Text = "Signal Strength",
                HorizontalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Black,
                LineBreakMode = LineBreakMode.WordWrap,
                FontSize = 14
            };
            popupHeader.Children.Add(popupTitleLabel);

            var closeImage = new Image { HorizontalOptions = LayoutOptions.EndAndExpand };
            closeImage.SetBinding(Image.SourceProperty, "CloseIcon");
            popupHeader.Children.Add(closeImage);
            popupPanel.Children.Add(popupHeader);

            var groupItemList = new GalrivanListView
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.White,
                HasUnevenRows = new OnPlatform<bool> { iOS = true, Android = true, WinPhone = false },
                SeparatorColor = new OnPlatform<Color> { Android = Color.Black }
            };
            groupItemList.SetBinding(ListView.ItemsSourceProperty, "CurrentGroupItems");

            var groupItemTemplateLoader = new GroupItemTemplate { root = this };
            var groupItemTemplate = new DataTemplate(groupItemTemplateLoader.LoadDataTemplate);
            groupItemTemplateLoader.parentValues = new object[] { groupItemTemplate, groupItemList, popupPanel, popupLayout, TrackerLayout, this };
            groupItemList.ItemTemplate = groupItemTemplate;
            popupPanel.Children.Add(groupItemList);

            popupLayout.Children.Add(popupPanel, 0, 1);
            TrackerLayout.Children.Add(popupLayout);

            Content = TrackerLayout;
        }

        /// <summary>
        /// The view model is the binding context from the base constructor on, before this page
        /// listens for its change; so the size handling that opens the popup list as a bottom sheet
        /// in portrait is joined here.
        /// </summary>
        private void SetupBottomSheet()
        {
            endpointTrackingView_BindingContextChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// The lost-meter list's rows (LoadDataTemplate).
        /// </summary>
        private sealed class LostMeterItemTemplate
        {
            internal object[] parentValues;
            internal EndpointTrackingView root;

            /// <summary>
            /// DataTemplate calls this once for each cell it creates, delegating to root's
            /// LoadDataTemplate and creating that template's content.
            /// </summary>
            internal object LoadDataTemplate()
            {
                return root.LoadDataTemplate().CreateContent();
            }
        }

        /// <summary>
        /// The signal strength list's rows: a pin's reads, with their icon and signal strength.
        /// </summary>
        private sealed class GroupItemTemplate
        {
            internal object[] parentValues;
            internal EndpointTrackingView root;

            internal object LoadDataTemplate()
            {
                // Each row is a grid with an auto column for the 32 by 32 state image and a star
                // column that takes the remaining width for the RSSI text.
                var grid = new Grid { RowSpacing = 1, HorizontalOptions = LayoutOptions.FillAndExpand };
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                var image = new Image { WidthRequest = 32, HeightRequest = 32, VerticalOptions = LayoutOptions.Center };
                // The converter is looked up through root, so root must be set before the list
                // asks for rows.
                image.SetBinding(Image.SourceProperty, new Binding("ImageState", converter: root.FindConverter("LostMeterStateToImageConverter")));
                grid.Children.Add(image, 0, 0);
                var rssiLabel = new Label { VerticalTextAlignment = TextAlignment.Center };
                rssiLabel.SetBinding(Label.TextProperty, "DisplayRSSI");
                grid.Children.Add(rssiLabel, 1, 0);
                return new ViewCell { View = grid };
            }
        }
    }
}
