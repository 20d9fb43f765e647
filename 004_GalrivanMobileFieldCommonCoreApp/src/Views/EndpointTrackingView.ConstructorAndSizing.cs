/*
 * Builds the endpoint tracking page. It sets the title and automation name, then gives the
 * endpoint list an item template built in code, bound to each item's BackgroundColor, ImageState
 * and DisplayRSSI. The template's image converter is looked up by FindResource, which checks the
 * page's resources before the application's. On each size change the page calls Layout with the
 * new size before the base handler runs.
 */
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Galrivan.Mobile.Field.Common.CoreApplication.Views.Mobility.Controls;
using Galrivan.Mobile.Radio.Communication;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Views
{
	/// <summary>
	///     The View to represent the Mobility Tracking Page.
	/// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EndpointTrackingView : TelemetryContentPage<EndpointTrackingViewModel>
	{
		#region Constructors

		/// <summary>
		///     Default constructor for the Mobility Tracking View.
		/// </summary>
        public EndpointTrackingView()
		{
			// Creates the XAML-declared elements, including EndpointListView, which the last
			// constructor step assigns to, so this call has to come before that step.
			InitializeComponent();

            Title = UserMessages.MrTracking_Title;
            AutomationProperties.SetName(this, "EndpointTrackingView");
            
            // The factory runs for each cell the list creates, so every cell gets its own grid,
            // image, label and separator, and each binding resolves against that cell's item.
            var template = new DataTemplate(() =>
            {
                var gridView = new Grid { RowSpacing = 1, HorizontalOptions = LayoutOptions.FillAndExpand };

                gridView.SetBinding(VisualElement.BackgroundColorProperty, new Binding("BackgroundColor"));

                // Row 0 holds the image and the RSSI label, and row 1 holds the separator. Column
                // 0 sizes to the 32-unit image, and column 1 takes the remaining width.
                gridView.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                gridView.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                gridView.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
                gridView.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                var image = new Image { AutomationId = "mapImage", WidthRequest = 32, HeightRequest = 32, VerticalOptions = LayoutOptions.Center };

                image.SetValue(Grid.ColumnProperty, 0);
                image.SetValue(Grid.RowProperty, 0);
                // The converter is looked up each time a cell is built. When the key is found in
                // neither dictionary, the cast of null yields null and the binding has no
                // converter.
                image.SetBinding(Image.SourceProperty, new Binding("ImageState",
                                                                   converter: (IValueConverter)FindResource("LostMeterStateToImageConverter")));

                var rssiLabel = new Label { AutomationId = "RSSILabel" };

                rssiLabel.SetBinding(Label.TextProperty, new Binding("DisplayRSSI"));
                rssiLabel.VerticalTextAlignment = TextAlignment.Center;
                rssiLabel.SetDynamicResource(StyleProperty, "Heading");
                rssiLabel.SetValue(Grid.RowProperty, 0);
                rssiLabel.SetValue(Grid.ColumnProperty, 1);
                // Tail truncation keeps long RSSI text on one line inside the star-sized column.
                rssiLabel.LineBreakMode = LineBreakMode.TailTruncation;

                var separator = new BoxView();

                separator.SetValue(Grid.ColumnProperty, 0);
                separator.SetValue(Grid.RowProperty, 1);
                separator.SetValue(Grid.ColumnSpanProperty, 2);
                separator.SetDynamicResource(StyleProperty, "Separator");

                gridView.Children.Add(image);
                gridView.Children.Add(rssiLabel);
                gridView.Children.Add(separator);

                var cell =  new ViewCell { View = gridView };

                return cell;
            });

            EndpointListView.ItemTemplate = template;
		}

		#endregion

		#region Methods

		/// <summary>
		///     Layout event methodfor when the View is placed on the screen
		/// </summary>
		/// <param name="width">Width of the View</param>
		/// <param name="height">Height of the View</param>
		protected override void OnSizeAllocated(double width, double height)
		{
			Layout(width, height);
			base.OnSizeAllocated(width, height);
		}

		/// <summary>
		///     Looks up a resource on the page first and then on the application.
		/// </summary>
		/// <param name="key">Key of the resource</param>
		/// <returns>The resource, or null when it is not found</returns>
		private object FindResource(string key)
		{
			object value;

			// The page dictionary is checked first, so a page key shadows an application key with
			// the same name.
			if (Resources != null && Resources.TryGetValue(key, out value))
				return value;

			if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
				return value;

			// Reached when neither dictionary holds the key or neither dictionary exists.
			return null;
		}

        #endregion
    }
}
