/*
 * Gives the page a list-item template that shows each bound item as a checkbox row, labelled by
 * the item's Description and checked according to its Checked value.
 */
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Views
{
    public partial class MeterMapView : GalrivanContentPage<MapViewModel>
    {
        private static DataTemplate CreateCodeItemTemplate()
        {
            // The factory lambda runs once for each cell, so every row gets its own checkbox,
            // though all rows share one AutomationId.
            return new DataTemplate(() =>
            {
                var checkBox = new GalrivanCheckBox
                {
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    AutomationId = "MarketTypeFilterCheckbox",
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                // All three text states bind to the same path, so the label stays the same whether
                // the box is checked or not.
                checkBox.SetBinding(GalrivanCheckBox.DefaultTextProperty, "Description");
                checkBox.SetBinding(GalrivanCheckBox.CheckedTextProperty, "Description");
                checkBox.SetBinding(GalrivanCheckBox.UncheckedTextProperty, "Description");
                checkBox.SetBinding(GalrivanCheckBox.CheckedProperty, "Checked");
                // Style values are set directly rather than bound, so every row looks the same:
                // normal weight, black text, and white text in dark mode.
                checkBox.SetValue(GalrivanCheckBox.IsBoldProperty, false);
                checkBox.SetValue(GalrivanCheckBox.TextColorProperty, Color.Black);
                checkBox.SetValue(GalrivanCheckBox.DarkModeTextColorProperty, Color.White);

                // Cell-based lists such as ListView expect their templates to return a Cell, so
                // the checkbox is wrapped rather than returned on its own.
                return new ViewCell { View = checkBox };
            });
        }
    }
}
