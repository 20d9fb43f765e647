/*
 * Exposes two fixed named colors built from RGB bytes, each created anew on every read.
 */
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls
{
    public sealed class GalrivanColors
    {
        public static Color Yellow => Color.FromRgb(221, 221, 0);

        public static Color Orange => Color.FromRgb(255, 165, 0);
    }
}
