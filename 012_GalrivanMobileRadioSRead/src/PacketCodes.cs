namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>
    /// Endpoint base types of the two-way responses whose payloads are decoded differently: the
    /// Centron bridge carries CB1 multiplier/energy codes, Kentridge (AMR) registers send BCD
    /// readings.
    /// </summary>
    public enum BaseTypePulseCodeType
    {
        KentridgeBaseType = 0x03,
        Neptune2Base360BaseType = 0x0D,
        CentronBaseType = 0x0E,
    }

    /// <summary>
    /// Endpoint classes as the byte base type of a response (the same codes as BaseTypePulseCodeType).
    /// </summary>
    public static class EndpointClass
    {
        public const byte AMRClass = (byte)BaseTypePulseCodeType.KentridgeBaseType;
        public const byte CBClass = (byte)BaseTypePulseCodeType.CentronBaseType;
    }

    /// <summary>
    /// Register component types, in the extended type byte (presentation types start at 0xA0;
    /// the Sensus iCM-R is type 27 of the low five bits).
    /// </summary>
    public enum ComponentTypes
    {
        SensusIcmR = 27,
        PitCpl2w_KamstrupEncoderReadRegister = 0xA0,
    }

    /// <summary>Base types of the R300 check response.</summary>
    public enum R300BaseType : byte
    {
        VoltageLogger = 0x04,
        Meter = 0x0B,
    }

    /// <summary>Payload decode types of the leak sensor response.</summary>
    public enum DecodingType : byte
    {
        TwentyDayWindowOfLeakCounts = 0x08,
    }

    /// <summary>Payload type byte of a 100T CP read-immediate response.</summary>
    public enum ReadImmediateType : byte
    {
        IMMEDIATE_READ_TYPE = 0x01,
    }

    /// <summary>Uplink message numbers of the secure command responses: 0x1D carries a sub-command, 0x4B error data.</summary>
    public enum UplinkMessageType : byte
    {
        ExtendedIntervalData = 0x1D,
        CommandResponse = 0x4B,
    }

    /// <summary>Product codes, as the 4-bit ERT type of the product.</summary>
    public enum ProductID : byte
    {
        AMI = (int)EndpointType.AMI & 0x0F,
    }

    /// <summary>Field positions of the NMEA sentences (the comma-separated fields; 0 is the sentence type).</summary>
    public enum NMEAElementIdx
    {
        SentenceType = 0,
        RMC_LastKnownTime = 1,
        RMC_IsFixAvailable = 2,
        RMC_LatitudeDegrees = 3,
        RMC_LatitudeDirection = 4,
        RMC_LongitudeDegrees = 5,
        RMC_LongitudeDirection = 6,
        RMC_SpeedInMph = 7,
        RMC_HeadingInDegrees = 8,
        RMC_CurrentDate = 9,
        GGA_FixQuality = 6,
        GGA_NumberOfSatelites = 7,
        GGA_HDOP = 8,
        GGA_Altitude = 9,
    }

    /// <summary>Lengths in the "*hh" checksum suffix of an NMEA sentence.</summary>
    public enum NMEASuffixLength
    {
        CheckSumDelim = 1,
        ChecksumByteGroup = 2,
        CheckSumDelimGroup = 3,
    }
}
