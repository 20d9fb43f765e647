/*
 * Code-behind for a Xamarin.Forms view whose layout comes entirely from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RouteStatisticsControl : ContentView
    {
		public RouteStatisticsControl()
        {
            // Builds the XAML layout; named child elements stay null until this runs.
            InitializeComponent();
        }
    }
}
