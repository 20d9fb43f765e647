using System;

namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>
    /// Endpoint types. The low byte of a value is the type code sent on air: its low nibble is the
    /// 4-bit ERT type (the market bit masks of MarketTypeExtensions are indexed by it), its high
    /// nibble the subtype where a family tells its members apart by subtype. Bit 8 marks the 100
    /// series families, which send the same ERT types as the 40 series SCM endpoints. Values from
    /// 0x200 up are meter and module kinds of the route data that have no code of their own on air.
    /// </summary>
    public enum EndpointType
    {
        None = 0x00,

        // 40 series (SCM): the 4-bit ERT type
        Endpoint40E = 0x04,
        Endpoint45E = 0x05,
        Endpoint50ESS = 0x07,
        Endpoint40E_OEM = 0x08,
        Endpoint40W = 0x0B,
        Endpoint40G = 0x0C,
        Endpoint60W = 0x0D,
        Endpoint40SeriesErrorType15 = 0x0F,

        // 100G / 500G (SCM+, gas): ERT type 0, the AMI (Intelis) endpoints ERT type 0x0C
        Gas = 0x100,
        Endpoint500G = 0x110,
        Endpoint100GPhase2RD = 0x120,
        Endpoint500G_IoT = 0x130,
        Endpoint100GPhase4 = 0x140,
        Endpoint500GBase = 0x150,
        AMI = 0x10C,

        // 100W / 500W (SCM+, water): ERT type 0x0B, the subtype as in Endpoint100WSubtype
        Endpoint100W = 0x10B,
        Endpoint500W = 0x11B,
        Endpoint100W_LEAK = 0x14B,
        Endpoint500W_IoT = 0x15B,
        Endpoint100WPhase3 = 0x16B,
        Endpoint100WPhase3_LEAK = 0x18B,
        Endpoint100WPhase4 = 0x1AB,
        Endpoint100WPhase4_LEAK = 0x1CB,

        // 100T (T-BUP): ERT type 9 (telemetry), the CP (electric) kinds ERT type 4
        ChoiceConnect100T = 0x109,
        _100T = 0x149,
        ChoiceConnect100TCP = 0x104,
        Electric100TCP = 0x144,
        Electric200TCP = 0x164,

        // Centron bridge (two-way electric): ERT type 0x0E
        CentronBridge = 0x10E,

        // Kinds of the route data with no code on air
        Unknown = 0x200,
        Undefined,
        SRead1,
        SrXcvr,
        SrDialsOnly,
        SRXCVR2SealedLithium,
        SRXCVR2SealedSuperCap,
        SealedRev2,
        SealedRev3,
        SuperRev2,
        SuperRev3,
        SiEchoTransmitter,
        SiteScan,
        QRead,
        QTOU,
        TOU,
        Kwh,
        SZLTCNCR,
        C28,
        C50,
        C100,
        C180,
        D30,
        D50,
        D100,
        D180,
        M50,
        M100,
        M180,
        E650W50,
        E650W75,
        COMMERCIAL_W_W_E_CL_200_400_CL,
        CENTRON_AMR_MANUFACTURING,
        ContentionEventEndpoint,
        MaverickEChip,
        ChirpModule,
        ChirpWLPulse2WM,
        ChirpWLPulseWithEcho,
        ChirpWLPulseWithTamper,
        Transmit2WLPulseWithEcho,
        TransmitWLPulseWithTamper,
        TransmitWaterWithPresence,
        MiuTransmitterWL,
        MiuCTransmitterWL,
        SmartPointGas,
        SmartPointPulseOutputModule,
        SmartPointPulseWithNAN,
        SmartPointSolidStateElectric,
        SmartPointSolidStateWater,
        Himark,
        Ekster,
        EksterAmi,
        Ratino,
        e_Pulser,
        _100HUB,
        _100MR,
        _100MRX,
        _100NL,
    }

    public static class EndpointTypeExtensions
    {
        /// <summary>
        /// The market of the endpoint's ERT type, found in the market bit masks; kinds with no
        /// code on air are Unknown.
        /// </summary>
        public static MarketType ToMarketType(this EndpointType endpointType)
        {
            if (endpointType == EndpointType.None || (int)endpointType >= (int)EndpointType.Unknown)
            {
                return MarketType.Unknown;
            }
            int ertTypeBit = 1 << ((int)endpointType & 0x0F);
            foreach (MarketType marketType in new[] { MarketType.Gas, MarketType.Water, MarketType.Electric, MarketType.Telemetry })
            {
                if ((marketType.ToMarketTypeBitMask() & ertTypeBit) != 0)
                {
                    return marketType;
                }
            }
            return MarketType.Unknown;
        }
    }
}
