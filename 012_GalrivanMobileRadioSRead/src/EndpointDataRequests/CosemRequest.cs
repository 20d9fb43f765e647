#region Using Directives

using System;
using System.Collections.Generic;

#endregion

namespace Galrivan.Mobile.Radio.SRead.EndpointDataRequests
{
    #region CosemRequest class
    /// <summary>
    /// Request for Cosem data.
    /// </summary>
    public class CosemRequest : TwoWayCmdListRec
    {
        #region Constructors and Finalizers

        /// <summary>
        /// Initializes a new instance of the <see cref="CosemRequest"/> class.
        /// </summary>
        /// <param name="endpointID">The endpoint ID.</param>
        /// <param name="endpointType">The endpoint type.</param>
        /// <param name="seqNum">The sequence number.</param>
        /// <param name="tag">Any arbitrary tag object (e.g. the calling class can set the tag to to something so it can identify the response when it arrives).</param>
        public CosemRequest(uint endpointID, EndpointType endpointType, byte seqNum, object tag = null)
            :base(endpointID, endpointType, seqNum, tag)
        {
            CmdType = TwoWayCommandType.Cosem;
            IsPreEncrypted = true;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Adds the COSEM data.
        /// </summary>
        /// <param name="cosemData">The cosem data.</param>
        public void AddCosemData(IEnumerable<byte> cosemData)
        {
            PreEncryptedCmd = AddCmdData(cosemData);         
        }

        /// <summary>
        /// Builds one on-demand frame. Indexes 4 and 5 are length placeholders that are patched
        /// after the payload is added.
        /// </summary>
        private byte[] AddCmdData(IEnumerable<byte> cosemData)
        {
            // Really simple implementation of a COSEM ON-DEMAND Request.

            bool largeMessage = false;

            List<byte> cosemMessage = new List<byte>();

            // 1st field

            cosemMessage.Add((byte)EndpointID);

            // 2nd field
            // 7: A reservation bit -- always 0
            // 6: Size of the following length field
            // 5: Use security field - Identifies if the message is authenticated by a security header
            byte flag2 = 0x00;
            // Bit 5 is always set here, so the third field and the two-byte length are always
            // used.
            flag2 |= 1 << 5;
            // 4: Endpoint Response Field - 0 if no response requested, 1 if a response requested
            flag2 |= 1 << 2;

            // 3-0: DLMS Standard Version - must be 2
            flag2 |= 1 << 1;
            // Frame Type and Logical Addressing are reserved bits and are not used

            // 1 - bit
            flag2 |= (1 << 0);

            cosemMessage.Add(flag2);

            if ((flag2 & (1 << 5)) != 0)
            {
                // 3rd field
                // 7: packet frame - first packet = 1
                // 6: packet frame - last packet = 1
                // 5: packet processing is EndpointID, notEndpointID
                // 4: packet owner type = 1, 0 WAN SUBNET1 SUBNET2
                // 3-0: future reserved bits

                byte flag3 = 0x00;
                flag3 |= (1 << 0);
                // Only the large-message branch is reachable with the flags set above.
                largeMessage = true;
                cosemMessage.Add(flag3);
            }

            // 4th Field: Length of the following
            cosemMessage.Add((byte)0x10);

            // 5th Field: length high byte
            // 6th Field: length low byte
            cosemMessage.Add((byte)0x00);
            if (largeMessage)
                cosemMessage.Add((byte)0x00);

            // 7th Field: ERT Type Byte 
            cosemMessage.Add(ErtType);

            // 8th - ...: upper 3 bytes of the Endpoint ID 
            cosemMessage.Add((byte)((uint)EndpointID >> 24));
            cosemMessage.Add((byte)((uint)EndpointID >> 16));
            cosemMessage.Add((byte)((uint)EndpointID >> 8));

            // Start Cosem-Open

            cosemMessage.Add((byte)0xC0);

            cosemMessage.AddRange(cosemData);

            // Optional Authentication Header would be here, if its a 1 way

            if (largeMessage)
            {
                // The length counts everything after the first four bytes. For example, 20 total
                // bytes gives 0x00 and 0x10.
                cosemMessage[4] = (byte)(((cosemMessage.Count - 4) >> 8) & 0xFF);   // Set length high byte
                cosemMessage[5] = (byte)((cosemMessage.Count - 4) & 0xFF);          // Set length low byte
            }
            else
            {
                // The single-byte length counts all but the first three bytes.
                cosemMessage[4] = (byte)((cosemMessage.Count - 3) & 0xFF);          // Set length high byte
            }

            return cosemMessage.ToArray();
        }

        /// <summary>
        /// Each command is framed independently with the same header fields.
        /// </summary>
        public void AddAdditionalCommands(IList<byte[]> commands)
        {
            this.HasAdditionalCommands = true;
            this.AdditionalCommands = new byte[commands.Count][];
            for (int i = 0; i < commands.Count; i++)
            {
                AdditionalCommands[i] = AddCmdData(commands[i]);            
            }
        }
        #endregion
    }
    #endregion
}
