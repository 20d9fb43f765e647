/*
 * Declares reading the current CultureInfo and setting the locale from a given one.
 */
using System.Globalization;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Interfaces
{
    public interface ILocalize
    {
        CultureInfo GetCurrentCultureInfo();

        void SetLocale(CultureInfo ci);
    }
}
