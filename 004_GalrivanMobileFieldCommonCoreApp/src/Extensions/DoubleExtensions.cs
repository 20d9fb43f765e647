/*
 * Unpacks degrees-and-minutes packed as DDDMM.mmm into decimal degrees: 4807.038 gives 48 +
 * 7.038/60 ≈ 48.1173.
 */
namespace Galrivan.Mobile.Field.Common.CoreApplication.Extensions
{
    public static class DoubleExtensions
    {
        public static double ToDecimalDegrees(this double source)
        {
            var deg = (int)(source / 100);
            var min = (source - (deg * 100)) / 60;

            return deg + min;
        }
    }
}
