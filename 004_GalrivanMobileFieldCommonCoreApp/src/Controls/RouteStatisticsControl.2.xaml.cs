using Galrivan.Mobile.Common.Base;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels.GuidedRoute;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls
{
    /// <summary>
    /// Route statistics control.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RouteStatisticsControl : ContentView
    {

    }
}
