/*
 * Pairs a ProgramResponse and a CheckProgramCode, held as public fields, with the shared builder
 * base; BuildPacket wraps packet bytes in a plain SReadPacket.
 */
using System;

using Galrivan.Mobile.Radio.Communication.SRead.CheckProgram;
using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Simulator.PacketBuilders
{
    public class ProgramResponsePacketBuilder : PacketBuilder<SReadPacket>
    {
        public ProgramResponse ProgramResponse;
        public CheckProgramCode CheckProgramCode;

        public ProgramResponsePacketBuilder()
        {
        }

        protected override void BuildPacketData(PacketBuilder<SReadPacket> builder)
        {
            throw new NotImplementedException();
        }

        protected override SReadPacket BuildPacket(Byte[] packetData)
        {
            return new SReadPacket(packetData);
        }
    }
}
