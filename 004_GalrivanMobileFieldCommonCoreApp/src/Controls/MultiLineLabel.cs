/*
 * Label subclass that adds a bindable integer Lines property, defaulting to -1; nothing in this
 * class itself reads or applies the value.
 */
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls
{
    public class MultiLineLabel : Label
    {
        public MultiLineLabel()
        {
        }


        public int Lines
        {
            get { return (int)GetValue(LinesProperty); }
            set { SetValue(LinesProperty, value); }
        }
        /// <summary>
        /// The -1 default is passed as the property's default value when the bindable property is
        /// created below.
        /// </summary>
        private static int _defaultLineSetting = -1;
        public static readonly BindableProperty LinesProperty =
            BindableProperty.Create("Lines", typeof(int), typeof(MultiLineLabel), _defaultLineSetting);
    }
}
