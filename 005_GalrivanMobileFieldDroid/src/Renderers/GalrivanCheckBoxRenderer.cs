/*
 * Backs a GalrivanCheckBox with a native Android CheckBox and keeps the two in step both ways.
 * Element changes set the native checked state and text, and taps write the native state back to
 * the element. The label shows CheckedText or UncheckedText depending on Checked, so it is
 * recomputed whenever either text or the checked state changes.
 */
using System.ComponentModel;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Widget;
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Field.Droid.Renderers;
using Xamarin.Forms.Platform.Android;
using Android.Graphics;

[assembly: Xamarin.Forms.ExportRenderer(typeof(GalrivanCheckBox), typeof(GalrivanCheckBoxRenderer))]

namespace Galrivan.Mobile.Field.Droid.Renderers
{
    public class GalrivanCheckBoxRenderer : ViewRenderer<GalrivanCheckBox, CheckBox>
    {
        private ColorStateList defaultTextColor;

        public GalrivanCheckBoxRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<GalrivanCheckBox> e)
        {
            base.OnElementChanged(e);

            // The native CheckBox is created, and its handler attached, only once per renderer;
            // later element changes reuse it.
            if (Control == null)
            {
                // Instantiate the native control and assign it to the Control property
                var checkbox = new CheckBox(Context);
                checkbox.CheckedChange += CheckBoxCheckedChange;
                //before we alter the app wide color pallet, store off the default value.
                defaultTextColor = checkbox.TextColors;

                SetNativeControl(checkbox);
            }
            
            // When the element is detached there is nothing to copy onto the control.
            if (e.NewElement == null)
            {
                return;
            }

            //Set the initial value.
            Control.Text = e.NewElement.Checked ? e.NewElement.CheckedText : e.NewElement.UncheckedText;
            Control.Checked = e.NewElement.Checked;

        }


        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            switch (e.PropertyName)
            {
                // Property names are matched as literal strings, so they must equal the element's
                // property names exactly.
                case "Checked":
                    Control.Text = Element.Checked ? Element.CheckedText : Element.UncheckedText;
                    //This is needed if the user prop is set after the user interacts with the check box
                    Control.Checked = Element.Checked;
                    break;
                case "IsBold":
                    break;
                case "CheckedText":
                case "UncheckedText":
                    Control.Text = Element.Checked ? Element.CheckedText : Element.UncheckedText;
                    break;
            }
        }

        private void CheckBoxCheckedChange(object sender, CheckBox.CheckedChangeEventArgs e)
        {
            // Writing Checked back may return through OnElementPropertyChanged as a Checked
            // change, which re-applies the same value and refreshes the text.
            Element.Checked = e.IsChecked;
        }
    }
}
