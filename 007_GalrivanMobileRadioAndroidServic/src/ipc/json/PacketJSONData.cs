/*
 * Plain data holder with public fields for a packet's endpoint ID and index, tamper bytes and
 * tamper list, error, class, type codes and raw bytes. It has no behavior.
 */
namespace Galrivan.Mobile.Radio.AndroidService.ipc.json
{
    public class PacketJSONData
    {
        public uint endpointID;
        public uint index;
        public byte physicalTamper;
        public byte encoderTamper;
        public Tamper[] tampers;
        public string error;
        public string sreadPacketClass;
        public int packetType;
        public int endpointType;
        public byte[] dataBytes;

        public PacketJSONData()
        {
        }
    }
}
