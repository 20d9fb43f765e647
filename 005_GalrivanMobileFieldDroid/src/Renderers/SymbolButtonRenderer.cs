/*
 * Draws a SymbolButton as an Android button whose text uses a symbol font loaded from the app's
 * assets. It keeps the text's placement in step with the control's two content-alignment
 * properties. The typeface is set once, on first attach, and gravity is recalculated whenever the
 * element or either alignment property changes. AlignmentHelper translates cross-platform
 * TextAlignment values into Android gravity flags, one method per axis, and the two results are
 * combined into a single gravity.
 */
using Android.Content;
using Android.Graphics;
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using System.ComponentModel;
using Xamarin.Forms.Platform.Android;
using AWidget = Android.Widget;

namespace Galrivan.Mobile.Field.Droid.Renderers
{
    public class SymbolButtonRenderer : Xamarin.Forms.Platform.Android.FastRenderers.ButtonRenderer
    {
        /// <summary>
        /// Kept from construction because the Assets needed to load the font come from this
        /// context.
        /// </summary>
        private Context m_context;
        public SymbolButtonRenderer(Context context) : base(context)
        {
            m_context = context;
        }

        /// <summary>
        /// Hides the base Element with a typed view. The cast throws if the renderer is attached to
        /// a Button that is not a SymbolButton.
        /// </summary>
        public new SymbolButton Element => (SymbolButton)base.Element;

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Button> e)
        {
            base.OnElementChanged(e);

            // OldElement is null only on the first attach, so the font is loaded once. A renderer
            // reused for another element keeps its existing typeface.
            if (e.OldElement == null)
            {
                ((AWidget.TextView)Control).Typeface = Android.Graphics.Typeface.CreateFromAsset(m_context.Assets, "LigatureSymbols-2.11.ttf");
            }

            // Runs on every element change, so a newly attached element's alignment is applied at
            // once.
            SetTextAlignment();
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // Other property changes are left to the base renderer. Only the two alignment
            // properties require a gravity update.
            if (e.PropertyName == SymbolButton.HorizontalContentAlignmentProperty.PropertyName ||
                e.PropertyName == SymbolButton.VerticalContentAlignmentProperty.PropertyName)
            {
                SetTextAlignment();
            }
        }

        /// <summary>
        /// The two axis flags are ORed together: HorizontalContentAlignment End with
        /// VerticalContentAlignment Center gives Right | CenterVertical. An unsupported value on
        /// either axis makes this call throw.
        /// </summary>
        public void SetTextAlignment()
        {
            ((AWidget.TextView)Control).Gravity = Element.HorizontalContentAlignment.ToDroidHorizontalGravity() | Element.VerticalContentAlignment.ToDroidVerticalGravity();
        }
    }

    public static class AlignmentHelper
    {
        /// <summary>
        /// Uses absolute Left and Right rather than Start and End gravity, so placement does not
        /// mirror in right-to-left layouts.
        /// </summary>
        public static Android.Views.GravityFlags ToDroidHorizontalGravity(this Xamarin.Forms.TextAlignment alignment)
        {
            switch (alignment)
            {
                case Xamarin.Forms.TextAlignment.Center:
                    {
                        return Android.Views.GravityFlags.CenterHorizontal;
                    }
                case Xamarin.Forms.TextAlignment.End:
                    {
                        return Android.Views.GravityFlags.Right;
                    }
                case Xamarin.Forms.TextAlignment.Start:
                    {
                        return Android.Views.GravityFlags.Left;
                    }
                default:
                    {
                        // Any TextAlignment value other than the three handled throws, with the
                        // value's name as the message.
                        throw new System.InvalidOperationException(alignment.ToString());
                    }
            }
        }

        /// <summary>
        /// On the vertical axis, Start is the top and End is the bottom.
        /// </summary>
        public static Android.Views.GravityFlags ToDroidVerticalGravity(this Xamarin.Forms.TextAlignment alignment)
        {
            switch (alignment)
            {
                case Xamarin.Forms.TextAlignment.Center:
                    {
                        return Android.Views.GravityFlags.CenterVertical;
                    }
                case Xamarin.Forms.TextAlignment.End:
                    {
                        return Android.Views.GravityFlags.Bottom;
                    }
                case Xamarin.Forms.TextAlignment.Start:
                    {
                        return Android.Views.GravityFlags.Top;
                    }
                default:
                    {
                        throw new System.InvalidOperationException(alignment.ToString());
                    }
            }
        }
    }
}
