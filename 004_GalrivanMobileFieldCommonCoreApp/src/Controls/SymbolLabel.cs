using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls
{
    /// <summary>
    /// Class to implement the changes done to Xamarin Forms Symbol. We are using a custom font though
    /// </summary>
    public class SymbolLabel : Label
    {
        /// <summary>
        /// Constructor to Set fond File
        /// </summary>
        public SymbolLabel()
        {
            // Same font choice as SymbolButton: the family name by default, and the asset path
            // with the family suffix on UWP only.
            FontFamily = "LigatureSymbols";

            if (Device.RuntimePlatform == "UWP")
            {
                FontFamily = "/Assets/LigatureSymbols-2.11.ttf#LigatureSymbols";
            }
        }
    }
}
