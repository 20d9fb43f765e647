/*
 * Builds framed binary log records and passes them to a WriteToMC3Log delegate that the host sets;
 * with no delegate, writes do nothing. Each frame holds a two-byte 255 preamble, a length byte,
 * the UTC hour, minute and second, the MC3LogSource code, then up to 251 data bytes. Mc3LogEntry
 * exposes a record that has been read, with its type, length and id taken from the start of its
 * Data.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Galrivan.Mobile.Radio.Diagnostics
{
    public enum MC3LogSource
    {
        MsgToPrimary = 0,
        MsgFromPrimary,
        MsgToRight,
        MsgFromRight,
        MsgToLeft,
        MsgFromLeft,
        InfoMsg,
        ErrorMsg,
        GpsMsg
    }

    public class Mc3LogEntry
    {
        public byte[] Header { get; set; }
        public byte Length { get; set; }
        public byte Hour { get; set; }
        public byte Minute { get; set; }
        public byte Second { get; set; }
        public byte MessageSource { get; set; }
        public byte[] Data { get; set; }
        public byte MessageType { get { return Data[0]; } }
        public byte DataLength { get { return Data[1]; } }
        /// <summary>
        /// Data must hold at least two bytes; the id is 0 when the length byte is 0 and Data[2]
        /// otherwise.
        /// </summary>
        public byte MessageId { get { if (DataLength < 1) return 0; else return Data[2]; } }

        public DateTime TimeOccurred { get; set; }
    }

    public static class MC3Log
    {
        /// <summary>
        /// This keeps the length byte in range: 251 data bytes plus the 4 time and source bytes
        /// make 255.
        /// </summary>
        private const int MaxMC3LogDataLength = 251;

        #region Public Fields
        public static Func<string, IEnumerable<Mc3LogEntry>> ReadMC3LogEntries { get; set; } = null;
        public static Action<byte[]> WriteToMC3Log { get; set; } = null;
        public static Func<byte[], string> AsciiEncoder { get; set; } = null;
        #endregion

        #region Private Fields
        private static object MC3LogLockObj = new object();
        #endregion

        #region Public Methods
        public static void WriteMC3LogBytes(MC3LogSource source, byte[] logData)
        {
            // Check if service is available
            if (WriteToMC3Log != null)
            {
                int nDataLength = logData.Length;
                if (nDataLength > MaxMC3LogDataLength)
                    nDataLength = MaxMC3LogDataLength;
                // Seven header bytes precede the data, so a 10-byte message gives a 17-byte entry
                // whose length byte is 14.
                byte[] entry = new byte[nDataLength + 7];

                // Fill in preamble
                entry[0] = 255;
                entry[1] = 255;
                // Set length of entry
                entry[2] = (byte)(nDataLength + 4);
                // Fill in time
                DateTime now = DateTime.UtcNow;
                entry[3] = (byte)now.Hour;
                entry[4] = (byte)now.Minute;
                entry[5] = (byte)now.Second;
                entry[6] = (byte)source;
                // Fill in data
                Array.Copy(logData, 0, entry, 7, (int)nDataLength);

                // Queue up the message (thread safe)
                lock (MC3LogLockObj)
                {
                    try
                    {
                        // The lock serializes calls to the delegate, and its exceptions are logged
                        // through Log.Error rather than thrown.
                        WriteToMC3Log(entry);
                    }
                    catch (Exception ex)
                    {
                        Log.Error("MC3Log_WriteBytes", ex, "Exception writing to MC3 log");
                    }
                }
            }
        }

        public static void WriteMC3LogMessage(MC3LogSource source, string logMessage)
        {
            // Convert message to a byte array
            byte[] buffer = Encoding.UTF8.GetBytes(logMessage);
            // Truncation counts UTF-8 bytes, so a message longer than 251 bytes may be cut inside
            // a multi-byte character; a null message throws in GetBytes before the delegate check.
            WriteMC3LogBytes(source, buffer);
        }
        #endregion
    }
}
