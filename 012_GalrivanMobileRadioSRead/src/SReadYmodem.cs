/*
 * Sends a byte image to a radio over a serial link with YMODEM-style blocks, acknowledged through
 * the serial handler's pass-through byte stream. YmodemSendFile drives the whole exchange in
 * order: an optional battery-backup command, a start command (ARM method only), a header block
 * carrying the image length, the data blocks, EOT, and a final framed acknowledgement (ARM only).
 * YmodemBuildZeroBlock and the data loop fill the two reusable member buffers. YmodemSendBlock
 * sends each buffer and retries it until the receiver sends ACK. The outcome is returned as a
 * bool, and the failure reason is logged.
 */
using System;
using Galrivan.Mobile.Radio.Diagnostics;

namespace Galrivan.Mobile.Radio.SRead
{
    internal class SReadYmodem
    {
        #region Protocol Constants

        private const byte SOH = 0x01;
        private const byte STX = 0x02;
        private const byte EOT = 0x04;
        private const byte CAN = 0x18;
        private const byte ACK = 0x06;
        private const byte NAK = 0x15;
        private const byte EOF = 0x1a;

        /// <summary>
        /// Each block is a 3-byte header (start byte, block number, complement), then 128 or 1024
        /// data bytes, then a 2-byte CRC; the code gets the data size as block length minus 5.
        /// </summary>
        private const int YMODEM_SMALL_BLOCK_SIZE = 133;  // xmodem is 132
        private const int YMODEM_LARGE_BLOCK_SIZE = 1029;
        #endregion

        #region "Class Static Constants"
        private const long MAX_TWOWAYLIST_SIZE = 2342384;
        #endregion

        private SReadSerialPortHandler SerialPortHandler;

        public SReadYmodem(SReadSerialPortHandler serialPortHandler, SReadYmodemMethods method)
        {
            Method = method;
            SerialPortHandler = serialPortHandler;
        }


        #region "YModem Methods"
        /// <summary>
        /// Bitwise CRC-16 with polynomial 0x1021 and initial value 0, taking each byte's most
        /// significant bit first, over numbytes bytes starting at startndx; callers store the
        /// result high byte first.
        /// </summary>
        private ushort YmodemCalculateCRC(byte[] bytearray, int startndx, int numbytes)
        {
            ushort CRC = 0;
            for (int indx = startndx; indx < startndx + numbytes; indx++)
            {
                CRC ^= (ushort)(bytearray[indx] << 8);
                for (int ii = 0; ii < 8; ii++)
                {
                    if ((CRC & 0x8000u) != 0)
                        CRC = (ushort)((CRC << 1) ^ 0x1021);
                    else
                        CRC <<= 1;
                }
            }
            return (CRC);
        }

        /// <summary>
        /// Rebuilds YmodemBlockSmall as block 0: start byte SOH, number 0x00 with complement 0xff,
        /// 'X' at offset 3, byte 4 left zero, and the decimal length in ASCII from offset 5.
        /// </summary>
        private void YmodemBuildZeroBlock(int FileLength)
        {
            System.Array.Clear(YmodemBlockSmall, 0, YmodemBlockSmall.Length);
            YmodemBlockSmall[0] = SOH;
            YmodemBlockSmall[1] = 0x00; // block index always 0
            YmodemBlockSmall[2] = 0xff; // complement block index always 0
            YmodemBlockSmall[3] = (byte)'X'; //zmodem indicator

            // For a length of 1500 this gives the four bytes "1500" at offsets 5..8; the rest of
            // the data area stays zero from the Clear above.
            byte[] whatever = utf8Encoder.GetBytes(FileLength.ToString());
            System.Array.Copy(whatever, 0, YmodemBlockSmall, 5, whatever.Length);

            // The CRC covers the 128 data bytes at offsets 3..130 and goes into offsets 131 and
            // 132.
            ushort CRC = YmodemCalculateCRC(YmodemBlockSmall, 3, 128);
            YmodemBlockSmall[131] = (byte)(CRC >> 8); // high byte of CRC16
            YmodemBlockSmall[132] = (byte)(CRC & 0xff); //low byte of CRC16
        }

        /// <summary>
        /// Throws InvalidOperationException unless the block is 133 or 1029 bytes long and is
        /// acknowledged; a normal return means the receiver sent ACK.
        /// </summary>
        private void YmodemSendBlock(byte[] blockbuf)
        {
            bool ableToSendBlock = false;

            Log.Verbose("SReadRadio_ErtListDnld", "Sending YModem block");

            int bsize = blockbuf.Length;
            string errString = "";

            switch (bsize)
            {
                case YMODEM_SMALL_BLOCK_SIZE:
                case YMODEM_LARGE_BLOCK_SIZE: // complete packet

                    //retransmit up to 4 times
                    if (errString == "")
                    {
                        // Up to 4 attempts. A timeout, 'C', NAK or any other byte leads to a
                        // resend of the same block. Only ACK or an exception ends the loop early.
                        for (int numRetries = 0; (numRetries < 4) && (ableToSendBlock == false) && (errString == ""); numRetries++)
                        {
                            try
                            {
                                // Stale pass-through bytes are dropped before each send, so the
                                // byte read below must be a reply to this attempt.
                                lock (SerialPortHandler.PassThruBuffer) { SerialPortHandler.PassThruBuffer.Clear(); }
                                SerialPortHandler.SendBytesToReceiver(blockbuf, true);
                                byte? xmfResponse = SerialPortHandler.WaitForPassThruByte(5000);

                                if (!xmfResponse.HasValue)
                                {
                                    Log.Error("SReadRadio_ErtListDnld", "Timeout waiting for response");
                                }
                                else if ((int?)xmfResponse == (int)'C')
                                {
                                    Log.Error("SReadRadio_ErtListDnld", "Heard 'C' in response to block");
                                }
                                else if ((int?)xmfResponse == (int)NAK)
                                {
                                    Log.Error("SReadRadio_ErtListDnld", "Heard NAK in response to block");
                                }
                                else if ((int?)xmfResponse == (int)ACK)
                                {
                                    ableToSendBlock = true;
                                }
                            }
                            catch (System.Exception ex)
                            {
                                // Setting errString stops the loop at once, so an exception is not
                                // retried.
                                errString = "Unknown exception sending block: " + ex.Message;
                            }
                        }

                        if ((!ableToSendBlock) && (errString == ""))
                        {
                            errString = "Block transmit failure (See Error Log for details)";
                        }
                    }

                    if (errString != "")
                    {
                        throw new System.InvalidOperationException(errString);
                    }
                    break;
                default:
                    throw new System.InvalidOperationException("invalid block size");
            }

        }
        #endregion

        #region EnumType
        public enum SReadYmodemMethods
        {
            ARM,
            RedBoot,
        }
        #endregion

        #region "Member Variables"
        /// <summary>
        /// Only a default; the constructor always overwrites it with the caller's choice.
        /// </summary>
        private SReadYmodemMethods Method = SReadYmodemMethods.RedBoot;

        private System.Text.UTF8Encoding utf8Encoder = new System.Text.UTF8Encoding();
        /// <summary>
        /// Both buffers are reused for every block, so each block is fully rebuilt before it is
        /// sent.
        /// </summary>
        private byte[] YmodemBlockLarge = new byte[YMODEM_LARGE_BLOCK_SIZE];
        private byte[] YmodemBlockSmall = new byte[YMODEM_SMALL_BLOCK_SIZE];
        #endregion

        #region "Download Main Routine"

        /// <summary>
        /// Returns true only if every stage succeeded. Each stage runs only while ymRetVal is still
        /// true, so after a failure the later stages are skipped and the failing stage's message is
        /// the one logged. SReadCmd is sent only for the ARM method.
        /// </summary>
        internal bool YmodemSendFile(byte[] binaryImage, byte[] SReadCmd)
        {
            byte? rxCh = null;
            byte[] rxPacket;

            bool ymRetVal = true; // innocent until proven guilty
            string errStr = "";

            Exception causingEx = null;
            Log.Information("SReadRadio_ErtListDnld", "starting ymodem download");

            // On radios with a battery, the P56 command must get an ACK first, or nothing else is
            // sent.
            if (SerialPortHandler.HasBattery)
            {
                //set P56(battery backup control) byte to ON.
                byte[] cmd = { (byte)'P', 0x56, 1, 1 };

                try
                {
                    rxPacket = SerialPortHandler.SendCmdAwaitOneResponse(cmd, 1000, true);
                    if (rxPacket == null)
                    {
                        ymRetVal = false;
                        errStr = "Timeout awaiting response to P56 cmd";

                    }
                    else if (rxPacket[0] != ACK)
                    {
                        ymRetVal = false;
                        errStr = "NAK response to P56 cmd";
                    }
                }
                catch (Exception ex)
                {
                    ymRetVal = false;
                    causingEx = ex;
                    errStr = "Exception sending " + ((char) cmd[0]).ToString() + cmd[1].ToString("X02");
                }
            }

            if (ymRetVal && (Method == SReadYmodemMethods.ARM))
            {
                try
                {
                    // send the command that will initiate passthrough on SRead side
                    rxCh = null;
                    // Pass-through receive starts before SReadCmd is sent, so the radio's
                    // immediate 'C' reply is captured rather than lost.
                    SerialPortHandler.BeginPassThruRx();

                    //send it
                    SerialPortHandler.SendBytesToReceiver(SReadCmd, true);
                    SerialPortHandler.BeginPassThruTx();

                    // next byte response should be 'C'
                    // wait for passthrough response character from sread
                    rxCh = SerialPortHandler.WaitForPassThruByte(1000); //passthru rx wait 1sec
                    if (!rxCh.HasValue)
                    {
                        ymRetVal = false;
                        errStr = "Timeout starting ymodem";
                    }
                    else if ((int?)rxCh != (int)'C')
                    {
                        ymRetVal = false;
                        errStr = "Invalid initial ack";
                    }
                }
                catch (Exception e)
                {
                    ymRetVal = false;
                    causingEx = e;
                    errStr = "Exception sending download initiation cmd";
                }
            }

            if (ymRetVal)
            {
                // build and send the initial zero block
                YmodemBuildZeroBlock(binaryImage.Length);
                try
                {
                    Log.Information("SReadRadio_ErtListDnld", "Sending initial block");
                    YmodemSendBlock(YmodemBlockSmall);
                }
                catch (Exception ex)
                {
                    ymRetVal = false;
                    causingEx = ex;
                    errStr = "Exception sending zero block";
                }
            }

            if (ymRetVal)
            {
                // send all of the data
                int numBytesToGo = binaryImage.Length;
                int inputBufOffset = 0;
                // Starts at 0 and is incremented before use, so the first data block is number 1;
                // after 255 the number wraps to 0.
                byte blockNum = 0x00;
                int numDataBytes;
                byte[] blockbuf = null;

                while ((numBytesToGo > 0) && (ymRetVal))
                {
                    if (blockNum == 0xff)
                        blockNum = 0x00;
                    else
                        blockNum++;
                    // A large block is used only while more than 512 bytes remain. For 1300 bytes
                    // the blocks carry 1024, 128, 128 and 20 data bytes, and the last one is
                    // padded.
                    if (numBytesToGo > 512)
                    {
                        blockbuf = YmodemBlockLarge;
                        blockbuf[0] = STX;
                    }
                    else
                    {
                        blockbuf = YmodemBlockSmall;
                        blockbuf[0] = SOH;
                    }
                    int xmodemBlockSize = blockbuf.Length;
                    numDataBytes = xmodemBlockSize - 5;

                    // Clears everything after the start byte, which is also what zeroes a leftover
                    // CRC from the previous block.
                    System.Array.Clear(blockbuf, 1, (xmodemBlockSize - 1)); //pad it with nulls
                    blockbuf[1] = blockNum;
                    blockbuf[2] = (byte)(0xff - blockNum);

                    if (numDataBytes > numBytesToGo)
                        numDataBytes = numBytesToGo;

                    System.Array.Copy(binaryImage, inputBufOffset, blockbuf, 3, numDataBytes);
                    numBytesToGo -= numDataBytes;
                    inputBufOffset += numDataBytes;

                    int fullPacketDataBytes = xmodemBlockSize - 5;

                    // A short final block is filled with 0x1a after the data up to the CRC. For 20
                    // data bytes that covers offsets 23..130.
                    if (numDataBytes < fullPacketDataBytes)
                    {
                        for (int indx = (numDataBytes + 3); indx < (xmodemBlockSize - 2); indx++)
                        {
                            blockbuf[indx] = 0x1a;
                        }
                    }

                    // The CRC always spans the full data area, padding included, because the
                    // receiver checks a full-size block.
                    ushort crc = YmodemCalculateCRC(blockbuf, 3, fullPacketDataBytes);
                    blockbuf[xmodemBlockSize - 2] = (byte)(crc >> 8);
                    blockbuf[xmodemBlockSize - 1] = (byte)(crc & 0xff);

                    // ok, the buffer is built. Send it to the host and see what happens

                    try
                    {
                        Log.Verbose("SReadRadio_ErtListDnld", "Sending block #" + blockNum.ToString());
                        YmodemSendBlock(blockbuf);
                    }
                    catch (Exception ex)
                    {
                        ymRetVal = false;
                        causingEx = ex;
                        errStr = "Exception sending data block " + blockNum.ToString() + ": " + ex;
                    }
                }
            }

            if (ymRetVal)
            {
                try
                {
                    //done! send the EOT
                    byte[] cmd = { EOT };
                    // Drops leftover pass-through bytes so the reply read after EOT belongs to the
                    // EOT.
                    lock (SerialPortHandler.PassThruBuffer) { SerialPortHandler.PassThruBuffer.Clear(); }
                    Log.Information("SReadRadio_ErtListDnld", "Sending EOT");
                    SerialPortHandler.SendBytesToReceiver(cmd, true);
                    rxCh = SerialPortHandler.WaitForPassThruByte(2000);
                    if (!rxCh.HasValue)
                    {
                        ymRetVal = false;
                        errStr = "Timeout waiting for response to EOT";
                    }
                    if ((int?)rxCh != (int)ACK)
                    {
                        ymRetVal = false;
                        errStr = "No ACK for EOT";
                    }
                }
                catch (Exception ex)
                {
                    ymRetVal = false;
                    causingEx = ex;
                    errStr = "Exception sending EOT";
                }
            }


            // For ARM, receive framing switches back to SLIP before the handler waits up to 3 s
            // for the radio's ACK or NAK packet; old ack packets are cleared first so they are not
            // taken as this reply.
            if (ymRetVal && (Method == SReadYmodemMethods.ARM))
            {
                SerialPortHandler.AckNakPackets.Clear();
                SerialPortHandler.SerialFramingMode = SReadSerialPortHandler.SerialFramingProtocolState.TxSlipFraming_RxSlipFraming;   //we don't respond with STX/ETX
                rxPacket = SerialPortHandler.WaitForAck(3000);
                if (rxPacket == null)
                {
                    ymRetVal = false;
                    errStr = "Timeout waiting for SRead cmd response";

                }
                else
                {
                    if (rxPacket[0] != ACK)
                    {
                        ymRetVal = false;
                        errStr = "NAK response from SRead radio";
                    }
                }
            }

            // Framing is reset here on every path, success or failure, so the handler is left in
            // SLIP mode both ways.
            SerialPortHandler.SerialFramingMode = SReadSerialPortHandler.SerialFramingProtocolState.TxSlipFraming_RxSlipFraming;

            //is it time to post an error message?
            if (!ymRetVal)
            {
                if (causingEx == null)
                    Log.Error("SReadYmodem", errStr);
                else
                    Log.Error("SReadYmodem", causingEx, errStr);
                Log.Error("SReadYmodem", "Download failed");
            }
            else //it is a success!
                Log.Information("SReadYmodem", "YModem File transfer complete");

            return (ymRetVal);
        }
        #endregion //Download
    }
}
