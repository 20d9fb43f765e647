/*
 * Holds the MC3 operating status types and a SLIP framing codec. MC3OperatingStatus copies fields
 * out of a nine-byte status payload, and the event args class carries an MC3RadioStatus to
 * handlers. SlipProtocol decodes a received stream one byte at a time. ProcessByte feeds
 * ProcessData, which unescapes bytes into a fixed buffer and, at a closing END, accepts the frame
 * only if its length matches what its first bytes declare. An accepted frame is copied out and the
 * decoder reset. The static SlipWrap and SlipUnwrap methods encode and decode whole packets in one
 * call.
 */
using System;
using System.Collections.Generic;
using Galrivan.Mobile.Radio.Diagnostics;
namespace Galrivan.Mobile.Radio.SRead
{
    
    /// <summary>
    /// Base class for the MC3OperatingStatus data
    /// </summary>
    public class MC3OperatingStatusEventArgs : EventArgs
    {
        /// <summary>
        /// Gets which Radio these stats are Coming From
        /// </summary>
        public MC3RadioStatus RadioStatus { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MC3OperatingStatusEventArgs"/> class.
        /// </summary>
        /// <param name="radioStatus">The MC3 radio status</param>        
        public MC3OperatingStatusEventArgs(MC3RadioStatus radioStatus)
        {
            this.RadioStatus = radioStatus;
        }
    }

    /// <summary>
    /// Status read for one receiver position; the time stamp is taken when the object is built, not
    /// from the payload.
    /// </summary>
    public class MC3OperatingStatus
    {

        internal MC3OperatingStatus(byte[] data, ReceiverPosition receiverPosition)
        {
            this.Data = data;
            this.RcvrPosition = receiverPosition;
            this.TimeOfStatusUTC = DateTime.UtcNow;

            // Only a payload of exactly nine bytes fills the status fields; any other length
            // leaves them at their defaults while Data and the time are still kept. Bit 0 of byte
            // 3 is the Tx failure flag, and bytes 7 and 8 are reinterpreted as signed, so 0xFE
            // reads as -2.
            if (data.Length == 9)
            {
                this.TxCommFailedFlag = (data[3] & 0x01) == 0x01;
                this.RadioTxStatus = data[5];
                this.RadioVoltage = data[6];
                this.RadioTemperature = (sbyte)data[7];
                this.RadioTxTemperature = (sbyte)data[8];
            }

        }

        /// <summary>
        /// Gets the MC3OperatingStatus Data
        /// </summary>
        public byte[] Data { get; private set; }

        /// <summary>
        /// Gets the MC3 Radio Radio Voltage (FACTORY)
        /// </summary>
        public byte RadioVoltage { get; private set; }

        /// <summary>
        /// Gets the MC3 Radio Radio Temperature (FACTORY)
        /// </summary>
        public sbyte RadioTemperature { get; private set; }

        /// <summary>
        /// Gets the Time of the Operating Status Returned from the MC3
        /// </summary>       
        public DateTime TimeOfStatusUTC { get; private set; }

        /// <summary>
        /// Gets the Radio Position for this operating status
        /// </summary>
        public ReceiverPosition RcvrPosition { get; private set; }

        /// <summary>
        /// Gets the TxCommFailed Flag
        /// </summary>
        public bool TxCommFailedFlag { get; private set; }

        /// <summary>
        /// Gets the MC3 Radio Tx Status
        /// </summary>
        public byte RadioTxStatus { get; private set; }

        /// <summary>
        /// Gets the MC3 Radio Tx Temperature (PTC)
        /// </summary>
        public sbyte RadioTxTemperature { get; private set; }

    }

    /// <summary>
    /// Serial Line Internet Protocol (SLIP) Communications
    /// 
    /// </summary>
    /// <remarks>
    /// Internet Engineering Task Force (IETF) 
    /// RFC 1055 "A NONSTANDARD FOR TRANSMISSION OF IP DATAGRAMS OVER SERIAL LINES: SLIP"
    /// https://tools.ietf.org/html/rfc1055
    /// </remarks>
    public class SlipProtocol
    {

        #region Basic SLIP Characters and Properties

        public const int SLIP_TIMEOUT_MS = 2000; // SLIP packet timeout (2 sec)
        private int SlipTimeout;                 // tick count at which a partial packet times out
        private bool SlipTimeoutEnabled;    // FALSE; packet gap timeout

        /// <summary>
        /// END marks frame boundaries and ESC starts a two-byte escape, so END and ESC inside a
        /// payload travel as ESC ESC_END and ESC ESC_ESC.
        /// </summary>
        public const byte SLIP_END      = 0xC0;  // SLIP_END
        public const byte SLIP_ESC      = 0xDB;  // 219; Indicates “escape” character follows
        public const byte SLIP_ESC_END  = 0xDC;  // 220; Represents END value in packet
        public const byte SLIP_ESC_ESC  = 0xDD;  // 221; Represents ESC value in packet
        #endregion

        /// <summary>
        /// ESC_Pending is set by an ESC byte and consumed by the next byte. bPacketBegan means an
        /// opening END has been seen and bytes are being buffered. UnescapedPktComplete is set only
        /// when a length-checked frame is closed, and ProcessByte reads it.
        /// </summary>
        bool ESC_Pending;
        bool bPacketBegan;
        bool UnescapedPktComplete;
        int UnescapedPktCount;

        SReadSerialPortHandler PortHandler;

        /// <summary>
        /// True = SLIP_END character received so far.
        /// </summary>
        public bool PacketBegan { get { return bPacketBegan; } }
        /// <summary>
        /// Count of unescaped bytes buffered for the current frame.
        /// </summary>
        public int PacketLength { get { return UnescapedPktCount; } }
        /// <summary>
        /// Fixed 8192-byte frame buffer reused for every frame; ProcessByte hands out a copy
        /// because the buffer is refilled after the reset.
        /// </summary>
        byte[] UnescapedPkt = new byte[8192];

        #region Methods
        /// <summary>
        /// Resets state so the decoder starts out waiting for an opening END.
        /// </summary>
        internal SlipProtocol(SReadSerialPortHandler portHandler)
        {
            this.PortHandler = portHandler;
            ResetSlipPacket();
        }

        /// <summary>
        /// Clears the timeout, escape flag, buffered count and completion flag; old buffer contents
        /// stay but a count of 0 makes them unused. Callers that want to stay framed set
        /// bPacketBegan again afterward.
        /// </summary>
        public void ResetSlipPacket()
        {
            SlipTimeout = 0;
            SlipTimeoutEnabled = false;

            ESC_Pending = false;
            bPacketBegan = false;

            UnescapedPktCount = 0;
            UnescapedPktComplete = false;
        }

        /// <summary>
        /// Feeds one byte and returns a copy of the frame when that byte completed it, otherwise
        /// null. After a returned frame the reset leaves bPacketBegan false, so the closing END
        /// does not open the next frame; bytes are ignored until another END arrives.
        /// </summary>
        public byte[] ProcessByte(byte b)
        {
            ProcessData(b);

            if (UnescapedPktComplete)
            {
                byte[] t = new byte[UnescapedPktCount];
                Array.Copy(UnescapedPkt, t, t.Length);
                Galrivan.Mobile.Radio.Diagnostics.Log.Verbose("Pkt: ", ByteArrayExtensions.ToHexString(t, false));

                ResetSlipPacket();

                return t;
            }

            return null;
        }

        /// <summary>
        /// Processes one received byte of the SLIP stream; a partial packet is flushed
        /// when no byte arrived within SLIP_TIMEOUT_MS
        /// </summary>
        public void ProcessData(byte rcvd_byte)
        {

            if (bPacketBegan)
            {
                // remember when we had the opening slip value in place, but it was a long time ago; flush it and start with new data

                if (SlipTimeoutEnabled)
                {
                    // Expiry is checked only when the next byte arrives: if the previous byte set
                    // a deadline that has passed, the partial frame is logged and dropped. This
                    // byte then starts over with framing cleared, so it opens a frame only if it
                    // is an END.
                    if (SlipTimeout < Environment.TickCount)
                    {
                        Log.Error("SlipProtocol ProcessData", "Slip decode timeout");

                        if (UnescapedPktCount > 0)
                        {
                            var data = new byte[UnescapedPktCount];
                            Array.Copy(UnescapedPkt, data, UnescapedPktCount);

                            Log.Error("SlipProtocol ProcessData", "Discarding: " + ByteArrayExtensions.ToHexString(data, false), true);
                        }

                        ResetSlipPacket();
                    }
                }

            }

            // Every byte moves the deadline 2000 ms ahead, so the timeout limits the gap between
            // bytes, not the length of a frame.
            SlipTimeoutEnabled = true;
            SlipTimeout = Environment.TickCount + SLIP_TIMEOUT_MS;

            // The byte after ESC maps ESC_END to END and ESC_ESC to ESC; any other value is logged
            // and kept as received. Either way it falls through to be buffered, so an escaped END
            // is stored as data rather than closing the frame.
            if (ESC_Pending)
            {
                ESC_Pending = false;

                if (rcvd_byte == SLIP_ESC_END)
                {
                    rcvd_byte = SLIP_END;
                }
                else if (rcvd_byte == SLIP_ESC_ESC)
                {
                    rcvd_byte = SLIP_ESC;
                }
                else
                {
                    Log.Error("SlipProtocol ProcessData", "invalid slip-escape sequence ending: " + rcvd_byte.ToString("x2"));
                }

            }
            else if (rcvd_byte == SLIP_ESC)
            {
                ESC_Pending = true;
                return;
            }
            else if (rcvd_byte == SLIP_END)
            {
                // An END with nothing buffered only opens framing, so back-to-back ENDs between
                // frames are harmless.
                if (bPacketBegan == false)
                {
                    bPacketBegan = true;
                }
                else if (UnescapedPktCount < 1)
                {
                    bPacketBegan = true;    // ignore this one; nothing buffered
                }
                else
                {
                    try
                    {
                        bool valid = false;

                        if (UnescapedPktCount > 1)
                        {

                            // For these six leading values, byte 1 gives the number of bytes after
                            // the first two: with byte 1 = 4 the frame must hold exactly 6 bytes.
                            if ((UnescapedPkt[0] == 0x68)
                                || (UnescapedPkt[0] == 0x69)
                                || (UnescapedPkt[0] == 0x65)
                                || (UnescapedPkt[0] == 0x06)
                                || (UnescapedPkt[0] == 0x15)
                                || (UnescapedPkt[0] == 0x16))
                            {
                                if (UnescapedPktCount == (UnescapedPkt[1] + 2))
                                {
                                    valid = true;
                                }
                            }

                        }


                        // For a 0x48 frame the length read at offset 1 by UInt16FromBigEndianBytes
                        // plus 3 must equal the count; more than 2 bytes are required so both
                        // length bytes exist.
                        if (UnescapedPktCount > 2)
                        {
                            if (UnescapedPkt[0] == 0x48)
                            {
                                ushort len = T25ParsingMethods.UInt16FromBigEndianBytes(this.UnescapedPkt, 1);
                                if (UnescapedPktCount == (len + 3))
                                {
                                    valid = true;
                                }
                            }


                        }

                        // A frame consisting of the single byte 0x15 is accepted with no length
                        // field.
                        if (UnescapedPktCount == 1)
                        {
                            if (UnescapedPkt[0] == 0x15)
                            {
                                valid = true;
                            }
                        }

                        // On success the frame stays in the buffer with the complete flag set, for
                        // ProcessByte to copy out and reset.
                        if (valid)
                        {
                            UnescapedPktComplete = true;
                            return;
                        }
                        else
                        {
                            var data = new byte[UnescapedPktCount];
                            Array.Copy(UnescapedPkt, data, UnescapedPktCount);

                            Log.Error(this.PortHandler.LogSourcePrefix + "SlipProtocol ProcessData",
                                () => "discarding pkt for incorrect length: " + ByteArrayExtensions.ToHexString(data, false), true);
                        }

                        // After a rejected frame, the closing END is reused as the opener of the
                        // next frame, unlike after an accepted one.
                        ResetSlipPacket();
                        bPacketBegan = true;
                    }
                    catch (Exception ex)
                    {
                        // An exception here leaves the frame buffered and framing open, so the
                        // bytes that follow are appended to it.
                        Log.Error("SlipProtocol ProcessData", ex, "Exception processing SLIP_END");
                    }
                }

                return;
            }

            // Bytes after an opening END are stored. Bytes before one are dropped and logged
            // verbosely, except while the port handler reports a receiver reset in progress.
            if (bPacketBegan)
            {
                // Past 8192 bytes each extra byte is logged and dropped while the count stays at
                // the buffer size.
                if (UnescapedPktCount < UnescapedPkt.Length)
                {
                    // ok to add
                    UnescapedPkt[UnescapedPktCount++] = rcvd_byte;
                }
                else
                {
                    // log it
                    Log.Error("SlipProtocol ProcessData", () => String.Format("Buffer overflow; discarding byte: {0:x2}", rcvd_byte), true);
                }
            }
            else
            {
                bool bMute = false;
                if (this.PortHandler != null)
                {
                    if (this.PortHandler.ReceiverResetState == SReadSerialPortHandler.ResetState.Resetting)
                    {
                        bMute = true;
                    }
                }

                if (bMute == false)
                {
                    Log.Verbose("SlipProtocol ProcessData", () => String.Format("Ignoring un-framed char: {0:x2}", rcvd_byte));
                }

            }
        }


        #endregion

        #region Static Methods

        /// <summary>
        /// Encodes the whole array, starting at index 0.
        /// </summary>
        public static byte[] SlipWrap(byte[] RawPacket)
        {
            return SlipWrap(RawPacket, 0, RawPacket.Length);
        }
        /// <summary>
        /// Frames the bytes with END on both sides, escaping END and ESC inside. Length is compared
        /// with the index i, so indexes Start through Length-1 are encoded, capped at the array's
        /// end. Example: 01 C0 02 becomes C0 01 DB DC 02 C0.
        /// </summary>
        public static byte[] SlipWrap(byte[] RawPacket, int Start, int Length)
        {
            List<byte> RawBytesWithSlip = new List<byte>();
            RawBytesWithSlip.Add(SLIP_END);           
            for (int i = Start; i < Length && i < RawPacket.Length; i++)
            {                
                switch (RawPacket[i])
                {
                    case SLIP_END: //SLIP_END
                        RawBytesWithSlip.Add(SLIP_ESC);
                        RawBytesWithSlip.Add(SLIP_ESC_END);
                        break;
                    case SLIP_ESC: //SLIP_ESC
                        RawBytesWithSlip.Add(SLIP_ESC);
                        RawBytesWithSlip.Add(SLIP_ESC_ESC);
                        break;
                    default:
                        RawBytesWithSlip.Add(RawPacket[i]);
                        break;
                }
            }
            RawBytesWithSlip.Add(SLIP_END);//SLIP_END

            return RawBytesWithSlip.ToArray();
        }

        /// <summary>
        /// Same encoding for a list, written with the literal values of END, ESC, ESC_END and
        /// ESC_ESC.
        /// </summary>
        public static byte[] SlipWrap(List<byte> RawPacket)
        {
            List<byte> RawBytesWithSlip = new List<byte>();

            RawBytesWithSlip.Add(0xC0);//SLIP_END

            for (int i = 0; i < RawPacket.Count; i++)
            {
                switch (RawPacket[i])
                {
                    case 0xC0: //SLIP_END
                        RawBytesWithSlip.Add(0xDB);
                        RawBytesWithSlip.Add(0xDC);
                        break;
                    case 0xDB: //SLIP_ESC
                        RawBytesWithSlip.Add(0xDB);
                        RawBytesWithSlip.Add(0xDD);
                        break;
                    default:
                        RawBytesWithSlip.Add(RawPacket[i]);
                        break;
                }
            }

            RawBytesWithSlip.Add(0xC0);//SLIP_END

            return RawBytesWithSlip.ToArray();
        }

        /// <summary>
        /// Decodes one framed packet: bytes before the first unescaped END are skipped, and the
        /// next unescaped END ends the packet, so later bytes are ignored. A byte after ESC other
        /// than ESC_END or ESC_ESC is kept as is. Without a closing END, whatever was collected is
        /// returned.
        /// </summary>
        public static byte[] SlipUnwrap(byte[] SlippedPacket)
        {
            List<byte> l = new List<byte>();

            bool bEscPending = false;//Used to know when Esc needs to be consumed
            bool SlipBegan = false;

            for (int i = 0; i < SlippedPacket.Length; i++)
            {
                byte b = SlippedPacket[i];

                if ((b == 0xC0) //SLIP_END
                    && (bEscPending == false))
                {
                    if (SlipBegan == false)
                    {
                        SlipBegan = true;
                    }
                    else
                    {
                        return l.ToArray();//Slip being was one way or another, so this is potentially the end
                    }
                }
                else if ((b == 0xDB) //SLIP_ESC
                    && (bEscPending == false))
                {
                    bEscPending = true;
                }
                else
                {
                    if (bEscPending)
                    {
                        switch (b)
                        {
                            case 0xDC://SLIP_ESC_END
                                b = 0xC0;//END Char
                                break;
                            case 0xDD://SLIP_ESC_ESC
                                b = 0xDB;//ESC Char
                                break;
                        }
                        bEscPending = false;
                    }
                    if (SlipBegan)
                    {
                        l.Add(b);
                    }
                }
            }
            return l.ToArray();
        }
        #endregion 
    }

}
