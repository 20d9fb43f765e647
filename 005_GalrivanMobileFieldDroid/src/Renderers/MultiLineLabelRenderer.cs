/*
 * Limits a MultiLineLabel under the Material visual to its Lines count and cuts off longer text
 * with a trailing ellipsis. A Lines value of -1 leaves the base label's layout untouched.
 */
using Android.Content;
using Android.Widget;
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Field.Droid.Renderers;
using Android.Text;

[assembly: Xamarin.Forms.ExportRenderer(typeof(MultiLineLabel), typeof(MultiLineLabelRenderer), new[] { typeof(Xamarin.Forms.VisualMarker.MaterialVisual) })]

namespace Galrivan.Mobile.Field.Droid.Renderers
{
    public class MultiLineLabelRenderer : Xamarin.Forms.Platform.Android.FastRenderers.LabelRenderer
    {
        Context m_context;
        public MultiLineLabelRenderer(Context context) : base(context)
        {
            m_context = context;
        }

        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Xamarin.Forms.Label> e)
        {
            base.OnElementChanged(e);

            MultiLineLabel multiLineLabel = (MultiLineLabel)Element;
            if (multiLineLabel != null && multiLineLabel.Lines != -1)
            {
                    Control.SetSingleLine(false);
                    // SetLines fixes the height to that many lines and SetMaxLines caps the text.
                    // For example, Lines = 2 gives a label two lines tall whose text past the
                    // second line ends in an ellipsis.
                    Control.SetLines(multiLineLabel.Lines);
                    Control.SetMaxLines(multiLineLabel.Lines);
                    Control.Ellipsize = TextUtils.TruncateAt.End;
                
            }
        }
    }
}
