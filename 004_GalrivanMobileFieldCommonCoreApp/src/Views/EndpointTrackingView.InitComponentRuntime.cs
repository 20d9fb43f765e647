using System.CodeDom.Compiler;
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Views
{
    [XamlFilePath("Views/EndpointTrackingView.xaml")]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EndpointTrackingView : TelemetryContentPage<EndpointTrackingViewModel>
    {
        [GeneratedCode ("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")] 
        private void __InitComponentRuntime () {
            Xamarin.Forms.Xaml.Extensions.LoadFromXaml (this, typeof(global::Galrivan.Mobile.Field.Common.CoreApplication.Views.EndpointTrackingView));
            Page = this.FindByName<TelemetryContentPage<global::Galrivan.Mobile.Field.Common.CoreApplication.ViewModels.EndpointTrackingViewModel>>("Page");
            TrackerLayout = this.FindByName<Xamarin.Forms.Grid> ("TrackerLayout");
            EndpointTrackingMap = this.FindByName<global::Galrivan.Mobile.Field.Common.CoreApplication.Controls.EndpointTrackingMap> ("EndpointTrackingMap");
            FilterExpandImage = this.FindByName<Xamarin.Forms.Image> ("FilterExpandImage");
            FilterLayout = this.FindByName<Xamarin.Forms.Grid> ("FilterLayout");
            filterBar = this.FindByName<Xamarin.Forms.Entry> ("filterBar");
            SoundsCheckBox = this.FindByName<global::Galrivan.Mobile.Field.Common.CoreApplication.Controls.GalrivanCheckBox> ("SoundsCheckBox");
            LostMeterList = this.FindByName<global::Galrivan.Mobile.Field.Common.CoreApplication.Controls.GalrivanListView> ("LostMeterList");
        }
    }
}
