/*
 * Holds the settings used to open a radio connection: name, port, buffer size, link type and
 * platform. The constructor stores the given values, sets a fixed nonzero buffer size and chooses
 * the link type from the platform id, then logs the final values. Every property except Platform
 * stays settable after construction.
 */
using Galrivan.Mobile.Radio;
using Galrivan.Mobile.Radio.Diagnostics;

namespace Galrivan.Mobile.Radio.Communication.SRead
{
    public class ChoiceConnectRadioSettings
    {
        private const string ModuleName = "ChoiceConnectRadioSettings";

        public ChoiceConnectRadioSettings(Platform platform, string name, string port)
        {
            Log.CallStart(ModuleName, ".ctor", "string, string");
            Name = name;
            Port = port;

            // A value of 0 will result in a radio error within PNAPI.
            BufferSize = 10000;

            // Bluetooth classic is the default for any platform other than Mrt. The Xr branch
            // below sets the same value again.
            CommunicationType = CommunicationType.BlueToothClassic;
            Platform = platform;

            // MRT settings
            if (platform.PlatformId == PlatformId.Mrt)
            {
                CommunicationType = CommunicationType.RS232;
            }
            else if (platform.PlatformId == PlatformId.Xr)
            {
                CommunicationType = CommunicationType.BlueToothClassic;
            }

            // This runs after the platform check, so the logged CommunicationType is the one
            // chosen above.
            Log.Information(ModuleName, () => string.Format("{0} Name: {1} Port: {2} BufferSize: {3}, CommunicationType: {4}",
                ModuleName, Name, Port, BufferSize, CommunicationType));
            Log.CallEnd(ModuleName, ".ctor", "string, string");
        }

        public Platform Platform { get; private set; }

        public string Name { get; set; }
        public string Port { get; set; }
        public int BufferSize { get; set; }

        public CommunicationType CommunicationType { get; set; }
    }
}
