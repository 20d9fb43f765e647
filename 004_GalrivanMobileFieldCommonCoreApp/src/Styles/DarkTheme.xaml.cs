/*
 * Code-behind for a XAML resource dictionary, which is filled from its markup when constructed.
 */
using Xamarin.Forms.Xaml;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Styles
{
    public partial class DarkTheme : Xamarin.Forms.ResourceDictionary
    {
        public DarkTheme()
        {
            // Without this call, the dictionary stays empty.
            InitializeComponent();
        }
    }
}
