namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>
    /// Interface for the radio data provider to recieve notifications of packets at the transport level
    /// </summary>
    public interface ISReadRadioDataProvider : IRadioDataProvider
    {
        /// <summary>
        /// Receives transport-level packets so the provider can process them.
        /// </summary>
        void PacketReceived(SReadPacket packet);
    }
}
