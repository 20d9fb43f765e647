using System;

namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>
    /// A two-way response carrying a COSEM payload: everything between the response header and
    /// the MAC (secure format), the two checksums and the diagnostic data.
    /// </summary>
    [CLSCompliant(false)]
    public sealed class CosemResponsePacket : ResponsePacketBase
    {
        private const int TrailerLength = 4 + 2 + 12;   // CRC32, CRC16, diagnostic data

        internal CosemResponsePacket(byte[] data)
            : base(data)
        {
            int length = data.Length - PayloadStartIndex - TrailerLength - (IsSecureFormat ? 4 : 0);
            CosemPayload = length > 0 ? CosemObject.CosemFromSReadPacketWithIndexes(data, PayloadStartIndex, length) : null;
        }

        public CosemObject CosemPayload { get; private set; }
    }
}
