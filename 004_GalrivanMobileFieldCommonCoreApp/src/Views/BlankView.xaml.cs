/*
 * A Xamarin.Forms page with no logic of its own; the constructor only loads its XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Views
{
    public partial class BlankView : ContentPage
    {
        public BlankView()
        {
            InitializeComponent();
        }
    }
}
