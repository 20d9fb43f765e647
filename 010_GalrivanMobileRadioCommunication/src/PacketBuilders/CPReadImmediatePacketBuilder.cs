/*
 * Builds a CP read-immediate response by reusing the base payload and packet layout, with a
 * ReadType byte placed in front of the device class.
 */
using Galrivan.Mobile.Radio.SRead;


namespace Galrivan.Mobile.Radio.Communication.SRead.Simulator.PacketBuilders
{
    public class CPReadImmediatePacketBuilder : CPPacketBuilderBase<CPReadImmediateResponsePacket>
    {
        private const byte ResponseMessageNumber = 0x2f;
        public byte ReadType { get; private set; } = (byte)ReadImmediateType.IMMEDIATE_READ_TYPE;

        public CPReadImmediatePacketBuilder() : base(ResponseMessageNumber) {

            // The base counts nine bytes before the readings, and ReadType adds one more. The
            // DailyReadings setter sizes PayloadData with this value, so three days of readings
            // give 3 * 4 + 10 = 22 bytes.
            BytesPrecedingVoltageData = 10;
        }

        public CPReadImmediatePacketBuilder(EndpointType endpointType, byte subtype) : base(endpointType, subtype, ResponseMessageNumber) {
            
            BytesPrecedingVoltageData = 10;
        }

        protected override void CreateMessagePayloadData()
        {
            PayloadData[m_payloadIndex++] = ReadType;
            base.CreateMessagePayloadData();
        }

        protected override CPReadImmediateResponsePacket BuildPacket(byte[] packetData)
        {
           return new CPReadImmediateResponsePacket(packetData);
        }
    }
}
