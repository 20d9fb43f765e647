/*
 * Draws a CustomRadialProgressView with a RadialProgressView from the RadialProgress library. Each
 * element change builds a fresh native view from the element's range, style, colors and text
 * settings and keeps it in newView. Later property changes for Value, TextSizePercent and
 * ProgressColor are copied onto that view. The center label text comes from LabelTextDelegate.
 */
using System;
using Android.Graphics;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Field.Droid.Renderers;
using RadialProgress;
using Xamarin.Forms.Platform.Android;
using Color = Android.Graphics.Color;

[assembly: Xamarin.Forms.ExportRenderer(typeof(CustomRadialProgressView), typeof(RadialProgressRenderer))]
namespace Galrivan.Mobile.Field.Droid.Renderers
{
    public class RadialProgressRenderer : ViewRenderer<CustomRadialProgressView, RadialProgressView>
    {
        /// <summary>
        /// Must be set by OnElementChanged before any property change arrives, because
        /// OnElementPropertyChanged writes to it.
        /// </summary>
        RadialProgressView newView;
        public RadialProgressRenderer() { }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            try
            {
                if (e.PropertyName == CustomRadialProgressView.ValueProperty.PropertyName)
                {
                    newView.Value = Element.Value;
                }

                // Values outside 1 to 100 are ignored, and the view keeps its previous text size.
                if (e.PropertyName == CustomRadialProgressView.TextSizePercentProperty.PropertyName
                    && Element.TextSizePercent >= 1 && Element.TextSizePercent <= 100)
                {
                    newView.TextSizePercent = Element.TextSizePercent;
                }

                if (e.PropertyName == CustomRadialProgressView.ProgressColorProperty.PropertyName)
                {
                    newView.ProgressColor = Element.ProgressColor.ToAndroid();
                }

                base.OnElementPropertyChanged(sender, e);
            }
            catch (ObjectDisposedException)
            {
                // Clicking on a radial view causes circular logic crash.
            }
        }

        protected override void OnElementChanged(ElementChangedEventArgs<CustomRadialProgressView> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement == null)
            {
                return;
            }

            // A new native view is built on each element change.
            newView = new RadialProgressView(Context, Element.Minimum, Element.Maximum, (RadialProgress.RadialProgressViewStyle)Element.RadialProgressViewStyle, LabelTextDelegate)
            {
                Value = Element.Value,
                LabelHidden = Element.LabelHidden,
                ProgressColor = Element.ProgressColor.ToAndroid(),
                CircleBackgroundColor = Element.CircleBackgroundColor.ToAndroid(),
                TextColor = Element.TextColor.ToAndroid(),
                TextTypeface = Typeface.Default,
                TextSizePercent = Element.TextSizePercent
            };

            // Minimum, Maximum and the style are read only when the view is built, so later
            // changes to them take effect only after another element change.
            SetNativeControl(newView);
        }


        string LabelTextDelegate(float arg)
        {
            // The argument is multiplied by 100 and rounded by Convert.ToInt32, so an argument of
            // 0.37 gives 37, shown as 37 or 37% depending on the text style.
            int value = Convert.ToInt32(arg * 100);
            switch (Element.RadialProgressTextStyle)
            {
                case RadialProgressTextStyle.Number:
                    return value.ToString("D0");
                case RadialProgressTextStyle.Percentage:
                    return value.ToString("D0") + "%";
            }

            // Any other text style falls back to the plain number.
            return value.ToString("D0");
        }
    }
}
