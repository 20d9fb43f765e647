/*
 * Edits text and rejects any change that makes it longer than MaxLength by restoring the previous
 * text; it re-measures after every change.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls
{
    public class ExpandableEditor : Editor
    {
        /// <summary>
        /// The propertyChanging callback copies each new bound value into the CLR MaxLength. The
        /// constructor sets int.MaxValue, so there is no limit until a value is bound.
        /// </summary>
        public static BindableProperty MaxLengthProperty = BindableProperty.Create("MaxLength", typeof(int), typeof(ExpandableEditor), 0, propertyChanging: (bindable, oldValue, newValue) => ((ExpandableEditor)bindable).MaxLength = (int)newValue);
        public int MaxLength { get; private set; }

        public ExpandableEditor() : base()
        {
            TextChanged += ExpandableEditor_TextChanged;
            MaxLength = int.MaxValue;
        }

        private async void ExpandableEditor_TextChanged(object sender, TextChangedEventArgs e)
        {
            InvalidateMeasure();
            if (e.NewTextValue != null && e.NewTextValue.Length > MaxLength)
            {
                Galrivan.Mobile.Field.Common.CoreApplication.Helpers.NotificationHelper.Stop();
                await SetText((ExpandableEditor)sender, e.OldTextValue);
            }
        }

        private async Task SetText(ExpandableEditor editor, string newValue)
        {
            // The handler is detached while the old text is put back, so the restore is not
            // checked again; it is reattached only after Task.Yield.
            TextChanged -= ExpandableEditor_TextChanged;

            editor.Text = newValue;
            await Task.Yield();

            TextChanged += ExpandableEditor_TextChanged;
        }
    }
}
