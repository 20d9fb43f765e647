/*
 * Defines an Entry subclass that adds no behaviour beyond the base Entry.
 */
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls
{
    public class NoHelperEntry : Entry
    {
        public NoHelperEntry()
        {
        }
    }
}
