/*
 * Parses a COSEM message carried inside an SRead packet. CosemFromSReadPacketWithIndexes copies
 * the message bytes out, and the constructor walks them with one running index: tag, flag byte,
 * invoke id, optional client-server context, optional security context, message type, then either
 * plain specifications or an encrypted block. An encrypted block is kept in Data with IsEncrypted
 * set, and Decrypt must be called with a session key afterwards to parse it. Specification parsing
 * fills the COSEM identifiers, DataResults and DataAccessResult. Reading past the end of the data
 * throws IndexOutOfRangeException.
 */
using System;
using System.Collections.Generic;

namespace Galrivan.Mobile.Radio.SRead
{
    public class CosemObject
    {
        private const byte GeneralDedicatedKeyTag = 0xE2;
        private const byte ExceptionResponseTag = 0xD8;

        private const byte SpecificationDataTag = 0;
        private const byte SpecificationDataAccessResultTag = 1;
        private const byte SpecificationsTag = 2;

        public List<ICosemDataResult> DataResults { get; } = new List<ICosemDataResult>();

        public uint MessageId { get; }
        public MessageType MessageType { get; }
        public DataAccessResult DataAccessResult { get; private set; }
        public bool IsEncrypted { get; private set; }
        public byte[] Data { get; }
        public ushort? CosemClassId { get; private set; }
        public ulong? CosemObjectInstanceId { get; private set; }
        public byte? CosemObjectAttributeId { get; private set; }
        public int InvokeId { get; }

        public bool Priority { get; }
        public bool ServiceClass { get; }
        public bool ContinueOnError { get; }
        public bool SelfDescriptive { get; }
        public SecurityContext SecurityContext { get; }
        public ClientServerContext ClientServerContext { get; }


        private CosemObject(byte[] data)
        {
            // The index is a uint so it can be passed by ref to every helper, each of which
            // advances it past what it consumed.
            uint index = 0;

            var tag = data[index++];

            if (tag == GeneralDedicatedKeyTag)
            {
                IsEncrypted = false;
                // Bits 7, 6, 5 and 4 of the byte after the tag give Priority, ServiceClass,
                // ContinueOnError and SelfDescriptive; the low four bits are not read.
                Priority = (data[index] & (1 << 7)) > 0;
                ServiceClass = (data[index] & (1 << 6)) > 0;
                ContinueOnError = (data[index] & (1 << 5)) > 0;
                SelfDescriptive = (data[index] & (1 << 4)) > 0;
                index++;

                // The invoke id is three big-endian bytes, so it ranges from 0 to 0xFFFFFF; -1 is
                // used for any other tag.
                InvokeId = 0;
                InvokeId |= data[index++] << 16;
                InvokeId |= data[index++] << 8;
                InvokeId |= data[index++];

                // Only the exact value 1 marks the context as present; any other byte treats it as
                // absent.
                bool isClientServerContextPresent = (data[index++] == 1);

                if (isClientServerContextPresent)
                {
                    // Each attribute is a presence byte followed by a length byte and that many
                    // bytes, or null when absent. A null date makes the ClientServerContext
                    // constructor throw.
                    var clientSystemTitle = GetAttributeAndIncrementIndex(data, ref index);
                    var serverSystemTitle = GetAttributeAndIncrementIndex(data, ref index);
                    var cosemDateTime = GetAttributeAndIncrementIndex(data, ref index);

                    // The message id is four big-endian bytes; for example, 00 00 01 02 gives 258.
                    // MessageId stays 0 when the context is absent.
                    uint msgId = 0;
                    msgId = ((uint) data[index++]) << 24;
                    msgId |= ((uint) data[index++]) << 16;
                    msgId |= ((uint) data[index++]) << 8;
                    msgId |= data[index++];
                    MessageId = msgId;

                    ClientServerContext = new ClientServerContext(clientSystemTitle, serverSystemTitle, cosemDateTime,
                        msgId);
                }

                SecurityContext = ParseSecurityContext(data, ref index);

                MessageType = (MessageType) data[index++];

                // An encrypted block has one length byte, so it holds at most 255 bytes. Bytes
                // past the end of the input are left as zero in Data instead of throwing.
                if (MessageType == MessageType.Encrypted_Specifications)
                {
                    IsEncrypted = true;
                    var msgLen = data[index++];

                    Data = new byte[msgLen];
                    for (int xi = 0; xi < msgLen; ++xi)
                    {
                        if (index < data.Length)
                            Data[xi] = data[index++];
                    }

                    // Returning here skips specification parsing; Decrypt parses the
                    // specifications once the block is decrypted.
                    return;
                }

                ParseSpecifications(data, ref index);
            }
            else if (tag == ExceptionResponseTag)
            {
                // Exception responses and unknown tags only set InvokeId to -1; every other
                // property keeps its default and DataResults stays empty.
                InvokeId = -1;
            }
            else
            {
                InvokeId = -1;
            }
        }


        /// <summary>
        /// Reads a count byte, then that many specifications. Each specification has a tag byte
        /// that is consumed without being checked, a descriptor presence byte, an optional class
        /// id, instance id and attribute id, then a count of items tagged 0 for data or 1 or 2 for
        /// an access result. An unknown item tag ends the whole parse. A later descriptor
        /// overwrites an earlier one. If the index is already at the end, nothing changes.
        /// </summary>
        private void ParseSpecifications(byte[] data, ref uint dataIndex)
        {
            if (dataIndex >= data.Length)
                return;

            var len = data[dataIndex++];

            for (int i = 0; i < len; i++)
            {
                var tag = data[dataIndex++];
                var isCosemAttributeDescriptorPresent = (data[dataIndex++] == 1);

                if (isCosemAttributeDescriptorPresent)
                {
                    ushort cosemClassId = 0x0000;
                    // The class id is two bytes, big-endian.
                    cosemClassId |= (ushort) (data[dataIndex++] << 8);
                    cosemClassId |= (ushort) (data[dataIndex++] << 0);
                    this.CosemClassId = cosemClassId;

                    ulong cosemInstanceId = 0x00000000;
                    // The instance id is six big-endian bytes; the first two are shifted as ulong
                    // into bits 40 and 32, and the remaining four fill the low 32 bits.
                    cosemInstanceId = ((ulong) data[dataIndex++]) << 40;
                    cosemInstanceId |= ((ulong) data[dataIndex++]) << 32;
                    cosemInstanceId |= (uint) (data[dataIndex++] << 24);
                    cosemInstanceId |= (uint) (data[dataIndex++] << 16);
                    cosemInstanceId |= (uint) (data[dataIndex++] << 8);
                    cosemInstanceId |= data[dataIndex++];
                    CosemObjectInstanceId = cosemInstanceId;

                    byte cosemAttributeId = data[dataIndex++];
                    CosemObjectAttributeId = cosemAttributeId;
                }

                var len2 = data[dataIndex++];
                for (int j = 0; j < len2; j++)
                {
                    var tag2 = data[dataIndex++];
                    if (tag2 == SpecificationDataTag)
                    {
                        // Data results are appended to DataResults in the order they appear.
                        GetDataResultAndIncrementIndex(data, ref dataIndex);
                    }
                    else if (tag2 == SpecificationDataAccessResultTag)
                    {
                        // Tags 1 and 2 both read one byte into DataAccessResult, so the last one
                        // read wins.
                        GetDataAccessResult(data, ref dataIndex);
                    }
                    else if (tag2 == SpecificationsTag)
                    {
                        GetDataAccessResult(data, ref dataIndex);
                    }
                    else
                    {
                        return;
                    }
                }
            }
        }

        private SecurityContext ParseSecurityContext(byte[] data, ref uint index)
        {
            // A first byte of 0 means there is no security context; any other value means one
            // follows.
            if (data[index++] == 0)
                return null;

            // The key index and the initialization vector are each a length byte followed by that
            // many bytes.
            var keyIndexSize = data[index++];
            var keyIndex = new byte[keyIndexSize];
            for (byte j = 0; j < keyIndexSize; ++j)
                keyIndex[j] = data[index++];

            var initializationVectorSize = data[index++];
            var initializationVector = new byte[initializationVectorSize];
            for (byte j = 0; j < initializationVectorSize; ++j)
                initializationVector[j] = data[index++];

            byte[] signature = null;
            // A signature is read only when this flag byte is exactly 1; otherwise Signature is
            // null.
            if (data[index++] == 1)
            {
                var signatureSize = data[index++];
                signature = new byte[signatureSize];
                for (byte j = 0; j < signatureSize; ++j)
                    signature[j] = data[index++];
            }

            return new SecurityContext(keyIndex, initializationVector, signature);
        }


        /// <summary>
        /// Does nothing unless the constructor found an encrypted message type. The IV is the
        /// server system title followed by the security context IV. The header is the client title,
        /// the server title, the context time as four bytes, and the key index. The cipher is Data
        /// followed by the signature. The plaintext is parsed as specifications, filling the same
        /// properties a plain message would. ClientServerContext and Signature must both be
        /// present, or a NullReferenceException is thrown.
        /// </summary>
        internal void Decrypt(byte[] sessionKey)
        {
            if (IsEncrypted)
            {
                var cryptoEngine = new CryptoEngine();
                List<byte> initializationVector = new List<byte>();
                initializationVector.AddRange(ClientServerContext.ServerSystemTitle);
                initializationVector.AddRange(this.SecurityContext.InitializationVector);

                List<byte> headerVector = new List<byte>();
                headerVector.AddRange(ClientServerContext.ClientSystemTitle);
                headerVector.AddRange(ClientServerContext.ServerSystemTitle);
                // Whole seconds since 1970-01-01 are truncated to int and written high byte first;
                // for example, 1970-01-02 00:00:00 gives 86400, which is written as 00 01 51 80.
                int dt = (int) (ClientServerContext.CosemDateTime.Subtract(new DateTime(1970, 1, 1)).TotalSeconds);
                headerVector.Add((byte) (dt >> 24));
                headerVector.Add((byte) (dt >> 16));
                headerVector.Add((byte) (dt >> 8));
                headerVector.Add((byte) dt);
                headerVector.AddRange(this.SecurityContext.KeyIndex);

                var cipher = new byte[Data.Length + this.SecurityContext.Signature.Length];
                Array.Copy(Data, cipher, Data.Length);
                Array.Copy(this.SecurityContext.Signature, 0, cipher, Data.Length, this.SecurityContext.Signature.Length);
                var plainText = cryptoEngine.Decrypt(cipher, sessionKey, initializationVector.ToArray(), headerVector.ToArray());

                uint decryptedDataIdx = 0;
                ParseSpecifications(plainText, ref decryptedDataIdx);

                // Clearing the flag makes a second call do nothing instead of appending the same
                // results again.
                IsEncrypted = false;
            }
        }


        #region Parsing

        /// <summary>
        /// Copies length bytes starting at startIndex so that parsing indexes from 0. Array.Copy
        /// throws when the range runs past the end of the packet.
        /// </summary>
        internal static CosemObject CosemFromSReadPacketWithIndexes(byte[] packet, int startIndex, int length)
        {
            var data = new byte[length];
            Array.Copy(packet, startIndex, data, 0, length);

            return new CosemObject(data);
        }

        private byte[] GetAttributeAndIncrementIndex(byte[] data, ref uint index)
        {
            if (data[index++] == 1)
            {
                byte xLen = data[index++];
                byte[] x = new byte[xLen];
                for (int i = 0; i < xLen; ++i)
                    x[i] = data[index++];

                return x;
            }

            return null;
        }

        /// <summary>
        /// Only three data types are decoded; any other type byte adds no result and advances the
        /// index past the type byte only.
        /// </summary>
        private void GetDataResultAndIncrementIndex(byte[] data, ref uint index)
        {
            DataType type = (DataType) data[index++];
            switch (type)
            {
                case DataType.DoubleLongUnsigned:
                    uint result = 0;
                    // A double-long-unsigned value is four bytes, big-endian.
                    result = ((uint) data[index++]) << 24;
                    result |= ((uint) data[index++]) << 16;
                    result |= ((uint) data[index++]) << 8;
                    result |= data[index++];
                    DataResults.Add(new CosemDataResult<uint>(type, result));
                    break;
                case DataType.Enum:
                    // Enum and Unsigned values are each a single byte widened to uint.
                    uint enumResult = data[index++];
                    DataResults.Add(new CosemDataResult<uint>(type, enumResult));
                    break;
                case DataType.Unsigned:
                    uint unsignedResult = data[index++];
                    DataResults.Add(new CosemDataResult<uint>(type, unsignedResult));
                    break;
            }
        }

        private void GetDataAccessResult(byte[] data, ref uint index)
        {
            DataAccessResult = (DataAccessResult) data[index++];
        }

        #endregion
    }
}
