using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Views
{
    /// <summary>
    /// Skip all missed reads (RouteListView's toolbar): the wizard's current step (route selection,
    /// then skip code selection) between its heading and its Cancel and Next/Apply buttons.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SkipAllMissedReadsView : TelemetryContentPage<SkipAllMissedReadsViewModel>
    {
        public SkipAllMissedReadsView()
        {
            InitializeComponent();
        }
    }
}
