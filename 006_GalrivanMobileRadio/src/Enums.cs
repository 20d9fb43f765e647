using System.ComponentModel;

namespace Galrivan.Mobile.Radio
{
    /// <summary>
    /// Values are bit flags matching the serial-port error codes, so several may be combined.
    /// </summary>
    public enum SerialPortError
    {
        RXOver = 0x1, // RXOver - Input buffer overflow - There is no room in the receive buffer, or a character is received after the end - of - file(EOF) character.
        Overrun = 0x2, // Overrun - Character buffer overrun   A character was not read from the hardware before the next character arrived and was lost.
        RXParity = 0x4, // Parity	Problem with the parity setting.
        Frame = 0x8, // Frame - Hardware framing error  A character was received but contained a hardware error, such as an incorrect number of stop bits.
        TXFull = 0x100, // TXFull	Application tried to transmit a character, but the output buffer was full.
    }

    /// <summary>
    /// Values are the raw packet type codes, so they must not be renumbered.
    /// </summary>
    public enum PacketType
    {
        /// <summary>
        /// Description attributes hold resource keys for display text, not the text itself.
        /// </summary>
        [Description("PacketType_Unknown")]
        Unknown = 0x00,
        [Description("PacketType_Scm")]
        Scm = 0x80,
        /// <summary>
        /// High-power SCM, as the endpoint check reports the SCM kind it sends.
        /// </summary>
        [Description("PacketType_HighPower_Scm")]
        HighPower_Scm = 0x81,
        [Description("PacketType_Scm_Plus")]
        Scm_Plus = 0x8A,
        [Description("PacketType_T_BUP")]
        T_BUP = 0xA5,
        [Description("PacketType_Secure_Scm_Plus")]
        Secure_Scm_Plus = 0x94,
        [Description("PacketType_Secure_T_BUP")]
        Secure_T_BUP = 0xA7,
        [Description("PacketType_Beacon500S")]
        Beacon500S = 0xAA,
        [Description("PacketType_Beacon500S_BadCRC")]
        Beacon500S_BadCRC = 0xAB,
        [Description("PacketType_GalrivanAccessResponse")]
        GalrivanAccessResponse = 0xAC,
        /// <summary>
        /// Unauthenticated_Scm_Plus is distinct from Secure_Scm_Plus; the helpers in
        /// PacketTypeExtension depend on these exact groupings.
        /// </summary>
        [Description("PacketType_Unauthenticated_Scm_Plus")]
        Unauthenticated_Scm_Plus = 0x9A,
        [Description("PacketType_Unauthenticated_T_BUP")]
        Unauthenticated_T_BUP = 0xA9,
        [Description("PacketType_T25")]
        T25 = 0x82,
        [Description("PacketType_Secure_T25")]
        Secure_T25 = 0x98,
        [Description("PacketType_Unauthenticated_T25")]
        Unauthenticated_T25 = 0x9C,
        /// <summary>
        /// ERT v3 and the IP radio packet families; their codes follow the bubble-up codes.
        /// </summary>
        [Description("PacketType_ERTv3")]
        ERTv3 = 0xB0,
        [Description("PacketType_RawIP")]
        RawIP = 0xB1,
        [Description("PacketType_SecureRawIP")]
        SecureRawIP = 0xB2,
        [Description("PacketType_BadAuthorizationRawIP")]
        BadAuthorizationRawIP = 0xB3,
        [Description("PacketType_OptionsConfigurationRadioIP")]
        OptionsConfigurationRadioIP = 0xB4,
        [Description("PacketType_SecureOptionsConfigurationRadioIP")]
        SecureOptionsConfigurationRadioIP = 0xB5,
        [Description("PacketType_BadAuthorizationOptionsConfigurationRadioIP")]
        BadAuthorizationOptionsConfigurationRadioIP = 0xB6,
        /// <summary>
        /// Reads of an invalid endpoint or module, as the app's walk-by formatting tells them
        /// apart; above the byte range, so no raw packet code can take them.
        /// </summary>
        [Description("PacketType_InvalidEndpoint")]
        InvalidEndpoint = 0x100,
        [Description("PacketType_InvalidModule")]
        InvalidModule = 0x101,
        /// <summary>
        /// Two-way security exchanges (nonce update, forget-me) as the app's tamper check tells
        /// them apart; above the byte range like the two above.
        /// </summary>
        [Description("PacketType_UpdateNonce")]
        UpdateNonce = 0x102,
        [Description("PacketType_ForgetMe")]
        ForgetMe = 0x103
    }

    public enum Protocol
    {
        Unknown = 0,
        SRead = 1
    }
}
