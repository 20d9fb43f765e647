using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls
{
    /// <summary>
    /// Class to implement the changes done to Xamarin Forms Symbol. We are using a custom font though
    /// </summary>
    public class SymbolButton : Button
    {
        /// <summary>
        /// Constructor to Set fond File
        /// </summary>
        public SymbolButton ()
        {
            // Family name used on every platform except UWP. It is set first so each platform has
            // a value before the override below.
            FontFamily = "LigatureSymbols";

            // Exact, case-sensitive match on the platform string. Any other platform keeps the
            // family name.
            if ( Device.RuntimePlatform == "UWP" )
            {
                // UWP needs the asset path, then "#" and the family name inside the file. The file
                // name must match the bundled font exactly.
                FontFamily = "/Assets/LigatureSymbols-2.11.ttf#LigatureSymbols";
            }
        }

        /// <summary>
        /// Label Vertical Aligment for Content
        /// </summary>
        public static readonly BindableProperty VerticalContentAlignmentProperty = BindableProperty.Create<SymbolButton, TextAlignment> (
                                                p => p.VerticalContentAlignment, TextAlignment.Center, BindingMode.OneWay);

        /// <summary>
        /// Label Horizontal Aligment for Content
        /// </summary>
        public static readonly BindableProperty HorizontalContentAlignmentProperty = BindableProperty.Create<SymbolButton, TextAlignment> (
                                                p => p.HorizontalContentAlignment, TextAlignment.Center, BindingMode.OneWay);

        /// <summary>
        /// Get or not of  Label Vertical Aligment for Content
        /// </summary>
        public TextAlignment VerticalContentAlignment
        {
            get
            {
                return (TextAlignment)GetValue ( VerticalContentAlignmentProperty );
            }
            set
            {
                SetValue ( VerticalContentAlignmentProperty , value );
            }
        }

        /// <summary>
        /// Get or not of  Label Horizontal Aligment for Content
        /// </summary>
        public TextAlignment HorizontalContentAlignment
        {
            get
            {
                return (TextAlignment)GetValue ( HorizontalContentAlignmentProperty );
            }
            set
            {
                SetValue ( HorizontalContentAlignmentProperty , value );
            }
        }
    }
}
