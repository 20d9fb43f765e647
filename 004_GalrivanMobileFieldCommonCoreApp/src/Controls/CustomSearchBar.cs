/*
 * Subclasses SearchBar without adding behavior; the constructor only calls the base one.
 */
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls
{
    public class CustomSearchBar : SearchBar
    {
        public CustomSearchBar() : base()
        {
        }
    }
}
