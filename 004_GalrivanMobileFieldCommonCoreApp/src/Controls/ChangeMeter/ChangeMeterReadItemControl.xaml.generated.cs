/*
 * A content view whose XAML is compiled at build time and loaded by its constructor.
 */
namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls.ChangeMeter {
[Xamarin.Forms.Xaml.XamlCompilation (Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
public partial class ChangeMeterReadItemControl : Xamarin.Forms.ContentView, ISimpleNavigationControl {
	Galrivan.Mobile.Field.Common.CoreApplication.ViewModels.ChangeMeterViewModel viewmodel;
	public ChangeMeterReadItemControl () => InitializeComponent ();

	/// <summary>
	/// Forwards to the inherited binding context, so callers using only the interface still bind
	/// this view's XAML.
	/// </summary>
	object ISimpleNavigationControl.BindingContext {
		get { return base.BindingContext; }
		set { base.BindingContext = value; }
	}
}
}
