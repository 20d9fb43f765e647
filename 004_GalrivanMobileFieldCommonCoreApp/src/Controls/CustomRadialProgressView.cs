/*
 * Holds the configuration of a radial progress view as bindable properties: a float range and
 * value, display and text styles, several colors and a flag that hides the label. No drawing or
 * validation happens here. Each public property reads or writes its backing BindableProperty
 * through GetValue and SetValue, so values from XAML, bindings or code all land in the same store.
 */
using Galrivan.Mobile.Common.Enumerations;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls
{
    public class CustomRadialProgressView : View //We needed to make custom developement due to all the restrictions we had in the Nuget.
    {
        /// <summary>
        /// The default is written as 0f rather than 0 because BindableProperty.Create rejects a
        /// default whose type differs from the declared return type, and an int literal is not a
        /// float.
        /// </summary>
        public static BindableProperty TextSizePercentProperty = BindableProperty.Create("TextSizePercent", typeof(float), typeof(CustomRadialProgressView), 0f);
        /// <summary>
        /// The (float)0 cast is there for the same reason. Minimum and Maximum share the default 0,
        /// so the range has zero width until one of them is set.
        /// </summary>
        public static BindableProperty MinimumProperty = BindableProperty.Create("Minimum", typeof(float), typeof(CustomRadialProgressView), (float)0);
        public static BindableProperty MaximumProperty = BindableProperty.Create("Maximum", typeof(float), typeof(CustomRadialProgressView), (float)0);
        public static BindableProperty ValueProperty = BindableProperty.Create("Value", typeof(float), typeof(CustomRadialProgressView), (float)0);

        /// <summary>
        /// Defaults to BackgroundDrawn here and, on the next line, to Percentage for the text
        /// style, so both enums have a defined value before anything is bound.
        /// </summary>
        public static BindableProperty RadialProgressViewStyleProperty = BindableProperty.Create("RadialProgressViewStyle", typeof(RadialProgressViewStyle), typeof(CustomRadialProgressView), RadialProgressViewStyle.BackgroundDrawn);
        public static BindableProperty RadialProgressTextStyleProperty = BindableProperty.Create("RadialProgressTextStyle", typeof(RadialProgressTextStyle), typeof(CustomRadialProgressView), RadialProgressTextStyle.Percentage);
        public static BindableProperty TextColorProperty = BindableProperty.Create("TextColor", typeof(Color), typeof(CustomRadialProgressView), default(Color));

        //Colores de UI
        public static BindableProperty BackInnerBorderColorProperty = BindableProperty.Create("BackInnerBorderColor", typeof(Color), typeof(CustomRadialProgressView), default(Color));
        public static BindableProperty BorderColorProperty = BindableProperty.Create("BorderColor", typeof(Color), typeof(CustomRadialProgressView), default(Color));
        public static BindableProperty ProgressColorProperty = BindableProperty.Create("ProgressColor", typeof(Color), typeof(CustomRadialProgressView), default(Color));
        /// <summary>
        /// Unlike the other colors, which default to default(Color), the circle background defaults
        /// to RGBA 0,0,0,0, a fully transparent color.
        /// </summary>
        public static BindableProperty CircleBackgroundColorProperty = BindableProperty.Create("CircleBackgroundColor", typeof(Color), typeof(CustomRadialProgressView), Color.FromRgba(0, 0, 0, 0));

        /// <summary>
        /// False by default, so the label is shown unless this is set.
        /// </summary>
        public static BindableProperty LabelHiddenProperty = BindableProperty.Create("LabelHidden", typeof(bool), typeof(CustomRadialProgressView), false);
    #region Getter/Setter methods

        public bool LabelHidden
        {
            get { return (bool)GetValue(LabelHiddenProperty); }
            set { SetValue(LabelHiddenProperty, value); }
        }

        public Color CircleBackgroundColor
        {
            get { return (Color)GetValue(CircleBackgroundColorProperty); }
            set { SetValue(CircleBackgroundColorProperty, value); }
        }

        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }

        public Color BorderColor
        {
            get { return (Color)GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }

        public Color BackInnerBorderColor
        {
            get { return (Color)GetValue(BackInnerBorderColorProperty); }
            set { SetValue(BackInnerBorderColorProperty, value); }
        }

        public Color ProgressColor
        {
            get { return (Color)GetValue(ProgressColorProperty); }
            set { SetValue(ProgressColorProperty, value); }
        }

        public float TextSizePercent
        {
            get { return (float)GetValue(TextSizePercentProperty); }
            set { SetValue(TextSizePercentProperty, value); }
        }

        public float Maximum
        {
            get { return (float)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public float Minimum
        {
            get { return (float)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        /// <summary>
        /// Value is stored as given; this class does no coercion against Minimum or Maximum.
        /// </summary>
        public float Value
        {
            get { return (float)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public RadialProgressViewStyle RadialProgressViewStyle
        {
            get { return (RadialProgressViewStyle)GetValue(RadialProgressViewStyleProperty); }
            set { SetValue(RadialProgressViewStyleProperty, value); }
        }

        public RadialProgressTextStyle RadialProgressTextStyle
        {
            get { return (RadialProgressTextStyle)GetValue(RadialProgressTextStyleProperty); }
            set { SetValue(RadialProgressTextStyleProperty, value); }
        }
    #endregion
    }
}
