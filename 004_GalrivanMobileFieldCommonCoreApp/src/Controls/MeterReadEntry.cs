using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls
{
    /// <summary>
    /// Represents the meter read entry, based on the Xamarin Forms Label control.
    /// </summary>
    public class MeterReadEntry : Label
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public MeterReadEntry()
        {
        }
    }
}
