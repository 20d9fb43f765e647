/*
 * Builds ready-made COSEM command frames for one two-way command record aimed at a 500-series
 * endpoint. Both constructors check their arguments and fill RequestTypes with a
 * signed-authorization entry followed by a consumption entry. Init then calls BuildCosemCommand
 * once per entry, storing the authorization frame in PreEncryptedCmd and the consumption frame in
 * AdditionalCommands. Each frame wraps an attribute descriptor list, chosen by request type and
 * endpoint type, in a forwarding header and a ciphering header; the body is encrypted with
 * SessionKey except for SignedAuthorization and UnixTime. invokeId and frameCounter are instance
 * counters advanced during each build, so the build order fixes their values.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>
    /// Frames are built once, inside the constructor, and the key is kept so DecryptResponse can
    /// use it on replies.
    /// </summary>
    public class Endpoint500SCosemRequest : TwoWayCmdListRec
    {
        /// <summary>
        /// Three bytes that are combined with CLIENT_SYS_TITLE (five bytes) into the 8-byte title
        /// in the frame header, the authenticated data and the initialization vector.
        /// </summary>
        private readonly byte[] MANUFACTURER_ID = new byte[] { 0x49, 0x54, 0x52 };
        private readonly byte[] CLIENT_SYS_TITLE = new byte[] { 0x80, 0x08, 0x1E, 0x50, 0x00 };

        /// <summary>
        /// Set by Init before any build, because ConvertRequestTypeToAttributeDescriptor attaches
        /// it as the data of the SignedAuthorization attribute.
        /// </summary>
        private byte[] SignedAuthorizationPayload;
        /// <summary>
        /// Read by BuildCosemCommand only for encrypted requests, and by DecryptResponse.
        /// </summary>
        private byte[] SessionKey;

        /// <summary>
        /// Written as three big-endian bytes and incremented after every frame. The authorization
        /// frame gets 0 and the consumption frame gets 1.
        /// </summary>
        private int invokeId = 0;
        /// <summary>
        /// Becomes the 4-byte secondary initialization vector. It is incremented only for encrypted
        /// frames, so the consumption frame, as the first encrypted one, uses 1.
        /// </summary>
        private int frameCounter = 1;

        /// <summary>
        /// The index order matches the frames: entry 0 is PreEncryptedCmd, entry 1 is
        /// AdditionalCommands[0], and later entries follow.
        /// </summary>
        public CosemRequestType[] RequestTypes { get; }

        /// <summary>
        /// Preconditions: seqNum must be 0, cosemRequests must be null, and the authorization bytes
        /// must be non-empty. sessionKey is not checked here.
        /// </summary>
        public Endpoint500SCosemRequest(uint endpointId, EndpointType endpointType, byte seqNum, byte[] signedAuthorizationCmd, byte[] sessionKey, CosemRequestType[] cosemRequests = null, object tag = null) : base(endpointId, endpointType, seqNum, tag)
        {
            if (seqNum != 0)
                throw new ArgumentException("Cosem requests cannot be used with multiple requests. IF you need to use multiple requests, include them in the \"cosemRequests\" parameter (not supported at this time)");

            if (cosemRequests != null)
                throw new NotImplementedException("Additional commands are not implemented. Only the automatic consumption request is supported at this time.");

            if (signedAuthorizationCmd == null || signedAuthorizationCmd.Length == 0)
                throw new ArgumentException("A Signed Authorization packet is required for 500S Cosem requests");

            // This point is reached only with a null list, so the list becomes empty and
            // RequestTypes gets length 0 + 2 = 2.
            if (cosemRequests == null)
                cosemRequests = new CosemRequestType[0];

            this.RequestTypes = new CosemRequestType[cosemRequests.Length + 2];
            this.RequestTypes[0] = CosemRequestType.SignedAuthorization;
            this.RequestTypes[1] = CosemRequestType.Consumption;

            // Copies any extra types after the two fixed entries. With an empty list, nothing is
            // copied.
            Array.Copy(cosemRequests, 0, RequestTypes, 2, cosemRequests.Length);

            // Init receives an empty array rather than null, so its first branch runs.
            Init(signedAuthorizationCmd, sessionKey, cosemRequests);
        }

        /// <summary>
        /// Base64 variant of the constructor above. Convert.FromBase64String throws FormatException
        /// on malformed text and ArgumentNullException if base64SessionKey is null.
        /// </summary>
        public Endpoint500SCosemRequest(uint endpointId, EndpointType endpointType, byte seqNum, string base64SignedAuthorizationCmd, string base64SessionKey, CosemRequestType[] cosemRequests, object tag = null) : base(endpointId, endpointType, seqNum, tag)
        {
            if (seqNum != 0)
                throw new ArgumentException("Cosem requests cannot be used with multiple requests. IF you need to use multiple requests, include them in the \"cosemRequests\" parameter (not supported at this time)");

            if (cosemRequests != null)
                throw new NotImplementedException("Additional commands are not implemented. Only the automatic consumption request is supported at this time.");

            if (String.IsNullOrEmpty(base64SignedAuthorizationCmd))
                throw new ArgumentException("A Signed Authorization packet is required for 500S Cosem requests");

            // The same checks as the byte-array constructor run before decoding, so an empty
            // authorization string is rejected before any conversion.
            var signedAuthBytes = Convert.FromBase64String(base64SignedAuthorizationCmd);
            var sessionKey = Convert.FromBase64String(base64SessionKey);

            if (cosemRequests == null)
                cosemRequests = new CosemRequestType[0];


            this.RequestTypes = new CosemRequestType[cosemRequests.Length + 2];
            this.RequestTypes[0] = CosemRequestType.SignedAuthorization;
            this.RequestTypes[1] = CosemRequestType.Consumption;

            Array.Copy(cosemRequests, 0, RequestTypes, 2, cosemRequests.Length);

            Init(signedAuthBytes, sessionKey, cosemRequests);
        }

        /// <summary>
        /// Both fields must be stored before the first build, because BuildCosemCommand reads them.
        /// Authorization is built first and consumption second, which gives them invokeId 0 and 1.
        /// </summary>
        private void Init(byte[] signedAuthorizationCmd, byte[] sessionKey, CosemRequestType[] cosemRequests)
        {
            CmdType = TwoWayCommandType.Cosem;
            this.SignedAuthorizationPayload = signedAuthorizationCmd;
            this.SessionKey = sessionKey;

            IsPreEncrypted = true;
            HasAdditionalCommands = true;

            PreEncryptedCmd = BuildCosemCommand(CosemRequestType.SignedAuthorization);
            if (cosemRequests != null)
            {
                // One slot for consumption plus one for each extra request, with consumption
                // always first.
                AdditionalCommands = new byte[cosemRequests.Length + 1][];

                AdditionalCommands[0] = BuildCosemCommand(CosemRequestType.Consumption);

                for (int i = 0; i < cosemRequests.Length; i++)
                {
                    AdditionalCommands[i + 1] = BuildCosemCommand(cosemRequests[i]);
                }
            }
            else
            {
                AdditionalCommands = new byte[1][];
                AdditionalCommands[0] = BuildCosemCommand(CosemRequestType.Consumption);
            }
        }

        /// <summary>
        /// Build a Cosem command to place into the message list record
        /// </summary>
        /// <param name="request">The request to add to the command</param>
        /// <returns>A byte array containing the pre-Encrypted command</returns>
        private byte[] BuildCosemCommand(CosemRequestType request)
        {
            // Becomes true when the second flags byte is added. It then selects the two-byte
            // length patch at the end.
            bool useSecurityHeader = false;
            // Only SignedAuthorization and UnixTime go out unencrypted. Every other type goes
            // through EncryptPayload.
            bool isEncrypted = (request != CosemRequestType.SignedAuthorization && request != CosemRequestType.UnixTime);
            var cmd = new List<byte>();

            // Only the low byte of EndpointID goes here. The upper three bytes follow ErtType,
            // e.g. ID 0x12345678 gives 0x78 here and 12 34 56 later.
            cmd.Add((byte)EndpointID);

            byte flags = 0x00;
            // The four ORs produce 0x27. Bit 0x20 is what causes the second flags byte below.
            flags |= 0x20;
            flags |= 0x04;
            flags |= 0x02;
            flags |= 0x01;
            cmd.Add(flags);

            // No sleeper flags  (optional)
            if ((flags & 0x20) != 0)
            {
                byte flags2 = 0x00;
                flags2 |= 0x01;
                // No informational handler
                // No persistent transmit

                useSecurityHeader = true;
                cmd.Add(flags2);
            }

            cmd.Add(0x10); //forward message
            // This placeholder sits at index 4 and the next byte at index 5. When
            // useSecurityHeader is set, the block at the end writes cmd.Count - 4 over indices 4
            // and 5, high byte first.
            cmd.Add(0x00); //two byte fwd msg length
            if (useSecurityHeader)
                cmd.Add(0x00); // Security Header Delivery Options

            cmd.Add(ErtType);
            cmd.Add((byte)(EndpointID >> 24));
            cmd.Add((byte)(EndpointID >> 16));
            cmd.Add((byte)(EndpointID >> 8));

            cmd.Add(0xC0); //Message Class (Cosem)
            cmd.Add(0x00); //Endpoint Service ID (1 byte)
            cmd.Add(0x01); //Message Type (1 byte)  - Cosem APDU
            cmd.Add(0x00); //Previously reserved byte interpretted as spare in ERTxxxx doc

            cmd.Add(0x11); //Data Service ID (2 bytes)
            cmd.Add(0x01);

            cmd.Add(0xE1); //Xenware-Cosem transport layer 

            cmd.Add(0x40); //APDU tag value (GeneralCiphering) 

            // Big-endian low three bytes of invokeId, e.g. 1 becomes 00 00 01. Any bits above 24
            // are dropped.
            cmd.Add((byte)(invokeId >> 16));
            cmd.Add((byte)(invokeId >> 8));
            cmd.Add((byte)(invokeId));
            invokeId++;

            cmd.Add(0x01);
            cmd.Add(0x01);
            // The length 8 matches the 3 manufacturer bytes plus the 5 client title bytes appended
            // next.
            cmd.Add(8);

            cmd.AddRange(MANUFACTURER_ID);
            cmd.AddRange(CLIENT_SYS_TITLE);

            cmd.Add(0x01); //Invoke ID tag
            // The 8 bytes are 3 manufacturer bytes, 1 ErtType byte and 4 endpoint ID bytes.
            cmd.Add(0x08); //Invoke ID length (8 bytes)
            cmd.AddRange(MANUFACTURER_ID);
            cmd.Add(ErtType);

            cmd.Add((byte)(EndpointID >> 24));
            cmd.Add((byte)(EndpointID >> 16));
            cmd.Add((byte)(EndpointID >> 8));
            cmd.Add((byte)(EndpointID));

            // One timestamp is captured so the date-time field and the epoch seconds in the
            // authenticated data agree. It also satisfies the UTC-kind check in
            // EncodeCosemDateTime.
            DateTime now = DateTime.UtcNow;
            cmd.Add(0x01); //Datetime tag
            // The 12 bytes from EncodeCosemDateTime are 2 year bytes, 6 calendar and time bytes, 1
            // hundredths byte and 3 trailing zeros.
            cmd.Add(0x0C); //Datetime length (12 bytes)
            cmd.AddRange(EncodeCosemDateTime(now));

            UInt32 faultState = 0;
            // Always four zero bytes, big-endian.
            cmd.Add((byte)(faultState >> 24));
            cmd.Add((byte)(faultState >> 16));
            cmd.Add((byte)(faultState >> 8));
            cmd.Add((byte)(faultState));

            List<byte> cosemDescriptor = new List<byte>();
            List<byte> encryptedCosemDescriptor = new List<byte>();
            List<CosemAttributeDescriptor> attributes = ConvertRequestTypeToAttributeDescriptor(request, (EndpointType)ErtType);
            // The count is truncated to a byte. Consumption for Endpoint500G_IoT gives 5 and
            // SignedAuthorization gives 1.
            byte attributeCount = (byte)attributes.Count;
            cosemDescriptor.Add(attributeCount);

            byte cosemDirectionType = ConvertRequestTypeToSpecType(request);

            foreach (CosemAttributeDescriptor attr in attributes)
            {
                // Each attribute adds: direction byte, 2-byte class ID, 6 OBIS bytes, an ID count
                // and the IDs. Read direction (0x01) adds three more bytes.
                cosemDescriptor.Add(cosemDirectionType);

                UInt16 classId = attr.ClassId;
                cosemDescriptor.Add((byte)(classId >> 8));
                cosemDescriptor.Add((byte)classId);

                // Splitting on both comma and dot accepts either notation, e.g. "7,0,1,0,0,255"
                // becomes 07 00 01 00 00 FF. Any other part count throws.
                string[] obisBytes = attr.ObisCode.Split(new char[] { ',', '.' });
                if (obisBytes.Length != 6)
                    throw new ArgumentException("OBIS code does not have the correct number of bytes");

                for (int i = 0; i < 6; i++)
                {
                    byte test = 0;
                    // TryParse rejects anything that is not a decimal value from 0 to 255, and the
                    // whole build then throws.
                    if (Byte.TryParse(obisBytes[i], out test))
                        cosemDescriptor.Add(test);
                    else
                        throw new ArgumentException("OBIS code contains non-byte value: " + obisBytes[i]);
                }

                int attributeDescCount = attr.AttributeIds.Count();
                cosemDescriptor.Add((byte)attributeDescCount);
                foreach (byte id in attr.AttributeIds)
                {
                    cosemDescriptor.Add(id);
                }

                // Access Selection not present
                if (cosemDirectionType == 0x01)
                {
                    // 0x00 not present
                    cosemDescriptor.Add(0x00);

                    // Single datapoint is attribute is present
                    cosemDescriptor.Add(0x02);

                    //   Selector: 0 (Bool)
                    cosemDescriptor.Add(0x00);
                }
            }

            // Write direction (used only for SignedAuthorization) appends each class ID and, when
            // Data is present, type, length and bytes, then closes with 0x02 0x00.
            if (cosemDirectionType == 0x02)
            {
                // Write response is always 1 value
                foreach (CosemAttributeDescriptor attr in attributes)
                {
                    cosemDescriptor.Add((byte)(attr.ClassId >> 8));
                    cosemDescriptor.Add((byte)(attr.ClassId));

                    if (attr.Data != null)
                    {
                        // Data Type 
                        //   Data type mark is not present
                        cosemDescriptor.Add((byte)attr.DataType);

                        //   Length of appropriate data
                        cosemDescriptor.AddRange(EncodeLength(attr.Data.Length));

                        //   Appropriate data
                        cosemDescriptor.AddRange(attr.Data);
                    }
                }

                // No access selection
                cosemDescriptor.Add(0x02);
                // Data point count = 0
                cosemDescriptor.Add(0x00);
            }

            
            // Stays empty for unencrypted frames, which write a single 0 instead of the header
            // block.
            List<byte> frameCounterBytes = new List<byte>();
            List<byte> secondaryInitializationVector = new List<byte>();
            // Big-endian frame counter, e.g. 1 becomes 00 00 00 01. It is also the last four bytes
            // of the initialization vector.
            secondaryInitializationVector.Add((byte)(frameCounter >> 24));
            secondaryInitializationVector.Add((byte)(frameCounter >> 16));
            secondaryInitializationVector.Add((byte)(frameCounter >> 8));
            secondaryInitializationVector.Add((byte)(frameCounter));
            List<byte> authenticationTag = null;

            if (isEncrypted)
            {
                // The authenticated data is 3 + 5 + 3 + 1 + 4 + 4 + 3 = 23 bytes: title,
                // manufacturer, ErtType, full endpoint ID, epoch seconds, then the three
                // frameCounterBytes.
                List<byte> additionalAuthenticatedData = new List<byte>();

                additionalAuthenticatedData.AddRange(MANUFACTURER_ID);
                additionalAuthenticatedData.AddRange(CLIENT_SYS_TITLE);
                additionalAuthenticatedData.AddRange(MANUFACTURER_ID);

                additionalAuthenticatedData.Add(ErtType);
                additionalAuthenticatedData.Add((byte)(EndpointID >> 24));
                additionalAuthenticatedData.Add((byte)(EndpointID >> 16));
                additionalAuthenticatedData.Add((byte)(EndpointID >> 8));
                additionalAuthenticatedData.Add((byte)(EndpointID));

                // Whole seconds since 1970, taken from the same now used for the date-time field
                // and truncated to int.
                int nowEpochSeconds = (int)(now.Subtract(new DateTime(1970, 1, 1))).TotalSeconds;
                additionalAuthenticatedData.Add((byte)(nowEpochSeconds >> 24));
                additionalAuthenticatedData.Add((byte)(nowEpochSeconds >> 16));
                additionalAuthenticatedData.Add((byte)(nowEpochSeconds >> 8));
                additionalAuthenticatedData.Add((byte)(nowEpochSeconds));

                // Security Control Byte value
                byte scb = 0x00;
                // These three bytes go into the authenticated data and, unchanged, into the frame
                // after the length-3 tag. Both copies must stay identical.
                frameCounterBytes.Add(scb);

                byte systemTitleLength = 0x63;
                frameCounterBytes.Add(systemTitleLength);

                byte frameCounterLength = 0x63;
                frameCounterBytes.Add(frameCounterLength);

                additionalAuthenticatedData.AddRange(frameCounterBytes);

                // ICV = client system title + frame counter
                List<byte> initializationVector = new List<byte>();
                // 3 + 5 + 4 = 12 bytes: the two title parts followed by the four frame counter
                // bytes.
                initializationVector.AddRange(MANUFACTURER_ID);
                initializationVector.AddRange(CLIENT_SYS_TITLE);
                initializationVector.AddRange(secondaryInitializationVector);

                // The increment comes after the vector is built, so this frame uses the current
                // value and the next encrypted frame uses one more.
                frameCounter++;

                encryptedCosemDescriptor = EncryptPayload(cosemDescriptor, SessionKey.ToList(), additionalAuthenticatedData, initializationVector);

                // The last 8 bytes returned are taken as the authentication tag and removed from
                // the ciphertext. Ciphertext and tag are then written separately.
                authenticationTag = encryptedCosemDescriptor.Skip(encryptedCosemDescriptor.Count - 8).ToList();
                encryptedCosemDescriptor.RemoveRange(encryptedCosemDescriptor.Count - 8, 8);
            }
            else
            {
                encryptedCosemDescriptor = cosemDescriptor;
            }

            //Generic Header
            if (isEncrypted)
            {
                cmd.Add(1); //Frame Counter Tag
                cmd.Add(3); //Frame Counter Length (3 bytes)
                cmd.AddRange(frameCounterBytes);

                cmd.Add(4); //Secondary Initialization Vector Tag
                // Tag 4 is followed directly by the four vector bytes, with no length byte.
                cmd.AddRange(secondaryInitializationVector);

                cmd.Add(1); //Authentication Tag Tag
                cmd.Add(8); //Authentication Tag Length (8 bytes)
                cmd.AddRange(authenticationTag);
            }
            else
            {
                cmd.Add(0);
            }

            //APDU (adding the security encoded data directly results in an invalid APDU value 
            //  for global ciphering (tag=0x21))
            // security prefix = 33 (Variable Integer length - Base 128 encoding)
            if (isEncrypted)
            {
                cmd.Add(2);
                // The byte cast keeps only the low 8 bits, so the length matches the ciphertext
                // only up to 255 bytes.
                cmd.Add((byte)encryptedCosemDescriptor.Count);
            }
            else
            {
                cmd.Add(1);
            }

            cmd.AddRange(encryptedCosemDescriptor);

            // Update now that we know packet length
            if (useSecurityHeader)
            {
                // Forwarded message length (2 bytes)
                cmd[4] = (byte)((cmd.Count - 4) >> 8);
                // Example: a 60-byte frame gives 60 - 4 = 56, so cmd[4] = 0x00 and cmd[5] = 0x38.
                cmd[5] = (byte)(cmd.Count - 4);
            }
            else
            {
                cmd[4] = (byte)(cmd.Count - 3);
            }

            return cmd.ToArray();
        }

        /// <summary>
        /// Converts the lists to arrays and passes key, vector and authenticated data to
        /// CryptoEngine.Encrypt. The result is expected to end with the 8-byte tag.
        /// </summary>
        private List<byte> EncryptPayload(List<byte> plaintext, List<byte> sessionKey, List<byte> additionalAuthenticatedData, List<byte> initializationVector)
        {
            CryptoEngine c = new CryptoEngine();
            //iv = Client system title + Frame counter
            return c.Encrypt(plaintext.ToArray(), sessionKey.ToArray(), initializationVector.ToArray(), additionalAuthenticatedData.ToArray()).ToList();
        }

        /// <summary>
        /// Hands the stored session key to the response object, which does the decryption itself.
        /// </summary>
        public void DecryptResponse(CosemObject response)
        {
            response.Decrypt(this.SessionKey);
        }

        /// <summary>
        /// The direction byte chooses the descriptor layout: 0x02 takes the write path with data,
        /// and 0x01 takes the read path with three extra bytes per attribute. Unlisted types throw.
        /// </summary>
        private byte ConvertRequestTypeToSpecType(CosemRequestType request)
        {
            switch (request)
            {
                case CosemRequestType.SignedAuthorization:
                    return 0x02;
                case CosemRequestType.Consumption:
                    return 0x01;
                case CosemRequestType.UnixTime:
                    return 0x01;

                default:
                    throw new NotImplementedException(String.Format("Support for {0} has not been implemented", request));
            }
        }

        /// <summary>
        /// Consumption depends on endpoint type: five attributes for Endpoint500G_IoT, one for
        /// Endpoint500W_IoT, and an exception for any other type.
        /// </summary>
        private List<CosemAttributeDescriptor> ConvertRequestTypeToAttributeDescriptor(CosemRequestType request, EndpointType endpointType)
        {
            switch (request)
            {
                case CosemRequestType.SignedAuthorization:
                    //Attribute Name: "Payload", Class ID: 1, OBIS Code: 0.0.43.4.0.255
                    return new List<CosemAttributeDescriptor> {
                            new CosemAttributeDescriptor(1, "0,0,43,4,0,255", new List<byte>{ 0x02 }, SignedAuthorizationPayload)
                        };
                case CosemRequestType.Consumption:
                    if (endpointType == EndpointType.Endpoint500G_IoT)
                    {
                        return new List<CosemAttributeDescriptor> {
                            //Attribute Name: "LogicalName", Class ID: 1, OBIS Code: 0.0.96.1.129.255
                            new CosemAttributeDescriptor(1, "0.0.96.1.129.255", new List<byte>{ 0x02 }),
                            //Attribute Name: "Value", Class ID: 3, OBIS Code: 7.0.1.0.0.255
                            new CosemAttributeDescriptor(3, "7,0,1,0,0,255", new List<byte>{ 0x02 }),
                            //Attribute Name: "Value", Class ID: 3, OBIS Code: 7.0.3.0.0.255
                            new CosemAttributeDescriptor(3, "7,0,3,0,0,255", new List<byte>{ 0x02 }),
                            //Attribute Name: "Value", Class ID: 3, OBIS Code: 7.0.3.1.0.255
                            new CosemAttributeDescriptor(3, "7,0,3,1,0,255", new List<byte>{ 0x02 }),
                            //Attribute Name: "CurrenAverageDemand", Class ID: 1, OBIS Code: 7.0.0.2.19.255
                            new CosemAttributeDescriptor(1, "7,0,0,2,19,255", new List<byte>{ 0x02 })

                        };
                    }
                    else if (endpointType == EndpointType.Endpoint500W_IoT)
                    {
                        return new List<CosemAttributeDescriptor> {
                            //Attribute Name: "Value", Class ID: 3, OBIS Code: 8.0.1.0.0.255
                            new CosemAttributeDescriptor(3, "8,0,1,0,0,255", new List<byte>{ 0x02 })
                        };
                    }
                    else
                    {
                        throw new ArgumentException(String.Format("Cosem consumption request not supported for endpoint type {0}", endpointType));
                    }
                case CosemRequestType.UnixTime:
                    return new List<CosemAttributeDescriptor> {
                            new CosemAttributeDescriptor(1, "0,0,1,1,0,255", new List<byte>{ 0x02 })
                    };
                default:
                    throw new NotImplementedException(String.Format("Support for {0} has not been implemented", request));
            }
        }

        /// <summary>
        /// Immutable description of one attribute request. DataType is always OctetString, and Data
        /// is null except for the authorization payload.
        /// </summary>
        private class CosemAttributeDescriptor
        {
            public CosemAttributeDescriptor(UInt16 classId, string obisCode, IEnumerable<byte> attributes, byte[] data = null)
            {
                ClassId = classId;
                ObisCode = obisCode;
                AttributeIds = attributes;
                Data = data;
                DataType = DataType.OctetString;
            }

            public UInt16 ClassId { get; }
            public string ObisCode { get; }
            public IEnumerable<byte> AttributeIds { get; }
            public DataType DataType { get; }
            public byte[] Data { get; }
        }

        /// <summary>
        /// Lengths up to 127 take one byte. Larger lengths are collected low byte first, get 0x80 |
        /// byteCount added, and are reversed, e.g. 300 becomes 82 01 2C. Zero gives 00.
        /// </summary>
        private IEnumerable<byte> EncodeLength(int length)
        {
            List<byte> output = new List<byte>();

            if (length < 0)
                throw new ArgumentException("Length must be positive");

            if (length <= 0x7F)
            {
                output.Add((byte)length);
            }
            else
            {
                while (length > 0)
                {
                    output.Add((byte)length);
                    length >>= 8;
                }
                output.Add((byte)(0x80 | output.Count));
                output.Reverse();
            }

            return output;
        }

        private byte[] EncodeCosemDateTime(DateTime dateTime)
        {
            // Non-UTC times are rejected. DateTime.UtcNow from BuildCosemCommand always passes.
            if (dateTime.Kind != DateTimeKind.Utc)
                throw new ArgumentException("UTC datetime expected");

            List<byte> encodedDateTime = new List<byte>();

            UInt16 year = (UInt16)dateTime.Year;
            encodedDateTime.Add((byte)(year >> 8));
            encodedDateTime.Add((byte)year);
            encodedDateTime.Add((byte)dateTime.Month);
            encodedDateTime.Add((byte)dateTime.Day);
            // The DayOfWeek cast gives Sunday = 0 through Saturday = 6.
            encodedDateTime.Add((byte)dateTime.DayOfWeek);
            encodedDateTime.Add((byte)dateTime.Hour);
            encodedDateTime.Add((byte)dateTime.Minute);
            encodedDateTime.Add((byte)dateTime.Second);

            // Hundreths of second
            encodedDateTime.Add((byte)(dateTime.Millisecond / 10));

            // Three zero bytes complete the 12-byte field.
            encodedDateTime.Add(0x00);
            encodedDateTime.Add(0x00);
            encodedDateTime.Add(0x00);

            return encodedDateTime.ToArray();
        }
    }
}
