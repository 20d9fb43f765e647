using System.Linq;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Behaviors
{
    /// <summary>
    /// Keeps an Entry's text digits only (dials, decimals, readings): a change that brings in any
    /// other character is undone.
    /// </summary>
    public class NumericValidationBehavior : Behavior<Entry>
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
            if (!string.IsNullOrEmpty(e.NewTextValue) && !e.NewTextValue.All(char.IsDigit))
            {
                ((Entry)sender).Text = e.OldTextValue;
            }
        }
    }
}
