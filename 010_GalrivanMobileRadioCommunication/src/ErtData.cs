/*
 * Holds the raw fields of one decoded ERT packet and derives numbers from them. Each computed
 * property reads its byte array most significant byte first and ORs the shifted bytes into a long,
 * so the arrays must be set and long enough before those getters run.
 */
using System;

namespace Galrivan.Mobile.Radio.Communication.SRead.Simulator
{
    public class ErtData
    {
        public byte MessageId { get; set; }
        public byte ProtocolId { get; set; }
        public byte IdmLength { get; set; }
        public byte HammingCode { get; set; }
        public byte DeviceClass { get; set; }
        public byte SpareExtendedERTId { get; set; }
        public byte TamperERTType { get; set; }

        public byte[] RawConsumption { get; set; }
        /// <summary>
        /// Reads a four-byte big-endian value. The uint cast stops a first byte of 0x80 or more
        /// from making the int shift negative, so {0x80,0,0,1} gives 2147483649.
        /// </summary>
        public long Consumption
        {
            get
            {
                long res = 0;
                res |= (long)(uint)(RawConsumption[0] << 24);
                res |= (long)(uint)(RawConsumption[1] << 16);
                res |= (long)(uint)(RawConsumption[2] << 8);
                res |= (long)(uint)RawConsumption[3];
                return res;
            }
        }
        public byte[] ErtId { get; set; }
        public byte[] CRC { get; set; }
        public byte[] Correlation { get; set; }
        public byte PacketDecodeDiags { get; set; }
        public byte DecodeChannelNumber { get; set; }
        public byte[] CorrelationPeak { get; set; }
        public byte[] DCRSSI { get; set; }
        public byte[] RawACRSSI { get; set; }
        public byte DuplicateCount { get; set; }

        public byte[] SecuredEndpointTime { get; set; }
        public byte SecurityAttributes { get; set; }
        public byte[] Tamper { get; set; }
        public byte[] CBC_MAC { get; set; }
        /// <summary>
        /// Bits 1 and 2 of SpareExtendedERTId land at bits 24 and 25, above three ErtId bytes, so
        /// 0x06 with {0x12,0x34,0x56} gives 0x03123456.
        /// </summary>
        public long SCM_ERTId
        {
            get
            {
                long res = 0;

                res |= (long)(uint)((SpareExtendedERTId & 0x06) << 23);
                res |= (long)(uint)(ErtId[0] << 16);
                res |= (long)(uint)(ErtId[1] << 8);
                res |= (long)(uint)ErtId[2];

                return res;
            }
        }
        /// <summary>
        /// Takes bits 2 to 5 of TamperERTType, giving a value from 0 to 15; 0x3C yields 15.
        /// </summary>
        public byte SCM_ERTType
        {
            get
            {
                byte res = 0;

                res |= Convert.ToByte((TamperERTType & 0x3C) >> 2);

                return res;
            }
        }

        public long SCMConsumption
        {
            get
            {
                long res = 0;

                res |= (long)(uint)(RawConsumption[0] << 16);
                res |= (long)(uint)(RawConsumption[1] << 8);
                res |= (long)(uint)RawConsumption[2];

                return res;
            }
        }

        /// <summary>
        /// Builds a 22-bit value from the low two bits of TamperERTType, the whole of bytes 0 and
        /// 1, and only the high nibble of byte 2; tamper bits 1 with {0xAB,0xCD,0xEF} give
        /// 0x1ABCDE.
        /// </summary>
        public long SCMConsumptionFor25G
        {
            get
            {
                long res = 0;

                res |= (long)(uint)((TamperERTType & 0x03) << 20);
                res |= (long)(uint)(RawConsumption[0] << 12);
                res |= (long)(uint)(RawConsumption[1] << 4);
                res |= (long)(uint)(RawConsumption[2] >> 4);
                return res;
            }
        }

        /// <summary>
        /// Returns zero when RawACRSSI is null; otherwise it is a big-endian 16-bit value from 0 to
        /// 65535.
        /// </summary>
        public double ACRSSI
        {
            get
            {
                double _ACRSSI = 0.0;

                if (RawACRSSI != null)
                {
                    _ACRSSI = (double)(long)(0 | (uint)(RawACRSSI[0] << 8) | RawACRSSI[1]);
                }

                return _ACRSSI;
            }
        }
        /// <summary>
        /// An ACRSSI of 1000 gives 20 × log10(10) − 100 = −80; an ACRSSI of zero, including a null
        /// RawACRSSI, makes Math.Log10 return negative infinity.
        /// </summary>
        public double ACRSSI_DB
        {
            get
            {
                return 20 * (Math.Log10(ACRSSI / 100.0)) - 100;
            }
        }
        /// <summary>
        /// Unlike SCM_ERTId, this uses four whole ErtId bytes, so ErtId needs at least four
        /// entries.
        /// </summary>
        public long SCM30_ERTId
        {
            get
            {
                long res = 0;

                res |= (long)(uint)(ErtId[0] << 24);
                res |= (long)(uint)(ErtId[1] << 16);
                res |= (long)(uint)(ErtId[2] << 8);
                res |= (long)(uint)ErtId[3];

                return res;
            }
        }

    }
}
