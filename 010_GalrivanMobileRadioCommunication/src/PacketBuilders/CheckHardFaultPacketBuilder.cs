/*
 * Builds a check response that carries a fault counter and a register snapshot. It writes an outer
 * header chosen by IsSecureFormat, then a body of one leading byte and ten 32-bit values written
 * with AppendLittleEndian. A CBC-MAC follows when secure, then the CRC and diagnostic trailers.
 * Only FaultCounter can be set from outside; the register and key properties have private setters.
 * BuildPacket wraps the bytes in a Check16ResponsePacket.
 */
using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Simulator.PacketBuilders
{
    public class CheckHardFaultPacketBuilder : PacketBuilder<Check16ResponsePacket>
    {
        public uint FaultCounter { get; set; }
        public uint ProgramCounter { get; private set; }
        public uint LinkRegister { get; private set; }
        public uint R0Register { get; private set; }
        public uint R1Register { get; private set; }
        public uint R2Register { get; private set; }
        public uint R3Register { get; private set; }
        public uint R12Register { get; private set; }
        public uint PsrRegister { get; private set; }
        public uint KeyValue { get; private set; }
        
        public CheckHardFaultPacketBuilder(EndpointType endpointType, byte subtype) : base(endpointType, subtype)
        {
        }

        public CheckHardFaultPacketBuilder()
        {
        }

        protected override Check16ResponsePacket BuildPacket(byte[] packetData)
        {
            return new Check16ResponsePacket(packetData);
        }

        protected override void BuildPacketData(PacketBuilder<Check16ResponsePacket> builder)
        {
            // The secure header adds the endpoint time and a client ID of 2 after the endpoint ID.
            // The plain header stops at the endpoint ID, and its leading constants differ from the
            // secure ones.
            if (IsSecureFormat)
            {
                builder.Append((byte)79)	// # Bytes: + 16 byte sequence header
                    .Append((byte)152)	// MAC CMD: Cellbelt, secure
                    .Append((byte)93)	// Payload Len
                    .Append((byte)63)	// Command
                    .Append((byte)159)	// Subcommand (0x9F - 4 byte secure)
                    .Append((byte)77)	// Format
                    .AppendEndpointType(EndpointType, Subtype)
                    .AppendEndpointId(EndpointId)
                    .AppendTimeReference32(EndpointTime)
                    .Append((ushort)2);	// PCP client entity ID = 0x0002
            }
            else
            {
                builder.Append((byte)69)	// # Bytes: + 16 byte sequence header
                    .Append((byte)130)	// MAC CMD: Cellbelt
                    .Append((byte)29)	// Payload Len
                    .Append((byte)53)	// Command
                    .Append((byte)156)	// Subcommand (0x9C - 4 byte)
                    .Append((byte)77)	// Format
                    .AppendEndpointType(EndpointType, Subtype)
                    .AppendEndpointId(EndpointId);
            }


            // The body is the same in both layouts: one byte, then FaultCounter, ProgramCounter,
            // LinkRegister, R0 to R3, R12, PSR and KeyValue in that order. That is ten four-byte
            // values, 41 bytes in all.
            builder.Append((byte)16)
                .AppendLittleEndian(FaultCounter)
                .AppendLittleEndian(ProgramCounter)
                .AppendLittleEndian(LinkRegister)
                .AppendLittleEndian(R0Register)
                .AppendLittleEndian(R1Register)
                .AppendLittleEndian(R2Register)
                .AppendLittleEndian(R3Register)
                .AppendLittleEndian(R12Register)
                .AppendLittleEndian(PsrRegister)
                .AppendLittleEndian(KeyValue);

            // In the secure layout the CBC-MAC sits between the body and the CRC32, the same order
            // the other builders use.
            if (IsSecureFormat)
            {
                builder.AppendCbcMac();
            }

            builder.AppendCrc32()
                .AppendCrc16()
                .AppendDiagnosticData();
        }
    }
}
