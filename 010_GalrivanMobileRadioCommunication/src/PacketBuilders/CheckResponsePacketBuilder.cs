/*
 * Wraps supplied bytes in a plain SReadPacket; the public check response, program code and two
 * PNAPI record fields are not read anywhere in this class.
 */
using Galrivan.Mobile.Radio.SRead;
using Galrivan.Mobile.Radio.Communication.SRead.CheckProgram;
using Galrivan.Mobile.Pnapi;

namespace Galrivan.Mobile.Radio.Communication.SRead.Simulator.PacketBuilders
{
    public class CheckResponsePacketBuilder : PacketBuilder<SReadPacket>
    {
        public CheckResponse CheckResponse;
        public CheckProgramCode CheckProgramCode;
        public PNAPI_INDEXES_INTELISGAS_REC PNAPI_INDEXES_INTELISGAS_REC;
        public PNAPI_PERIPH_INTELISGAS_REC PNAPI_PERIPH_INTELISGAS_REC;

        public CheckResponsePacketBuilder() { }

        /// <summary>
        /// No check-specific packet type is created here.
        /// </summary>
        protected override SReadPacket BuildPacket(byte[] packetData)
        {
            return new SReadPacket(packetData);
        }
    }
}
