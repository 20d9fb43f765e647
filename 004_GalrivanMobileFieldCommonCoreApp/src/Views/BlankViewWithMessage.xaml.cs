/*
 * A page that keeps a caller-given message and makes itself its own binding context, so its XAML
 * can bind to Message.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Views
{
    public partial class BlankViewWithMessage : ContentPage
    {
        public string Message { get; }

        public BlankViewWithMessage(string message = "")
        {
            Message = message;
            // Set before the XAML loads, so bindings find Message as soon as they are created.
            BindingContext = this;
            InitializeComponent();
        }
    }
}
