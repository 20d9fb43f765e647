using Galrivan.Mobile.Field.Common.CoreApplication.Events;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Xamarin.Forms;
using GalaSoft.MvvmLight.Messaging;
using System.CodeDom.Compiler;
using Xamarin.Forms.Xaml;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Views
{
#pragma warning disable RECS0145
    public partial class SettingsView : TelemetryContentPage<SettingsViewModel>
#pragma warning restore RECS0145
    {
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
