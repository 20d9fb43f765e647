/*
 * Maps CustomLabel to a fast label renderer, and MultiLineLabel too when it uses the Material
 * visual. Its overrides only call through to the base LabelRenderer, so these labels render as
 * standard labels do.
 */
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Android.Content;
using Android.Widget;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(CustomLabel), typeof(Galrivan.Mobile.Field.Droid.Renderers.CustomLabelRenderer))]
[assembly: Xamarin.Forms.ExportRenderer(typeof(MultiLineLabel), typeof(Galrivan.Mobile.Field.Droid.Renderers.CustomLabelRenderer), new[] { typeof(Xamarin.Forms.VisualMarker.MaterialVisual) })]

namespace Galrivan.Mobile.Field.Droid.Renderers
{
    public class CustomLabelRenderer : Xamarin.Forms.Platform.Android.FastRenderers.LabelRenderer
    {
        /// <summary>
        /// Only forwards the Android context to the base renderer.
        /// </summary>
        public CustomLabelRenderer(Context context) : base(context)
        {

        }

        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Xamarin.Forms.Label> e)
        {
            base.OnElementChanged(e);

            //Remember you can ONLY inherit from 1 NATIVE ANDROID LAYOUT at a time.
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
    }
}
