/*
 * Holds the radio connection state and a reading flag, which only code in the same assembly can
 * create or update.
 */
using Galrivan.Mobile.Radio;
using Galrivan.Mobile.Radio.Diagnostics;

namespace Galrivan.Mobile.Radio.Communication.SRead
{
    public class RadioStatistics
    {
        internal RadioStatistics()
        {
        }

        public ConnectionState ConnectionState { get; internal set; }
        public bool IsReading { get; internal set; }
    }
}
