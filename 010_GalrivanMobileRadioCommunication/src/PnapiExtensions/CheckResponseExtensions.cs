/*
 * Turns a CheckResponse into the raw byte packets a simulated endpoint sends back, choosing the
 * layout from a command number or from the method called. Every packet except SCM30 follows one
 * pattern: an optional 0xC0 marker, a six-byte header that starts with 0x69 and holds two length
 * bytes, the endpoint type, a big-endian endpoint id, the payload, zeroed digest and reserved
 * bytes, then a 16-bit CRC from Populate100sCrc and the closing marker. The CRC must be added
 * after every other byte except the closing marker, because it covers all bytes from the third
 * header byte up to that point. Null optional fields are sent as zero.
 */
using System.Collections.Generic;
using System.Linq;
using Galrivan.Mobile.Radio.Communication.SRead.CheckProgram;
using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Simulator.PnapiExtensions
{
    /// <summary>
    /// All members are static and keep no state, so each call builds and returns a new list that
    /// the caller owns.
    /// </summary>
    public static class CheckResponseExtensions
    {
        /// <summary>
        /// Added first and last when slipFramed is true, which moves every later index up by one;
        /// this is why the code uses pairs such as 2 : 1 and 3 : 2.
        /// </summary>
        private const byte FrameMarker = 0xC0;
        /// <summary>
        /// Caps the entries in one security-log packet, and sets the length bytes that the 0x08
        /// layout starts from before it trims them.
        /// </summary>
        private const int SecurityItemsPerResponse = 8;

        /// <summary>
        /// Used as a gate: most command layouts are built only when this or Is100G holds for the
        /// endpoint type.
        /// </summary>
        public static bool Is100W(this EndpointType endpointType)
        {
            return Pnapi.PnapiUtils.TYPE_ANY_100W((int) endpointType);
        }
        public static bool Is100G(this EndpointType endpointType)
        {
            return Pnapi.PnapiUtils.TYPE_ANY_100G((int) endpointType);
        }

        /// <summary>
        /// Casts to CheckResponse and uses the same layouts, so both response types produce
        /// identical bytes.
        /// </summary>
        public static List<byte> ToRawCmd(this ProgramResponse response,
            byte cmdNum,
            byte responseSetting,
            bool slipFramed = true)
  {
      return ToRawCmd((CheckResponse) response, cmdNum, responseSetting, slipFramed);
  }
        /// <summary>
        /// Returns the packet for cmdNum, or an empty list when cmdNum has no case or the endpoint
        /// type fails that case's check. responseSetting is read only by command 0x08.
        /// </summary>
        public static List<byte> ToRawCmd(this CheckResponse response,
               byte cmdNum,
               byte responseSetting,
               bool slipFramed = true)
        {
            // Stays empty unless a case below matches, so callers must treat an empty result as
            // "no packet".
            List<byte> pkt = new List<byte>();

            // In each case the payload begins with the command number itself, written just after
            // the endpoint id.
            switch (cmdNum)
            {
                // Configure - WM
                case 0x00:
                    // Only the low four bits of the endpoint type choose the layout, so 0x3C
                    // selects this branch (0x3C & 15 = 12). Values other than 12 or 11 produce no
                    // bytes.
                    if ((byte) ((byte)response.EndpointType & 15) == 12)
                    {
                        if (slipFramed)
                            pkt.Add(FrameMarker);
                        // The second header byte is the byte count after itself, and the fourth
                        // counts from the 0x4d byte onward, CRC included. Unframed, this packet is
                        // 24 bytes, so 24 - 2 = 22 (0x16) and 24 - 5 = 19 (0x13).
                        pkt.Add(0x69);
                        pkt.Add(0x16);
                        pkt.Add(0x1d);
                        pkt.Add(0x13);
                        pkt.Add(0x79);
                        pkt.Add(0x4d);
                        pkt.Add((byte) response.EndpointType);

                        // Most significant byte first: an id of 0x01020304 is sent as 01 02 03 04.
                        pkt.Add((byte) (response.EndpointId >> 24));
                        pkt.Add((byte) (response.EndpointId >> 16));
                        pkt.Add((byte) (response.EndpointId >> 8));
                        pkt.Add((byte) response.EndpointId);

                        pkt.Add(0x00);

                        // UtilityId is written as two bytes, high then low, and a null value
                        // becomes 00 00.
                        pkt.Add((byte) ((response.UtilityId ?? 0) >> 8));
                        pkt.Add((byte) (response.UtilityId ?? 0));

                        pkt.Add((byte) (((
                               ((byte) (response.LockType ?? 0) & 0x03) << 6
                             | ((byte) (response.TiltDebounce ?? 0) & 0x03) << 4
                             | ((byte) (response.Rollover ?? 0) & 0x03)    << 2
                             | ((byte) (response.EcrLatency ?? 0) & 0x03))))); //7-6 lock type, 5-4 tilt debounce, 3-2 LSW rollover, 1-0 latency

                        // CntRate fills bits 7-4. Bit 2 of Rollover, which the byte before has no
                        // room for, moves to bit 1 here: Rollover 6 gives 0b10 in bits 3-2 of the
                        // byte before and 1 in bit 1 here.
                        pkt.Add((byte) ((
                              ((byte) (response.CntRate ?? 0) & 0xF) << 4
                            | ((byte) (response.Rollover ?? 0) & 0x4) >> 1
                            | (byte) ((response.PressureComp ?? 0) & 0x010000) >> 17))); //trans2
                        // Bits 15-8 and then 7-0 of PressureComp follow, so 0x012345 is sent as 23
                        // 45.
                        pkt.Add((byte) (((response.PressureComp ?? 0) & 0x00ff00) >> 8));
                        pkt.Add((byte) ((response.PressureComp ?? 0) & 0x0000ff)); //2 bytes - pressure compensation value

                        // These four zero bytes still count in both length bytes and fall inside
                        // the CRC range.
                        pkt.Add(0); // frequency table digest
                        pkt.Add(0); // frequency table digest

                        pkt.Add(0); // reserved
                        pkt.Add(0); // reserved

                        // The skip of 3 when framed, or 2 when not, starts the CRC at the 0x1d
                        // byte. This leaves out the marker, the 0x69 byte and the first length
                        // byte. The CRC must be added before the closing marker so that the marker
                        // stays outside it.
                        Populate100sCrc(ref pkt, slipFramed ? 3 : 2);

                        if (slipFramed)
                            pkt.Add(FrameMarker);
                    }
                    else
                    if ((byte) ((byte)response.EndpointType & 15) == 11)
                    {
                        if (slipFramed)
                            pkt.Add(FrameMarker);
                        // 0x31 = 49 matches the 51-byte unframed packet this branch builds, and
                        // 0x2e = 46 is the count from the 0x4d byte onward.
                        pkt.Add(0x69);
                        pkt.Add(0x31);
                        pkt.Add(0x1d);
                        pkt.Add(0x2e);
                        pkt.Add(0xe8);
                        pkt.Add(0x4d);
                        pkt.Add((byte) response.EndpointType);

                        pkt.Add((byte) (response.EndpointId >> 24));
                        pkt.Add((byte) (response.EndpointId >> 16));
                        pkt.Add((byte) (response.EndpointId >> 8));
                        pkt.Add((byte) response.EndpointId);

                        pkt.Add(0x00);

                        pkt.Add((byte) ((response.UtilityId ?? 0) >> 8));
                        pkt.Add((byte) (response.UtilityId ?? 0));

                        // Only the low eight bits of EncoderDriverType are kept.
                        pkt.Add((byte) (response.EncoderDriverType ?? 0)); //encoder type

                        // InitialReading is sent as four bytes, most significant first, so 1000
                        // (0x3E8) becomes 00 00 03 E8.
                        pkt.Add((byte) ((response.InitialReading ?? 0) >> 24)); // encoder value 1
                        pkt.Add((byte) ((response.InitialReading ?? 0) >> 16)); // encoder value 2
                        pkt.Add((byte) ((response.InitialReading ?? 0) >>  8)); // encoder value 3
                        pkt.Add((byte) ((response.InitialReading ?? 0))      ); // encoder value 4

                        pkt.Add((byte) ((response.ApplicationField ?? 0) >> 8)); //SrApplicationField
                        pkt.Add((byte) (response.ApplicationField ?? 0));        //SrApplicationField

                        // A null ExternalAntenna counts as false.
                        byte ea = ( response.ExternalAntenna ?? false) ? (byte) 1 : (byte) 0;
                        // LockType fills bits 7-6, the antenna flag bit 5 and Prescaler bits 4-0.
                        // Lock 2, antenna on and prescaler 3 give 0x80 | 0x20 | 0x03 = 0xA3.
                        pkt.Add((byte) ((((byte) (response.LockType ?? 0) & 3) << 6) | (ea << 5) | ((byte) (response.Prescaler ?? 0) & 31)));

                        // This layout keeps three Rollover bits in bits 3-1 instead of splitting
                        // them across two bytes as the 12 layout does. Rollover 5 gives 0b1010 in
                        // the low nibble.
                        pkt.Add((byte) ((((byte) (response.CntRate ?? 0) & 0xF) << 4) | ((byte) ((response.Rollover ?? 0) & 7) << 1) | (byte) ((response.PressureComp ?? 0) & 0x010000) >> 17)); //trans2
                        pkt.Add((byte) (((response.PressureComp ?? 0) & 0x00ff00) >> 8));
                        pkt.Add((byte) ((response.PressureComp ?? 0) & 0x0000ff));

                        // CntSampleWidth fills bits 5-2 and CutOrientation bits 1-0, and higher
                        // bits of either are masked away; width 3 with orientation 1 gives 0x0D.
                        pkt.Add((byte) ((((byte) (response.CntSampleWidth ?? 0) & 0xF) << 2) | ((byte) (response.CutOrientation ?? 0) & 3)));

                        // Each 16-bit setting from here on is sent high byte then low byte.
                        // Periods and rates above 0xFFFF lose their upper bits.
                        pkt.Add((byte) (((response.CntSampleRate ?? 0) & 0xff00) >> 8));
                        pkt.Add((byte) ((response.CntSampleRate ?? 0)));

                        pkt.Add((byte) (((response.CutPeriod ?? 0) & 0xff00) >> 8));
                        pkt.Add((byte) ((response.CutPeriod ?? 0)));

                        // Threshold and single-byte settings keep only their low eight bits.
                        pkt.Add((byte) (response.CutThreshold ?? 0));

                        pkt.Add((byte) (((response.LeakPeriod ?? 0) & 0xff00) >> 8));
                        pkt.Add((byte) ((response.LeakPeriod ?? 0)));

                        pkt.Add((byte) (response.LeakThreshold ?? 0));

                        pkt.Add((byte) (((response.ReversePeriod ?? 0) & 0xff00) >> 8));
                        pkt.Add((byte) ((response.ReversePeriod ?? 0)));

                        pkt.Add((byte) (response.ReverseThreshold ?? 0));

                        // MobileHiPwrBup and the debounce counts below take one byte each.
                        pkt.Add((byte) (response.MobileHiPwrBup ?? 0));

                        pkt.Add((byte) (response.CntHiDebounce ?? 0));
                        pkt.Add((byte) (((response.HiDebounceSampleRate ?? 0) & 0xff00) >> 8));
                        pkt.Add((byte) ((response.HiDebounceSampleRate ?? 0)));

                        pkt.Add((byte) (response.CntLoDebounce ?? 0));
                        pkt.Add((byte) (((response.LoDebounceSampleRate ?? 0) & 0xff00) >> 8));
                        pkt.Add((byte) ((response.LoDebounceSampleRate ?? 0)));

                        // Last configured byte before the zeroed trailer; any field added above
                        // changes both length bytes.
                        pkt.Add((byte) (response.BatteryGaugeTripPoint ?? 0));

                        pkt.Add(0); // frequency table digest
                        pkt.Add(0); // frequency table digest

                        pkt.Add(0); // reserved
                        pkt.Add(0); // reserved

                        Populate100sCrc(ref pkt, slipFramed ? 3 : 2);

                        if (slipFramed)
                            pkt.Add(FrameMarker);
                    }
                    break;

                // Configure - RF
                case 0x01:
                    // RF configuration exists only for 100G or 100W endpoints, and any other type
                    // returns an empty list.
                    if (response.EndpointType.Is100G() || response.EndpointType.Is100W())
                    {
                        if (slipFramed)
                            pkt.Add(FrameMarker);
                        // 0x17 = 23 and 0x14 = 20 match the 25-byte unframed packet.
                        pkt.Add(0x69);
                        pkt.Add(0x17);
                        pkt.Add(0x1d);
                        pkt.Add(0x14);
                        pkt.Add(0x7b);
                        pkt.Add(0x4d);
                        pkt.Add((byte) response.EndpointType);
                        pkt.Add((byte) (response.EndpointId >> 24));
                        pkt.Add((byte) (response.EndpointId >> 16));
                        pkt.Add((byte) (response.EndpointId >> 8));
                        pkt.Add((byte) response.EndpointId);

                        pkt.Add(0x01);

                        // RfOutputPwr takes the high nibble and DefaultPktType the low nibble.
                        // Power 3 with packet type 0x12 gives 0x30 | 0x02 = 0x32, and power above
                        // 15 loses its upper bits when masked to a byte.
                        var width = (byte) ((((response.RfOutputPwr ?? 0) << 4) | ((response.DefaultPktType ?? 0) & 0x0F)) & 0xFF);
                        pkt.Add(width);
                        pkt.Add((byte) (response.BubbleUpPeriod ?? 0));
                        // RelativeTimeRef is written high byte then low byte.
                        pkt.Add((byte) (((response.RelativeTimeRef ?? 0) >> 8) & 0xFF));
                        pkt.Add((byte) ((response.RelativeTimeRef ?? 0) & 0xFF));
                        // The receive frequency and both half-band offsets take one byte each.
                        pkt.Add((byte) (response.DefPgmRxFreq ?? 0));
                        pkt.Add((byte) (response.LowerHalfBandOffset ?? 0));
                        pkt.Add((byte) (response.UpperHalfBandOffset ?? 0));

                        pkt.Add(0); // frequency table digest
                        pkt.Add(0); // frequency table digest

                        pkt.Add(0); // reserved
                        pkt.Add(0); // reserved

                        Populate100sCrc(ref pkt, slipFramed ? 3 : 2);

                        if (slipFramed)
                            pkt.Add(FrameMarker);
                    }
                    break;

                // Configure - NET
                case 0x02:
                    // NET configuration has one byte more on 100W endpoints, and the header below
                    // accounts for it.
                    if (response.EndpointType.Is100G() || response.EndpointType.Is100W())
                    {
                        if (slipFramed) pkt.Add(FrameMarker);
                        pkt.Add(0x69);
                        // The 0x19/0x1a, 0x16/0x17 and 0x75/0x72 pairs differ because of the extra
                        // LsBupConfigure byte. A 100G packet is 27 bytes unframed, so 27 - 2 = 25
                        // (0x19), and a 100W packet is 28 bytes (0x1a).
                        pkt.Add(!response.EndpointType.Is100W() ? (byte) 0x19 : (byte) 0x1a);
                        pkt.Add(0x1d);
                        pkt.Add(!response.EndpointType.Is100W() ? (byte) 0x16 : (byte) 0x17);
                        pkt.Add(!response.EndpointType.Is100W() ? (byte) 0x75 : (byte) 0x72);
                        pkt.Add(0x4d);
                        pkt.Add((byte) response.EndpointType);
                        pkt.Add((byte) (response.EndpointId >> 24));
                        pkt.Add((byte) (response.EndpointId >> 16));
                        pkt.Add((byte) (response.EndpointId >> 8));
                        pkt.Add((byte) response.EndpointId);

                        pkt.Add(0x02);
                        // NetConfigureField is written as two bytes, high then low.
                        pkt.Add((byte) ((response.NetConfigureField ?? 0) >> 8));
                        pkt.Add((byte) (response.NetConfigureField ?? 0));

                        // & binds tighter than |, so only NetBupSkip is masked; the byte cast then
                        // keeps the multiplier's low nibble in bits 7-4. Multiplier 2 with skip
                        // 0x13 gives 0x20 | 0x03 = 0x23.
                        var width = (byte) ((((response.NetBupMultiplier ?? 0) << 4) | ((response.NetBupSkip ?? 0)) & 0x0F));
                        pkt.Add(width);

                        // InitialReading is sent in four bytes, most significant first, as in the
                        // encoder layout.
                        pkt.Add((byte) ((response.InitialReading ?? 0) >> 24));
                        pkt.Add((byte) ((response.InitialReading ?? 0) >> 16));
                        pkt.Add((byte) ((response.InitialReading ?? 0) >>  8));
                        pkt.Add((byte) ((response.InitialReading ?? 0)      ));

                        pkt.Add((byte) (response.DftHour ?? 0));
                        pkt.Add((byte) (response.DftBupConfigure ?? 0));

                        // This byte must stay paired with the header choice above; otherwise the
                        // length bytes and the packet would disagree.
                        if (response.EndpointType.Is100W())
                            pkt.Add((byte) (response.LsBupConfigure ?? 0));

                        pkt.Add(0); // frequency table digest
                        pkt.Add(0); // frequency table digest

                        pkt.Add(0); // reserved
                        pkt.Add(0); // reserved

                        Populate100sCrc(ref pkt, slipFramed ? 3 : 2);

                        if (slipFramed)
                            pkt.Add(FrameMarker);
                    }
                    break;
                // The battery configuration layout, built only for 100G or 100W endpoints.
                case 0x05:
                    if (response.EndpointType.Is100G() || response.EndpointType.Is100W())
                    {
                        if (slipFramed) pkt.Add(FrameMarker);
                        // 0x19 = 25 matches the 27-byte unframed packet: 12 bytes of header and
                        // command, 10 battery bytes, four zero bytes and the CRC.
                        pkt.Add(0x69);
                        pkt.Add(0x19);
                        pkt.Add(0x1d);
                        pkt.Add(0x16);
                        pkt.Add(0x75);
                        pkt.Add(0x4d);
                        pkt.Add((byte) response.EndpointType);
                        pkt.Add((byte) (response.EndpointId >> 24));
                        pkt.Add((byte) (response.EndpointId >> 16));
                        pkt.Add((byte) (response.EndpointId >> 8));
                        pkt.Add((byte) response.EndpointId);

                        pkt.Add(0x05);
                        pkt.Add((byte) (response.BattThreshold ?? 0));
                        // BattConsRollover takes two bytes and BattCapacity takes four, each most
                        // significant first.
                        pkt.Add((byte) ((response.BattConsRollover ?? 0) >> 8));
                        pkt.Add((byte) (response.BattConsRollover ?? 0));
                        pkt.Add((byte) (response.BattBitsCleared ?? 0));
                        pkt.Add((byte) ((response.BattCapacity ?? 0) >> 24));
                        pkt.Add((byte) ((response.BattCapacity ?? 0) >> 16));
                        pkt.Add((byte) ((response.BattCapacity ?? 0) >>  8));
                        pkt.Add((byte) ((response.BattCapacity ?? 0)      ));
                        // BattModel fills bits 7-5 and BattLowThreshold bits 2-0, leaving bits 4-3
                        // zero. Model 2 with threshold 5 gives 0x40 | 0x05 = 0x45.
                        pkt.Add((byte) (((response.BattModel ?? 0) << 5) | ((response.BattLowThreshold ?? 0) & 7)));

                        pkt.Add(0); // frequency table digest
                        pkt.Add(0); // frequency table digest

                        pkt.Add(0); // reserved
                        pkt.Add(0); // reserved

                        Populate100sCrc(ref pkt, slipFramed ? 3 : 2);

                        if (slipFramed)
                            pkt.Add(FrameMarker);
                    }
                    break;
                // Layout 0x06, built only for 100G or 100W endpoints; it ends with a block of
                // zeroed frequency-table bytes.
                case 0x06:
                    if (response.EndpointType.Is100G() || response.EndpointType.Is100W())
                    {
                        if (slipFramed) pkt.Add(FrameMarker);
                        // 0x29 = 41 matches the 43-byte unframed packet, which includes the 15
                        // zeroed frequency-table bytes.
                        pkt.Add(0x69);
                        pkt.Add(0x29);
                        pkt.Add(0x1d);
                        pkt.Add(0x26);
                        pkt.Add(0xe5);
                        pkt.Add(0x4d);
                        pkt.Add((byte) response.EndpointType);
                        pkt.Add((byte) (response.EndpointId >> 24));
                        pkt.Add((byte) (response.EndpointId >> 16));
                        pkt.Add((byte) (response.EndpointId >> 8));
                        pkt.Add((byte) response.EndpointId);

                        pkt.Add(0x06);

                        // The settings in this layout are one byte each and keep only their low
                        // eight bits.
                        pkt.Add((byte) (response.DefaultPktType ?? 0));
                        pkt.Add((byte) (response.BubbleUpPeriod ?? 0));
                        pkt.Add((byte) ((response.NetBupSkip ?? 0) >> 8));
                        pkt.Add((byte) (response.LowerHalfBandOffset ?? 0));
                        pkt.Add((byte) (response.UpperHalfBandOffset ?? 0));
                        pkt.Add((byte) (response.DftBupConfigure ?? 0));
                        pkt.Add((byte) (response.HopConfiguration ?? 0));

                        pkt.Add(0); // reserved

                        // Fifteen zero bytes take the place of the frequency table, so the length
                        // bytes assume a fixed size.
                        pkt.AddRange(new byte[0x0f]); // frequency table

                        pkt.Add(0); // frequency table digest
                        pkt.Add(0); // frequency table digest
                        pkt.Add(0); // reserved
                        pkt.Add(0); // reserved
                        pkt.Add(0); // reserved
                        pkt.Add(0); // reserved

                        Populate100sCrc(ref pkt, slipFramed ? 3 : 2);

                        if (slipFramed)
                            pkt.Add(FrameMarker);
                    }
                    break;
                // Layout 0x07, built only for 100G or 100W endpoints, carries just two settings.
                case 0x07:
                    if (response.EndpointType.Is100G() || response.EndpointType.Is100W())
                    {
                        if (slipFramed) pkt.Add(FrameMarker);
                        // 0x12 = 18 matches the 20-byte unframed packet built from two one-byte
                        // settings.
                        pkt.Add(0x69);
                        pkt.Add(0x12);
                        pkt.Add(0x1d);
                        pkt.Add(0x0f);
                        pkt.Add(0xe5);
                        pkt.Add(0x4d);
                        pkt.Add((byte) response.EndpointType);
                        pkt.Add((byte) (response.EndpointId >> 24));
                        pkt.Add((byte) (response.EndpointId >> 16));
                        pkt.Add((byte) (response.EndpointId >> 8));
                        pkt.Add((byte) response.EndpointId);

                        pkt.Add(0x07);

                        pkt.Add((byte) (response.EpBehavior ?? 0));
                        pkt.Add((byte) (response.ExtBupPktType ?? 0));

                        pkt.Add(0); // frequency table digest
                        pkt.Add(0); // frequency table digest

                        pkt.Add(0); // reserved
                        pkt.Add(0); // reserved

                        Populate100sCrc(ref pkt, slipFramed ? 3 : 2);

                        if (slipFramed)
                            pkt.Add(FrameMarker);
                    }
                    break;
                // Program security log
                case 0x08:
                    // The security-log layout returns a window of log entries chosen by
                    // responseSetting, at ten bytes per entry.
                    if (response.EndpointType.Is100W() || response.EndpointType.Is100G())
                    {
                        if (slipFramed) pkt.Add(FrameMarker);
                        // 0x61 = 97 and 0x5e = 94 assume a full 99-byte packet with eight entries;
                        // both are trimmed below when fewer are sent.
                        pkt.Add(0x69);
                        pkt.Add(0x61);
                        pkt.Add(0x1d);
                        pkt.Add(0x5e);
                        pkt.Add(0xc8);
                        pkt.Add(0x4d);
                        pkt.Add((byte) response.EndpointType);
                        pkt.Add((byte) (response.EndpointId >> 24));
                        pkt.Add((byte) (response.EndpointId >> 16));
                        pkt.Add((byte) (response.EndpointId >> 8));
                        pkt.Add((byte) response.EndpointId);

                        pkt.Add(0x08);

                        // responseSetting is echoed back unchanged so the reader can match the
                        // window it asked for.
                        pkt.Add(responseSetting);

                        // The low nibble is the count, capped at 8, and the high nibble is the
                        // first index. 0x13 asks for entries 1 to 3, and 0x2A asks for 10 but
                        // sends entries 2 to 9.
                        var count = (byte)System.Math.Min(SecurityItemsPerResponse, (responseSetting & 15)); //3:0
                        var startIndex = (byte)(responseSetting >> 4);

                        int endIndex = (int) (startIndex + count);
                        // The loop runs count times, even past the end of the log, so the packet
                        // length depends only on count.
                        for (int i = startIndex; i < endIndex; i++)
                        {
                            // A null log, an index past the end or a null entry each produce a
                            // zero slot, which keeps every slot at exactly ten bytes.
                            if (response.SecurityLog != null && (i < response.SecurityLog.Count() && response.SecurityLog[i] != null))
                            {
                                var seclogArry = response.SecurityLog[i];

                                // Each entry has a four-byte timestamp and a four-byte tracking
                                // id, both most significant first, then one command-id byte and
                                // one response byte.
                                pkt.Add((byte) (seclogArry.Timestamp >> 24));
                                pkt.Add((byte) (seclogArry.Timestamp >> 16));
                                pkt.Add((byte) (seclogArry.Timestamp >>  8));
                                pkt.Add((byte) (seclogArry.Timestamp));

                                pkt.Add((byte) (seclogArry.TrackingId >> 24));
                                pkt.Add((byte) (seclogArry.TrackingId >> 16));
                                pkt.Add((byte) (seclogArry.TrackingId >>  8));
                                pkt.Add((byte) (seclogArry.TrackingId));

                                pkt.Add(seclogArry.CommandId);
                                pkt.Add(seclogArry.Response);
                            } else
                            {
                                // No event to report, populate ten-bytes of zeroes
                                pkt.AddRange(new byte[0x0a]);
                            }
                        }

                        // Both length bytes drop by ten for each slot below eight. With count 3
                        // they become 0x61 - 50 = 0x2F and 0x5e - 50 = 0x2C. This must happen
                        // before Populate100sCrc, because the second length byte lies inside the
                        // CRC range.
                        pkt[slipFramed ? 2 : 1] -= (byte) ((SecurityItemsPerResponse - count)*10);
                        pkt[slipFramed ? 4 : 3] -= (byte) ((SecurityItemsPerResponse - count) * 10);

                        pkt.Add(0); // frequency table digest
                        pkt.Add(0); // frequency table digest

                        pkt.Add(0); // reserved
                        pkt.Add(0); // reserved

                        Populate100sCrc(ref pkt, slipFramed ? 3 : 2);

                        if (slipFramed)
                            pkt.Add(FrameMarker);
                    }
                    break;

                // Program Security config
                case 0x09:
                    // The security-configuration layout carries a variable list of key ids after a
                    // flags word.
                    if (response.EndpointType.Is100G() || response.EndpointType.Is100W())
                    {
                        if (slipFramed) pkt.Add(FrameMarker);
                        // 0x16 and 0x13 are the lengths when no key id is present (24 bytes
                        // unframed); each key id found adds two.
                        pkt.Add(0x69);
                        pkt.Add(0x16);
                        pkt.Add(0x1d);
                        pkt.Add(0x13);
                        pkt.Add(0x55);
                        pkt.Add(0x4d);
                        pkt.Add((byte) response.EndpointType);
                        pkt.Add((byte) (response.EndpointId >> 24));
                        pkt.Add((byte) (response.EndpointId >> 16));
                        pkt.Add((byte) (response.EndpointId >> 8));
                        pkt.Add((byte) response.EndpointId);

                        pkt.Add((byte) 0x09);

                        // Four zero bytes come before the flags and four after the key list; they
                        // are part of the base length.
                        pkt.Add(0x00);
                        pkt.Add(0x00);
                        pkt.Add(0x00);
                        pkt.Add(0x00);

                        // A null SecurityState sends zero flags and no key ids.
                        pkt.Add((byte) ((response.SecurityState?.SecurityFlags ?? 0) >> 8));
                        pkt.Add((byte) (response.SecurityState?.SecurityFlags ?? 0));

                        // Counts how many key ids were written, from 0 to 8, so the length bytes
                        // can grow to match.
                        var count = (byte)0;
                        // Key ids are tested in a fixed order, and a null one is skipped without a
                        // placeholder, so the reader learns which ids are present only from their
                        // positions and count.
                        if (response.SecurityState?.KeyIdRevocation1 != null)
                        {
                            pkt.Add((byte) ((response.SecurityState.KeyIdRevocation1 ?? 0) >> 8));
                            pkt.Add((byte) (response.SecurityState.KeyIdRevocation1 ?? 0));
                            count += 1;
                        }

                        if (response.SecurityState?.KeyIdRevocation2 != null)
                        {
                            pkt.Add((byte) ((response.SecurityState.KeyIdRevocation2 ?? 0) >> 8));
                            pkt.Add((byte) (response.SecurityState.KeyIdRevocation2 ?? 0));
                            count += 1;
                        }

                        if (response.SecurityState?.KeyIdProgramming1 != null)
                        {
                            pkt.Add((byte) ((response.SecurityState.KeyIdProgramming1 ?? 0) >> 8));
                            pkt.Add((byte) (response.SecurityState.KeyIdProgramming1 ?? 0));
                            count += 1;
                        }

                        if (response.SecurityState?.KeyIdProgramming2 != null)
                        {
                            pkt.Add((byte) ((response.SecurityState.KeyIdProgramming2 ?? 0) >> 8));
                            pkt.Add((byte) (response.SecurityState.KeyIdProgramming2 ?? 0));
                            count += 1;
                        }

                        if (response.SecurityState?.KeyIdReading1 != null)
                        {
                            pkt.Add((byte) ((response.SecurityState.KeyIdReading1 ?? 0) >> 8));
                            pkt.Add((byte) (response.SecurityState.KeyIdReading1 ?? 0));
                            count += 1;
                        }

                        if (response.SecurityState?.KeyIdReading2 != null)
                        {
                            pkt.Add((byte) ((response.SecurityState.KeyIdReading2 ?? 0) >> 8));
                            pkt.Add((byte) (response.SecurityState.KeyIdReading2 ?? 0));
                            count += 1;
                        }

                        if (response.SecurityState?.KeyIdRecovery1 != null)
                        {
                            pkt.Add((byte) ((response.SecurityState.KeyIdRecovery1 ?? 0) >> 8));
                            pkt.Add((byte) (response.SecurityState.KeyIdRecovery1 ?? 0));
                            count += 1;
                        }

                        if (response.SecurityState?.KeyIdUtility != null)
                        {
                            pkt.Add((byte) ((response.SecurityState.KeyIdUtility ?? 0) >> 8));
                            pkt.Add((byte) (response.SecurityState.KeyIdUtility ?? 0));
                            count += 1;
                        }

                        pkt.Add(0x00);
                        pkt.Add(0x00);
                        pkt.Add(0x00);
                        pkt.Add(0x00);

                        // Adds two per key id, as the 0x08 case trims, and also before the CRC.
                        // With three keys, the bytes become 0x1C and 0x19.
                        pkt[slipFramed ? 2 : 1] += (byte)(count * 2);
                        pkt[slipFramed ? 4 : 3] += (byte)(count * 2);

                        Populate100sCrc(ref pkt, slipFramed ? 3 : 2);

                        if (slipFramed)
                            pkt.Add(FrameMarker);
                    }
                    break;
                // Geo-mode settings are sent only for 100W endpoints, not 100G.
                case 0x0f:
                    if (response.EndpointType.Is100W())
                    {
                        if (slipFramed) pkt.Add(FrameMarker);
                        // 0x22 = 34 matches the 36-byte unframed packet, which holds 18 geo bytes.
                        pkt.Add(0x69);
                        pkt.Add(0x22);
                        pkt.Add(0x1d);
                        pkt.Add(0x1f);
                        pkt.Add(0x7f);
                        pkt.Add(0x4d);
                        pkt.Add((byte) response.EndpointType);
                        pkt.Add((byte) (response.EndpointId >> 24));
                        pkt.Add((byte) (response.EndpointId >> 16));
                        pkt.Add((byte) (response.EndpointId >> 8));
                        pkt.Add((byte) response.EndpointId);

                        pkt.Add((byte) 0x0f);

                        // A null GeoModeInfo sends every geo field as zero, keeping the packet at
                        // full length.
                        pkt.Add(response.GeoModeInfo?.GeoModeStatus ?? 0);
                        pkt.Add(response.GeoModeInfo?.GeoAutoLossEnabled ?? 0);
                        pkt.Add(response.GeoModeInfo?.GeoBeaconPowerLevel ?? 0);
                        // Hours, time drift, max listen retries and lock-loss period take two
                        // bytes each, and the partner id takes four, all most significant first.
                        pkt.Add((byte) ((response.GeoModeInfo?.GeoAutoLossHours ?? 0) >> 8));
                        pkt.Add((byte) ((response.GeoModeInfo?.GeoAutoLossHours ?? 0)));
                        pkt.Add((byte) ((response.GeoModeInfo?.GeoPartnerId ?? 0) >> 24));
                        pkt.Add((byte) ((response.GeoModeInfo?.GeoPartnerId ?? 0) >> 16));
                        pkt.Add((byte) ((response.GeoModeInfo?.GeoPartnerId ?? 0) >>  8));
                        pkt.Add((byte) ((response.GeoModeInfo?.GeoPartnerId ?? 0)));
                        pkt.Add((byte) ((response.GeoModeInfo?.GeoTimeDrift ?? 0) >> 8));
                        pkt.Add((byte) ((response.GeoModeInfo?.GeoTimeDrift ?? 0)));
                        pkt.Add((byte) ((response.GeoModeInfo?.GeoLockLossCriteria ?? 0)));
                        pkt.Add((byte) ((response.GeoModeInfo?.GeoCrystalDrift ?? 0)));
                        pkt.Add((byte) ((response.GeoModeInfo?.GeoAcquisitionListenRetries ?? 0)));
                        pkt.Add((byte) ((response.GeoModeInfo?.GeoTimeMaxListenRetries ?? 0) >> 8));
                        pkt.Add((byte) ((response.GeoModeInfo?.GeoTimeMaxListenRetries ?? 0)));
                        pkt.Add((byte) ((response.GeoModeInfo?.GeoLockLossPeriod ?? 0) >> 8));
                        pkt.Add((byte) ((response.GeoModeInfo?.GeoLockLossPeriod ?? 0)));

                        pkt.Add(0); // frequency table digest
                        pkt.Add(0); // frequency table digest

                        pkt.Add(0); // reserved
                        pkt.Add(0); // reserved

                        Populate100sCrc(ref pkt, slipFramed ? 3 : 2);

                        if (slipFramed)
                            pkt.Add(FrameMarker);
                    }
                    break;
            }

            // Every case either builds a complete packet or adds nothing.
            return pkt;
        }

        /// <summary>
        /// Builds the consumption packet with no command number; the 0x73 and 0x11 header bytes
        /// stand where the configuration packets have a type byte and 0x4d.
        /// </summary>
        public static List<byte> ToEMIMO(this CheckResponse response, bool slipFramed = true)
        {
            List<byte> pkt = new List<byte>();

            // Only the low 32 bits of consumption are sent, so 0x1_0000_0005 goes out as 00 00 00
            // 05.
            long consumption = response.Consumption ?? 0;
            int tamperFlag = response.Tamper ?? 0;

            if (slipFramed)
                pkt.Add(FrameMarker);
            // 0x1d = 29 and 0x1a = 26 match the 31-byte unframed packet.
            pkt.Add(0x69);
            pkt.Add(0x1d);
            pkt.Add(0x1d);
            pkt.Add(0x1a);
            pkt.Add(0x73);
            pkt.Add(0x11);
            pkt.Add((byte)response.EndpointType);

            pkt.Add((byte)(response.EndpointId >> 24));
            pkt.Add((byte)(response.EndpointId >> 16));
            pkt.Add((byte)(response.EndpointId >> 8));
            pkt.Add((byte)response.EndpointId);

            pkt.Add((byte)(consumption >> 24));
            pkt.Add((byte)(consumption >> 16));
            pkt.Add((byte)(consumption >> 8));
            pkt.Add((byte)(consumption));

            // The fixed bytes 01 01 between the two consumption copies, and 00 01 after them, are
            // part of this layout.
            pkt.Add(0x01);
            pkt.Add(0x01);

            // The same consumption value is written a second time.
            pkt.Add((byte)(consumption >> 24));
            pkt.Add((byte)(consumption >> 16));
            pkt.Add((byte)(consumption >> 8));
            pkt.Add((byte)(consumption));

            pkt.Add(0x00);
            pkt.Add(0x01);

            // Tamper is sent as 16 bits, high byte first.
            pkt.Add((byte)(tamperFlag >> 8));
            pkt.Add((byte)(tamperFlag));

            pkt.Add(0); // frequency table digest
            pkt.Add(0); // frequency table digest

            pkt.Add(0); // reserved
            pkt.Add(0); // reserved

            Populate100sCrc(ref pkt, slipFramed ? 3 : 2);

            if (slipFramed)
                pkt.Add(FrameMarker);

            return pkt;
        }

        /// <summary>
        /// PeripheralRecord is read without a null check, so it must be set or this method throws.
        /// </summary>
        public static List<byte> ToPeripheralStatusResponse(this CheckResponse response, bool slipFramed = true)
        {
            List<byte> pkt = new List<byte>();

            if (slipFramed)
                pkt.Add(FrameMarker);
            // 0x12 = 18 and 0x0f = 15 match the 20-byte unframed packet.
            pkt.Add(0x69);
            pkt.Add(0x12);
            pkt.Add(0x1d);
            pkt.Add(0x0f);
            pkt.Add(0x0f);
            pkt.Add(0x7a);
            pkt.Add((byte)response.EndpointType);

            pkt.Add((byte)(response.EndpointId >> 24));
            pkt.Add((byte)(response.EndpointId >> 16));
            pkt.Add((byte)(response.EndpointId >> 8));
            pkt.Add((byte)response.EndpointId);

            pkt.Add((byte) response.PeripheralRecord.DataType);
            // LeakSensorCommunications fills the high nibble and LeakSensorEnable the low nibble.
            // 1 and 3 give 0x13.
            pkt.Add((byte) ((byte) (response.PeripheralRecord.LeakSensorCommunications << 4) | (byte) (response.PeripheralRecord.LeakSensorEnable & 0xF)));
            pkt.Add((byte) response.PeripheralRecord.LeakSensorModuleVer);

            // These four bytes are zero, as in the other layouts, but reserved comes before digest
            // here.
            pkt.Add(0); // reserved
            pkt.Add(0); // reserved
            pkt.Add(0); // frequency table digest
            pkt.Add(0); // frequency table digest

            Populate100sCrc(ref pkt, slipFramed ? 3 : 2);

            if (slipFramed)
                pkt.Add(FrameMarker);

            return pkt;
        }

        /// <summary>
        /// A shorter layout: a three-byte header with no 0x4d byte and no CRC, so it must not be
        /// checked the way the other packets are.
        /// </summary>
        public static List<byte> ToSCM30(this CheckResponse response, bool slipFramed = true)
        {
            List<byte> pkt = new List<byte>();

            long consumption = response.Consumption ?? 0;
            int tamperFlag = response.Tamper ?? 0;

            if (slipFramed)
                pkt.Add(FrameMarker);

            // 0x0e = 14 is the count of bytes after this one in the 16-byte unframed packet.
            pkt.Add(0x69);
            pkt.Add(0x0e);//PACKET_TYPE_SCM30
            pkt.Add(0x1e);

            pkt.Add((byte)response.EndpointType);
            pkt.Add((byte)(response.EndpointId >> 24));
            pkt.Add((byte)(response.EndpointId >> 16));
            pkt.Add((byte)(response.EndpointId >> 8));
            pkt.Add((byte)response.EndpointId);

            pkt.Add((byte)(consumption >> 24));
            pkt.Add((byte)(consumption >> 16));
            pkt.Add((byte)(consumption >> 8));
            pkt.Add((byte)(consumption));

            pkt.Add((byte)(tamperFlag >> 8));
            pkt.Add((byte)(tamperFlag));
            // The packet ends with the digest, and only the closing marker follows; no CRC is
            // added.
            pkt.Add(0); // frequency table digest
            pkt.Add(0); // frequency table digest

            if (slipFramed)
                pkt.Add(FrameMarker);

            return pkt;
        }
        /// <summary>
        /// Casts to CheckResponse so that program responses produce the same SCM30 bytes.
        /// </summary>
        public static List<byte> ToSCM30(this ProgramResponse response,
            bool slipFramed = true)
        {
          return ToSCM30((CheckResponse) response, slipFramed);
        }

        /// <summary>
        /// Appends a 16-bit CRC over pkt[skip] up to the current end, high byte first. It must run
        /// after the payload and before the closing marker.
        /// </summary>
        private static void Populate100sCrc(ref List<byte> pkt, int skip)
        {
            // The register starts at all ones and is inverted at the end. For an empty range this
            // gives 0xFFFF ^ 0xFFFF, so 00 00 is appended.
            ushort tCRC = 0xFFFF;
            for (var i = skip; i < pkt.Count(); i++)
            {
                // The ushort cast drops the bits CrcGen45 leaves above bit 15, keeping the
                // register 16 bits wide between bytes.
                tCRC = (ushort) CrcGen45(pkt[i], tCRC);
            }
            tCRC ^= 0xFFFF;
            // High byte first: a CRC of 0x1234 appends 12 then 34.
            pkt.Add((byte) (tCRC / 0x100));
            pkt.Add((byte) tCRC);
        }

        /// <summary>
        /// Bitwise check code with polynomial 0x6F63 over blen bits read from bp, starting at bit
        /// boffset, most significant bit of each byte first.
        /// </summary>
        private static ushort CreateCrc(byte[] bp, int boffset, int blen)
        {
            ushort polynomial = 0x6F63;
            // mask[k] selects bit k counted from the top of a byte. Offset 10 reads bp[1] & 0x20.
            var mask = new byte[] {0x80, 0x40, 0x20, 0x10, 0x08, 0x04, 0x02, 0x01};

            // Sixteen bits beyond blen are read from bp, so bp must hold boffset + blen + 16 bits
            // or the indexing goes past the end.
            blen += 16;
            ushort cs = 0;
            ushort d = 0;
            for (int i = 0; i < blen; ++i)
            {
                ushort m = 0;
                // The top bit of d is saved before the shift, and it decides whether the
                // polynomial is applied at this step.
                ushort a = (ushort) (d & 0x8000);
                d <<= 1;
                // read bit boffset of bp
                if ((bp[boffset/8] & mask[boffset%8]) != 0)
                    d += 1;
                if (a > 0)
                {
                    // m records whether the polynomial was applied, and cs shifts it in, so cs is
                    // built from those choices rather than taken from d.
                    m = polynomial;
                    d ^= polynomial;
                }
                cs <<= 1;
                cs ^= m;
                ++boffset;
            }
            return cs;
        }

        /// <summary>
        /// Folds one byte into a CRC register, most significant bit first, with polynomial 0x1021,
        /// and returns the updated register.
        /// </summary>
        private static uint CrcGen45(uint din, uint CrcResult)
        {
            uint nCrc = CrcResult;
            // The byte is xored into bits 15-8 so its top bit meets the bit-15 test first.
            nCrc ^= din << 8;
            for (uint i = 0; i < 8; i++)
            {
                // When bit 15 was set before the shift, the polynomial is xored in after it.
                uint nAccum = nCrc & 0x8000;
                nCrc <<= 1;
                if (nAccum > 0)
                {
                    nCrc ^= 0x1021;
                }
            }
            // Bits above 15 can remain set here, but they never feed back into the low 16 bits, so
            // the caller's ushort cast gives the correct value.
            return nCrc;
        }
    }
}
