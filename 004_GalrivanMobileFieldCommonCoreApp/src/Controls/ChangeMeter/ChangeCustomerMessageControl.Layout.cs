/*
 * Builds this control's view tree in code: a base info header, then the customer message, customer
 * additional information, meter message and meter additional information sections, all stacked in
 * one StackLayout that becomes Content. Every element binds by property path to the binding
 * context it inherits, and IsCollect… flags on that context show or hide each section's parts.
 * Static helpers each build one kind of control and apply its style resource and bindings, while
 * Translate turns resource keys into fixed text. The four check boxes are also kept in fields.
 */
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Field.Common.CoreApplication.MarkupExtensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls.ChangeMeter
{
    public partial class ChangeCustomerMessageControl : ContentView
    {
        /// <summary>
        /// Beep and vibrate check boxes for the customer message row.
        /// </summary>
        private GalrivanCheckBox BeepCheckBox;
        private GalrivanCheckBox VibrateCheckBox;
        /// <summary>
        /// Beep and vibrate check boxes for the meter message row.
        /// </summary>
        private GalrivanCheckBox MMBeepCheckBox;
        private GalrivanCheckBox MMVibrateCheckBox;

        private void InitializeComponent()
        {
            var content = new StackLayout();
            content.SetDynamicResource(VisualElement.StyleProperty, "Content");

            content.Children.Add(new BaseInfoHeader());

            #region Customer Message
            var section = new StackLayout();
            section.SetDynamicResource(VisualElement.StyleProperty, "Section");
            var sectionTitle = new Label { Text = Translate("ChangeMeterViewModel_Label_Title") };
            sectionTitle.SetDynamicResource(VisualElement.StyleProperty, "SectionTitle");
            sectionTitle.SetBinding(VisualElement.IsVisibleProperty, "IsCollectCustomerMessage");
            section.Children.Add(sectionTitle);
            content.Children.Add(section);

            content.Children.Add(CreateMessageLabel("CustomerInfoControl_MessageLabel", "IsCollectCustomerMessage"));
            content.Children.Add(CreateMessageEntry("CustomerMessageTxtBx", "ChangeMeterCustomerMessage", "IsCollectCustomerMessage"));
            content.Children.Add(CreateMessageLabel("Generic_Display", "IsCollectCustomerMessage"));
            content.Children.Add(CreateDisplayPicker("CustomerMessageDisplayCombo", "ChangeMeterCustomerDisplay", "IsCollectCustomerMessage"));

            BeepCheckBox = CreateCheckBox(0, "Generic_Beep", "ChangeMeterCustomerBeep");
            VibrateCheckBox = CreateCheckBox(1, "Generic_Vibrate", "ChangeMeterCustomerVibrate");
            content.Children.Add(CreateCheckBoxRow("IsCollectCustomerMessage", BeepCheckBox, VibrateCheckBox));

            content.Children.Add(CreateSeparator("IsCollectCustomerMessage"));
            #endregion

            #region Customer Additional Information
            var customerInfo = new StackLayout();
            customerInfo.SetBinding(VisualElement.IsVisibleProperty, "IsCollectCustomerAdditionalInfo");
            var customerInfoTitle = new Label();
            customerInfoTitle.SetBinding(Label.TextProperty, "ChangeMeterCustomerAdditionalInformationLabel");
            customerInfoTitle.SetDynamicResource(VisualElement.StyleProperty, "Heading");
            customerInfo.Children.Add(customerInfoTitle);

            customerInfo.Children.Add(CreateInfoLabel("ChangeCustomer_AdditionalInfoLabel1", "Description_CustomerInfoField1", "IsCollectCustomerAdditionalInfo"));
            customerInfo.Children.Add(CreateInfoEntry("ChangeCustomerAdditionalInfo1", "ChangeCustomerAdditionalInfo1", "AllowUpdate_CustomerInfoField1"));
            customerInfo.Children.Add(CreateInfoLabel("ChangeCustomer_AdditionalInfoLabel2", "Description_CustomerInfoField2", "IsCollectCustomerAdditionalInfo"));
            customerInfo.Children.Add(CreateInfoEntry("ChangeCustomerAdditionalInfo2", "ChangeCustomerAdditionalInfo2", "AllowUpdate_CustomerInfoField2"));
            customerInfo.Children.Add(CreateInfoLabel("ChangeCustomer_AdditionalInfoLabel3", "Description_CustomerInfoField3", "IsCollectCustomerAdditionalInfo"));
            customerInfo.Children.Add(CreateInfoEntry("ChangeCustomerAdditionalInfo3", "ChangeCustomerAdditionalInfo3", "AllowUpdate_CustomerInfoField3"));
            content.Children.Add(customerInfo);

            content.Children.Add(CreateSeparator("IsCollectCustomerMessage"));
            #endregion

            #region Meter Message
            content.Children.Add(CreateMessageLabel("Generic_MeterMessage", "IsCollectMeterMessage"));
            content.Children.Add(CreateMessageEntry("MeterMessageTxtBx", "ChangeMeterMeterMessage", "IsCollectMeterMessage"));
            content.Children.Add(CreateMessageLabel("Generic_Display", "IsCollectMeterMessage"));
            content.Children.Add(CreateDisplayPicker("MeterMessageDisplayCombo", "ChangeMeterMeterDisplay", "IsCollectMeterMessage"));

            MMBeepCheckBox = CreateCheckBox(0, "Generic_Beep", "ChangeMeterMeterBeep");
            MMVibrateCheckBox = CreateCheckBox(1, "Generic_Vibrate", "ChangeMeterMeterVibrate");
            content.Children.Add(CreateCheckBoxRow("IsCollectMeterMessage", MMBeepCheckBox, MMVibrateCheckBox));
            #endregion

            #region Meter Additional Information
            var meterInfo = new StackLayout();
            meterInfo.SetBinding(VisualElement.IsVisibleProperty, "IsCollectMeterAdditionalInfo");
            var meterInfoTitle = new Label();
            meterInfoTitle.SetBinding(Label.TextProperty, "ChangeMeterMeterAdditionalInformationLabel");
            meterInfoTitle.SetDynamicResource(VisualElement.StyleProperty, "Heading");
            meterInfo.Children.Add(meterInfoTitle);

            meterInfo.Children.Add(CreateInfoLabel("ChangeMeter_AdditionalInfoLabel1", "Description_MeterInfoField1", null));
            meterInfo.Children.Add(CreateInfoEntry("ChangeMeterAdditionalInfo1", "ChangeMeterAdditionalInfo1", "AllowUpdate_MeterInfoField1"));
            meterInfo.Children.Add(CreateInfoLabel("ChangeMeter_AdditionalInfoLabel2", "Description_MeterInfoField2", null));
            meterInfo.Children.Add(CreateInfoEntry("ChangeMeterAdditionalInfo2", "ChangeMeterAdditionalInfo2", "AllowUpdate_MeterInfoField2"));
            meterInfo.Children.Add(CreateInfoLabel("ChangeMeter_AdditionalInfoLabel3", "Description_MeterInfoField3", null));
            meterInfo.Children.Add(CreateInfoEntry("ChangeMeterAdditionalInfo3", "ChangeMeterAdditionalInfo3", "AllowUpdate_MeterInfoField3"));
            content.Children.Add(meterInfo);

            content.Children.Add(CreateSeparator("IsCollectMeterMessage"));
            #endregion

            Content = content;
        }

        #region Layout Helpers
        /// <summary>
        /// Resolves text once, at build time, by calling the markup extension directly with no
        /// service provider and casting its result to string.
        /// </summary>
        private static string Translate(string key)
        {
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        private static Label CreateMessageLabel(string textKey, string visiblePath)
        {
            var label = new Label
            {
                AutomationId = "DisplayText",
                Text = Translate(textKey),
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            label.SetDynamicResource(VisualElement.StyleProperty, "Heading");
            label.SetBinding(VisualElement.IsVisibleProperty, visiblePath);
            return label;
        }

        private static Entry CreateMessageEntry(string automationId, string textPath, string visiblePath)
        {
            var entry = new Entry { AutomationId = automationId };
            entry.SetBinding(Entry.TextProperty, textPath);
            entry.SetBinding(VisualElement.IsVisibleProperty, visiblePath);
            // Applied to both message entries but not to the additional-information entries.
            entry.Opacity = 0.8;
            return entry;
        }

        private static EnumBindablePicker<DisplayIndicator> CreateDisplayPicker(string automationId, string selectedItemPath, string visiblePath)
        {
            var picker = new EnumBindablePicker<DisplayIndicator>
            {
                AutomationId = automationId,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // TwoWay, so picking a value writes the DisplayIndicator back to the bound path; the
            // other bindings here use the default mode.
            picker.SetBinding(EnumBindablePicker<DisplayIndicator>.SelectedItemProperty, new Binding(selectedItemPath, BindingMode.TwoWay));
            picker.SetBinding(VisualElement.IsVisibleProperty, visiblePath);
            return picker;
        }

        private static GalrivanCheckBox CreateCheckBox(int column, string textKey, string checkedPath)
        {
            var checkBox = new GalrivanCheckBox
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // The column set here places the box when CreateCheckBoxRow adds it: 0 for beep, 1 for
            // vibrate.
            Grid.SetColumn(checkBox, column);
            checkBox.DefaultText = Translate(textKey);
            // The same translated text is used for all three states, so the caption does not
            // change when the box is checked.
            checkBox.CheckedText = Translate(textKey);
            checkBox.UncheckedText = Translate(textKey);
            checkBox.SetBinding(GalrivanCheckBox.CheckedProperty, checkedPath);
            checkBox.SetValue(GalrivanCheckBox.IsBoldProperty, false);
            return checkBox;
        }

        private static Grid CreateCheckBoxRow(string visiblePath, GalrivanCheckBox beepCheckBox, GalrivanCheckBox vibrateCheckBox)
        {
            var grid = new Grid();
            grid.SetBinding(VisualElement.IsVisibleProperty, visiblePath);
            // Two fixed 100-unit columns, one per check box.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100) });
            grid.Children.Add(beepCheckBox);
            grid.Children.Add(vibrateCheckBox);
            return grid;
        }

        private static GalrivanSeparator CreateSeparator(string visiblePath)
        {
            var separator = new GalrivanSeparator();
            separator.SetDynamicResource(VisualElement.StyleProperty, "YellowHorizontalRow");
            separator.SetBinding(VisualElement.IsVisibleProperty, visiblePath);
            return separator;
        }

        private static Label CreateInfoLabel(string automationId, string textPath, string visiblePath)
        {
            var label = new Label { AutomationId = automationId };
            label.SetBinding(Label.TextProperty, textPath);
            label.SetDynamicResource(VisualElement.StyleProperty, "HeadingLight");
            // With a null path the label keeps its own visibility, as the meter info labels do,
            // which are shown or hidden only through their parent meterInfo layout.
            if (visiblePath != null)
                label.SetBinding(VisualElement.IsVisibleProperty, visiblePath);
            return label;
        }

        private static Entry CreateInfoEntry(string automationId, string textPath, string enabledPath)
        {
            var entry = new Entry { AutomationId = automationId };
            entry.SetBinding(Entry.TextProperty, textPath);
            // Each field is editable only while its own AllowUpdate path is true.
            entry.SetBinding(VisualElement.IsEnabledProperty, enabledPath);
            return entry;
        }
        #endregion
    }
}
