/*
 * Serializes a command response whose layout is chosen first by UplinkMessageNum and then by
 * IsSecureFormat. Message 0x1D writes a fixed header, the tracking id, sub-command, error code and
 * a trailing 32-bit time reference. Any other number builds its header from a length byte that
 * grows with ErrorInfoData. It then writes the tracking id, error code and downlink number,
 * followed by that data. Secure layouts add a 32-bit time reference after the endpoint id and a
 * CBC-MAC slot, and every branch ends with the zero CRC fields and the diagnostic trailer.
 */
using System;

using Galrivan.Mobile.Radio.SRead;
using Galrivan.Mobile.Pnapi;

namespace Galrivan.Mobile.Radio.Communication.SRead.Simulator.PacketBuilders
{
    public class SecureCommandRespPktBuilder :
        PacketBuilder<SecureCommandResponsePacket>
    {
        public SecureCommandRespPktBuilder()
        {
            this.ErrorInfoData = null;
        }

        public SecureCommandRespPktBuilder(EndpointType endpointType, byte subtype) : base(endpointType, subtype)
        {
            this.ErrorInfoData = null;
        }

        #region Properties
        public PassFailErrorCode PassFailCode { get; set; }

        public byte DownlinkMessageNum { get; set; }

        public byte UplinkMessageNum { get; set; }

        public byte SubCommandNum { get; set; }

        public UInt32 TrackingID { get; set; }

        /// <summary>
        /// Optional: null, as both constructors set it, leaves out the trailing bytes and the
        /// length increase; an empty array changes neither.
        /// </summary>
        public byte[] ErrorInfoData { get; set; }

        public PNAPI_INDEXES_INTELISGAS_REC PNAPI_INDEXES_INTELISGAS_REC { get; set; }

        public PNAPI_PERIPH_INTELISGAS_REC PNAPI_PERIPH_INTELISGAS_REC { get; set; }
        #endregion

        protected override void BuildPacketData(PacketBuilder<SecureCommandResponsePacket> builder)
        {
            // 0x1D is both the branch selector and the last byte of this branch's fixed header;
            // here SubCommandNum is written before PassFailCode.
            if (UplinkMessageNum == 0x1D)
            {
                if (IsSecureFormat)
                {
                    // After the id, the secure header appends the 32-bit time reference and a
                    // 16-bit zero, while the plain one appends a single zero byte.
                    builder.Append(new byte[] { 0x30, 0x98, 0x5D, 0x20, 0x00, 0x1D }).
                        AppendEndpointType(EndpointType, Subtype).AppendEndpointId(EndpointId).
                        AppendTimeReference32(EndpointTime).Append((UInt16)0);
                }
                else
                {
                    builder.Append(new byte[] { 0x27, 0x82, 0x1D, 0x17, 0x00, 0x1D }).
                        AppendEndpointType(EndpointType, Subtype).AppendEndpointId(EndpointId).
                        Append(0);
                }
                // EndpointTime is written again here as a 32-bit reference in both layouts, so the
                // secure layout carries it twice.
                builder.Append(this.TrackingID).
                        Append((byte)this.SubCommandNum).
                        Append((byte)this.PassFailCode).
                        AppendTimeReference32(EndpointTime);
                    
            }
            else
            {
                // The length byte starts at 0x13 (plain) or 0x1C (secure) and grows by
                // ErrorInfoData.Length; the first header byte is that length plus 16. Five bytes
                // of error info give 0x18 and 0x28 plain, 0x21 and 0x31 secure. The byte casts
                // wrap, so totals above 255 roll over.
                byte securePacketLength = 0x13;
                if (IsSecureFormat)
                {
                    
                    securePacketLength = 0x1C;
                    if (ErrorInfoData != null)
                    {
                        securePacketLength += (byte)ErrorInfoData.Length;
                    }
                    builder.Append(new byte[] { (byte)(securePacketLength + 16), 0x98, 0x5D, securePacketLength, 0x00, UplinkMessageNum }).
                        AppendEndpointType(EndpointType, Subtype).AppendEndpointId(EndpointId).
                        AppendTimeReference32(EndpointTime).Append(0);
                }
                else
                {
                    if (ErrorInfoData != null)
                    {
                        securePacketLength += (byte)ErrorInfoData.Length;
                    }
                    builder.Append(new byte[] { (byte)(securePacketLength + 16), 0x82, 0x1D, securePacketLength, 0x00, UplinkMessageNum }).
                        AppendEndpointType(EndpointType, Subtype).AppendEndpointId(EndpointId);
                }
                
                // secure packet data
                builder.Append(0).
                    Append(this.TrackingID).
                    Append((byte)this.PassFailCode).
                    Append(this.DownlinkMessageNum);
                   
                // The error info goes last in the body, after a zero byte, the big-endian tracking
                // id, the error code and the downlink number, and ahead of the MAC and CRC slots.
                if (ErrorInfoData != null)
                {
                    builder.Append(ErrorInfoData);
                }
            }
            
            if (IsSecureFormat)
            {
                builder.AppendCbcMac();
            }

            builder.AppendCrc32().AppendCrc16().AppendDiagnosticData();
        }

        protected override SecureCommandResponsePacket BuildPacket(Byte[] packetData)
        {
            return new SecureCommandResponsePacket(packetData);
        }
    }
}
