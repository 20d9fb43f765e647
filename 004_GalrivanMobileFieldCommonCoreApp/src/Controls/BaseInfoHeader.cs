using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls
{
    /// <summary>
    /// Header of the panels shown in the reading area (reading dialog, multiplier validation,
    /// survey, GPS capture, change meter): the customer, address and meter number of the current
    /// meter session, bound through the inherited BindingContext (a view model with
    /// CurrentModelManager).
    /// </summary>
    public class BaseInfoHeader : StackLayout
    {
        public BaseInfoHeader()
        {
            Padding = 0;
            Spacing = 0;
            Children.Add(CreateLabel("BaseInfoHeaderName", "CurrentModelManager.CurrentMeterSessionInfo.FullName"));
            Children.Add(CreateLabel("BaseInfoHeaderAddress", "CurrentModelManager.CurrentMeterSessionInfo.FullAddress"));
            Children.Add(CreateLabel("BaseInfoHeaderMeterNumber", "CurrentModelManager.CurrentMeterSessionInfo.MeterNumber"));
            var separator = new GalrivanSeparator();
            separator.SetDynamicResource(VisualElement.StyleProperty, "YellowHorizontalRow");
            Children.Add(separator);
        }

        private static Label CreateLabel(string automationId, string path)
        {
            var label = new Label { AutomationId = automationId };
            label.SetDynamicResource(VisualElement.StyleProperty, "Heading");
            label.SetBinding(Label.TextProperty, path);
            return label;
        }
    }
}
