using System;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls
{
    /// <summary>
    /// Progress bar which can be modified to have any color
    /// </summary>
    public class ColorProgressBar : ProgressBar
    {
        /// <summary>
        /// Defaults to default(Color), so a bar with no BarColor set has an unset colour value.
        /// </summary>
        public static BindableProperty BarColorProperty = BindableProperty.Create("BarColor", typeof(Color), typeof(ColorProgressBar), default(Color));
        public Color BarColor
        {
            get { return (Color)GetValue(BarColorProperty); }
            set { SetValue(BarColorProperty, value); }
        }
    }
}
