using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Views
{
    public partial class RouteDetailView : TelemetryContentPage<RouteDetailViewModel>, ICleanUp
    {
    }
}
