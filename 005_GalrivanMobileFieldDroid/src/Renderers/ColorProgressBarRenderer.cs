/*
 * Tints an Android progress bar with the BarColor of a ColorProgressBar element. The tint is
 * applied once when the element is attached and again whenever BarColor changes. Both paths go
 * through UpdateBarColor, which reads the native Control and so needs it to exist.
 */
using System.ComponentModel;
using Android.Graphics;
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Field.Droid.Renderers;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(ColorProgressBar), typeof(ColorProgressBarRenderer))]
namespace Galrivan.Mobile.Field.Droid.Renderers
{
    /// <summary>
    /// Renderer to color the progress bar dynamically.
    /// </summary>
    public class ColorProgressBarRenderer : ProgressBarRenderer
    {
        #region methods

        /// <summary>
        /// Raises the element changed event.
        /// </summary>
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.ProgressBar> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement == null)
            {
                return;
            }

            // Skipped when no native control exists yet, since UpdateBarColor reads Control.
            if (this.Control != null)
            {
                this.UpdateBarColor();
            }
        }

        /// <summary>
        /// Raises the element property changed event.
        /// </summary>
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // event receive for element changed
            if (e.PropertyName == ColorProgressBar.BarColorProperty.PropertyName)
            {
                this.UpdateBarColor();
            }
        }

        void UpdateBarColor()
        {
            var element = this.Element as ColorProgressBar;

            if (element != null)
            {
                // SrcIn keeps each drawable's shape and alpha but replaces its color, so the
                // indeterminate and the determinate drawables both show BarColor.
                this.Control.IndeterminateDrawable.SetColorFilter(Xamarin.Forms.Platform.Android.ColorExtensions.ToAndroid(element.BarColor), PorterDuff.Mode.SrcIn);
                this.Control.ProgressDrawable.SetColorFilter(Xamarin.Forms.Platform.Android.ColorExtensions.ToAndroid(element.BarColor), PorterDuff.Mode.SrcIn);
            }
            // The minimum height is reset on every call, even when Element is not a
            // ColorProgressBar.
            this.Control.SetMinimumHeight(100);
        }
        #endregion methods
    }
}
