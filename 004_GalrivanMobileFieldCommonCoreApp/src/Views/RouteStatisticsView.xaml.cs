using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Views
{
	/// <summary>
	/// Displays information about routes.
	/// </summary>
	public partial class RouteStatisticsView : TelemetryContentPage<RouteStatisticsViewModel>
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public RouteStatisticsView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Called when the view appears.
		/// </summary>
		protected override void OnAppearing()
		{
			base.OnAppearing();

			// Setting IsLoading on every appearance shows the loading panel and hides the route
			// list, which the XAML binds to the negated flag.
			ViewModel.IsLoading = true;
		}
	}
}
