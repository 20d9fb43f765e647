/*
 * Lists the sub-command codes of a Check118 request, each naming a block of parameters or a log to
 * read back. Code 10 has no member, so 11 follows 9, and casting 10 gives an unnamed value.
 */
namespace Galrivan.Mobile.Radio.SRead
{
    public enum Check118SubCommand : int
    {
        LegacyERTParameters = 0,
        _100SCommunicationParameters = 1,
        _100SConfigurationParameters = 2,
        _100SPeripheralGasDisconnect = 3,
        _100SPeripheralLeakSensor = 4,
        BatteryParameters = 5,
        _100SHopTableParameters = 6,
        FixedNetworkConfiguration = 7,
        SecureCommandLog = 8,
        SecurityKeyState = 9,
        HistoricalDemandResetData = 11,
        OperationalModeSwitchoverLog = 12,
        GGRDEventLog = 13,
        CPEventLog = 14,
        GeomodeParameters = 15,
        _500SFaultData = 16,
        _500SEncoderData = 17,
        IntelisGasMeterData = 18,
        _500SFaultDataAndResetCounter = 19,
    }
}
