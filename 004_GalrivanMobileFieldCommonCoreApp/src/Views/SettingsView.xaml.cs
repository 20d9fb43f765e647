using Galrivan.Mobile.Field.Common.CoreApplication.Events;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Xamarin.Forms;
using GalaSoft.MvvmLight.Messaging;
using System.CodeDom.Compiler;
using Xamarin.Forms.Xaml;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Views
{
    [XamlFilePath("Views/SettingsView.xaml")]
#pragma warning disable RECS0145
    public partial class SettingsView : TelemetryContentPage<SettingsViewModel>
#pragma warning restore RECS0145
    {
        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Galrivan.Mobile.Field.Common.CoreApplication.Controls.EnumBindablePicker<global::Galrivan.Mobile.Common.Enumerations.MissedAlertRangeUnit> AlertUnitPicker;
        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Xamarin.Forms.Grid controlGrid;
        public SettingsView()
        {
            InitializeComponent();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            Messenger.Default.Send(new MainViewChildViewDisappearingEvent());
        }
    }
}
