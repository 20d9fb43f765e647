/*
 * Renders a Label with the same asset symbol font as SymbolButtonRenderer, setting the typeface
 * only when the renderer first attaches to an element.
 */
using Android.Content;
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Xamarin.Forms.Platform.Android;
using AWidget = Android.Widget;

namespace Galrivan.Mobile.Field.Droid.Renderers
{
    public class SymbolLabelRenderer : Xamarin.Forms.Platform.Android.FastRenderers.LabelRenderer
    {
        private Context m_context;
        public SymbolLabelRenderer(Context context) : base(context)
        {
            m_context = context;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Label> e)
        {
            base.OnElementChanged(e);

            // OldElement is null only on first attach, so a reused renderer keeps the typeface it
            // already set.
            if (e.OldElement == null)
            {
                Control.Typeface = Android.Graphics.Typeface.CreateFromAsset(m_context.Assets, "LigatureSymbols-2.11.ttf");
            }
        }
    }
}
