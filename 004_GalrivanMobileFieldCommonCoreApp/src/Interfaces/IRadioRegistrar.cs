/*
 * Declares radio setup. It reports the platform, the simulator and whether GPS data is available,
 * creates or loads a simulator configuration, builds settings from a name and port, registers a
 * ChoiceConnectRadio from them, and closes the logger stream.
 */
using Galrivan.Mobile.Radio.Communication.SRead;
using Galrivan.Mobile.Radio;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Interfaces
{
    public interface IRadioRegistrar
    {
        Platform Platform { get; }

        string Simulator { get; }

        bool CreateSimulatorConfiguration();

        bool LoadSimulatorConfiguration();

        bool GPSDataAvailable { get; }

        ChoiceConnectRadioSettings BuildRadioSettings(string name, string port);

        ChoiceConnectRadio RegisterRadio(ChoiceConnectRadioSettings settings);

        void CloseLoggerStream();
    }
}
