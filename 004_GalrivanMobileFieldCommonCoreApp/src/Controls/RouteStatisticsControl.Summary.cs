using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls
{
    /// <summary>
    /// Route statistics control.
    /// </summary>
    public partial class RouteStatisticsControl : ContentView
    {

    }
}
