using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls
{
    /// <summary>
    /// Picker whose items and selection are bound (ItemsSource, SelectedItem and Title are the
    /// Xamarin.Forms picker's own bindable properties).
    /// </summary>
    public class BindablePicker : Picker
    {
    }
}
