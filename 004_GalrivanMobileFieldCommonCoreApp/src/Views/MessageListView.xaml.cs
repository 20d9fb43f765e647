/*
 * Message list page, derived from TelemetryContentPage over MessageListViewModel, with XAML
 * compiled at build time.
 */
using System.Runtime.CompilerServices;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MessageListView : TelemetryContentPage<MessageListViewModel>
	{
		public MessageListView()
		{
			// Builds the controls declared in the paired XAML; they stay unset until this call.
			InitializeComponent();
		}
	}
}
