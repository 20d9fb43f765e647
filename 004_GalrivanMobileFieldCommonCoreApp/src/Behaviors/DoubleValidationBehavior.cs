using System.Globalization;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Behaviors
{
    /// <summary>
    /// Keeps an Entry's text a decimal number (the constant multiplier): a change that does not
    /// read as a number is undone. An empty text is let through so the entry can be cleared.
    /// </summary>
    public class DoubleValidationBehavior : Behavior<Entry>
    {
        protected override void OnAttachedTo(Entry entry)
        {
            entry.TextChanged += OnEntryTextChanged;
            base.OnAttachedTo(entry);
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= OnEntryTextChanged;
            base.OnDetachingFrom(entry);
        }

        private static void OnEntryTextChanged(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.NewTextValue) && e.NewTextValue != "." &&
                !double.TryParse(e.NewTextValue, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out _))
            {
                ((Entry)sender).Text = e.OldTextValue;
            }
        }
    }
}
