/*
 * Content view built from compiled XAML, implementing ISimpleNavigationControl and declaring two
 * check box fields.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls.NewServiceSpotRead
{
   [XamlCompilation(XamlCompilationOptions.Compile)]
   public partial class MeterInfoControl : ContentView, ISimpleNavigationControl
   {
      #region Xaml Controls

      GalrivanCheckBox SelectBeepCheckBox;
      GalrivanCheckBox SelectVibratCheckBox;

      #endregion

      public MeterInfoControl()
      {
         // Loads and builds the view's XAML-defined content when the control is constructed.
         InitializeComponent();
      }
   }
}
