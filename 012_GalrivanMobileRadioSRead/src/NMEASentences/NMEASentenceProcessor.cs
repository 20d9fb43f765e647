/*
 * Reassembles NMEA sentences from a byte stream that is fed one byte at a time to ProcessByte.
 * ProcessByte returns a completed sentence as a byte array and null otherwise. State persists
 * between calls, so each stream needs its own instance.
 */
#region Using Directives
using System;

using Galrivan.Mobile.Radio.Diagnostics;
#endregion

namespace Galrivan.Mobile.Radio.SRead.NMEASentences
{
    class NMEASentenceProcessor
    {
        #region Static Constants
        public const int NMEA_TIMEOUT_MS = 2000;

        public const byte SENTENCE_START = (byte)'$';
        public const byte CHECKSUM_START = (byte)'*';
        public const byte SENTENCE_CR = (byte)'\n';
        public const byte SENTENCE_LF = (byte)'\r';

        private const byte MAX_SENTENCE_LENGTH = 82;
        #endregion

        #region Private Member Variables
        private byte[] sentenceBytes;
        private int sentenceCount;
        /// <summary>
        /// Stays -1 until a '*' is stored in the current sentence; after that it counts the bytes
        /// that follow '*'.
        /// </summary>
        private int checksumCounter = -1;
        #endregion

        public byte[] ProcessByte(byte recv_byte)
        {
            // Line-break bytes are dropped wherever they appear and never end a sentence; only a
            // new '$' or a complete checksum does.
            if ((recv_byte == SENTENCE_LF) || (recv_byte == SENTENCE_CR))
            {
                return null;        
            }
            else if (recv_byte == SENTENCE_START)
            {
                // The first '$' opens a buffer; bytes before it are ignored because the buffer is
                // still null.
                if (sentenceBytes == null)
                {
                    sentenceBytes = new byte[MAX_SENTENCE_LENGTH];
                    sentenceBytes[sentenceCount++] = recv_byte;
                }
                else
                {
                    // A '$' while a sentence is open returns the collected bytes as they are, with
                    // or without a checksum, and starts a new sentence with this '$'.
                    checksumCounter = -1;

                    byte[] returnSentence = new byte[sentenceCount];
                    Array.Copy(sentenceBytes, returnSentence, returnSentence.Length);
                    ResetSentence();

                    sentenceBytes = new byte[MAX_SENTENCE_LENGTH];
                    sentenceBytes[sentenceCount++] = recv_byte; 

                    return returnSentence;
                }
            }
            else if (sentenceBytes != null)
            {
                // Once 81 bytes are stored, the partial sentence is thrown away and further bytes
                // are ignored until the next '$'.
                if (sentenceCount >= MAX_SENTENCE_LENGTH - 1)
                {
                    Log.Warning("NMEASentenceProcessor.ProcessByte", "Max Sentence Length exceeded.");
                    ResetSentence();
                }
                else
                {
                    sentenceBytes[sentenceCount++] = recv_byte;

                    if (checksumCounter > -1)
                    {
                        checksumCounter++;
                    }

                    if (recv_byte == CHECKSUM_START)
                    {
                        checksumCounter = 0;
                    }

                    // The sentence is complete two bytes after '*'. For ...*4A, '*' sets 0, '4'
                    // makes 1 and 'A' makes 2, so the returned array ends with *4A.
                    if (checksumCounter == 0x02)
                    {
                        checksumCounter = -1;
                        byte[] returnSentence = new byte[sentenceCount];
                        Array.Copy(sentenceBytes, returnSentence, returnSentence.Length);
                        ResetSentence();
                        return returnSentence;
                    }
                }
            }
            return null;
        }

        private void ResetSentence()
        {
            sentenceBytes = null;
            sentenceCount = 0;
        }
    }
}
