/*
 * Defines a Xamarin.Forms list cell whose layout is declared in its XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Galrivan.Mobile.Field.Common.CoreApplication.MarkupExtensions;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AAMRDataTemplateView : ViewCell
    {
        public AAMRDataTemplateView()
        {
            // Builds the XAML-declared content; without this call the cell stays empty.
            InitializeComponent();
           
        }
    }
}
