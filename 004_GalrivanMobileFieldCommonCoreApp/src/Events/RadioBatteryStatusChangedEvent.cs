/*
 * Pairs a battery percentage with a radio connection state, both set by the constructor yet still
 * publicly settable. The percentage is a nullable byte, so it may be absent, and no range is
 * enforced here.
 */
using Galrivan.Mobile.Radio;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Events
{
    public class RadioBatteryStatusChangedEvent
    {
        public RadioBatteryStatusChangedEvent(byte? batteryPercentage, ConnectionState radioConnectionState)
        {
            BatteryPercentage = batteryPercentage;
            RadioConnectionState = radioConnectionState;
        }
        public byte? BatteryPercentage { get; set; }

        public ConnectionState RadioConnectionState { get; set; }
    }
}
