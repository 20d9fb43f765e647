/*
 * Android fast button renderer that hides the native control's vertical scroll bar after the base
 * renderer has set it up.
 */
using Android.Content;
using Xamarin.Forms.Platform.Android.FastRenderers;

namespace Galrivan.Mobile.Field.Droid.Renderers
{
    public class GalrivanMapNavigationButtonRenderer : ButtonRenderer
    {
        public GalrivanMapNavigationButtonRenderer(Context context) 
            : base(context)
        {
        }

        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Xamarin.Forms.Button> e)
        {
            base.OnElementChanged(e);

            // Skips this when the element is being detached or no native control exists yet.
            if (Control == null || e.NewElement == null)
                return;

            Control.VerticalScrollBarEnabled = false;
        }
    }
}
