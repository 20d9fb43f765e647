/*
 * Declares two enumerations of named options, one for the text style and one for the view style of
 * a radial progress view.
 */
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls
{
    public enum RadialProgressTextStyle
    {
        Number,
        Percentage
    }

    public enum RadialProgressViewStyle
    {
        Tiny,
        Small,
        Big,
        BackgroundDrawn,
        Thin,
        Thick,
        Progress,
        m1000,
        Gradient
    }
}
