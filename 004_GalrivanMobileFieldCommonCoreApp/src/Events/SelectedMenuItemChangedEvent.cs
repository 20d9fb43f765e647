/*
 * Carries a Xamarin.Forms Page in the settable NewPage property, which stays null until assigned.
 */
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Events
{
    public class SelectedMenuItemChangedEvent
    {
        public Page NewPage { get; set; }

        public SelectedMenuItemChangedEvent()
        {
        }
    }
}
