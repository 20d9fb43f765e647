using Xamarin.Forms.Xaml;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Styles
{
    /// <summary>
    /// Application light theme.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LightTheme : Xamarin.Forms.ResourceDictionary
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LightTheme"/> class.
        /// </summary>
        public LightTheme()
        {
            // Loads the entries declared in the paired XAML into this dictionary; without it the
            // theme stays empty.
            InitializeComponent();
        }
    }
}
