// Stand-in for the RadialProgress component's RadialProgressView: a value between min and max and the label
// text its delegate makes from the fraction done.
using System;
using Android.Content;
using Android.Graphics;

namespace RadialProgress
{
    /// <summary>The view's styles, in the order of the app's own (CustomRadialProgressView's) styles.</summary>
    public enum RadialProgressViewStyle { Tiny, Small, Big, BackgroundDrawn, Thin, Thick, Progress, m1000, Gradient }

    public class RadialProgressView : Android.Views.View
    {
        readonly float m_Min, m_Max;
        readonly Func<float, string> m_LabelText;
        float m_Value;

        public RadialProgressView(Context context, float min = 0, float max = 100, RadialProgressViewStyle progressType = RadialProgressViewStyle.Big, Func<float, string> labelTextFunc = null)
            : base(context)
        {
            m_Min = min; m_Max = max; ProgressType = progressType; m_LabelText = labelTextFunc;
        }

        public RadialProgressViewStyle ProgressType { get; }
        public float Value { get => m_Value; set => m_Value = Math.Max(m_Min, Math.Min(m_Max, value)); }
        public bool LabelHidden { get; set; }
        public Color ProgressColor { get; set; }
        public Color CircleBackgroundColor { get; set; }
        public Color TextColor { get; set; }
        public Typeface TextTypeface { get; set; }
        public float TextSizePercent { get; set; }

        /// <summary>The text shown in the middle (empty when hidden).</summary>
        public string LabelText
        {
            get
            {
                if (LabelHidden) return "";
                float fraction = m_Max > m_Min ? (m_Value - m_Min) / (m_Max - m_Min) : 0;
                return m_LabelText != null ? m_LabelText(fraction) : ((int)Math.Round(fraction * 100)) + "%";
            }
        }
    }
}
