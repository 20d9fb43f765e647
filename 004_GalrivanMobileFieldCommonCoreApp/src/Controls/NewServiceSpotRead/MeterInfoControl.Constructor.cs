/*
 * Constructs the meter info view, building its layout from compiled XAML.
 */
using Galrivan.Mobile.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls.NewServiceSpotRead
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class MeterInfoControl : ContentView, ISimpleNavigationControl
  {
    public MeterInfoControl()
    {
      // This must run before any named XAML element is used, because it creates them.
      InitializeComponent();
    }
  }
}
