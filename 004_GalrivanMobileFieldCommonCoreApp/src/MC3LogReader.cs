using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Galrivan.Mobile.Radio.Diagnostics;

namespace Galrivan.Mobile.Field.Common.CoreApplication
{
    /// <overview>
    /// Class Name:     MC3LogReader
    /// 
    /// Class Description:
    ///     Reads back the MC3Log files MC3LogWriter writes (the MC3Log.ReadMC3LogEntries and
    ///     MC3Log.AsciiEncoder hooks), so a recorded log can be replayed through the simulator.
    /// </overview>
    public static class MC3LogReader
    {
        #region method: ReadEntries(string logFilePath)
        /// <summary>
        /// Reads the entries of an MC3Log file: FF FF, length (payload + 4), hour, minute, second
        /// (UTC), source, payload. The date is the file's last write date, moved on a day whenever
        /// the time of day goes back.
        /// </summary>
        /// <param name="logFilePath">path of the .mc3 file</param>
        public static IEnumerable<Mc3LogEntry> ReadEntries(string logFilePath)
        {
            byte[] log = File.ReadAllBytes(logFilePath);
            DateTime day = File.GetLastWriteTimeUtc(logFilePath).Date;
            TimeSpan lastTime = TimeSpan.Zero;
            List<Mc3LogEntry> entries = new List<Mc3LogEntry>();
            int index = 0;
            while (index + 7 <= log.Length)
            {
                // Resynchronise on the preamble when an entry was cut short.
                if (log[index] != 255 || log[index + 1] != 255)
                {
                    index++;
                    continue;
                }
                int dataLength = log[index + 2] - 4;
                if (dataLength < 0 || index + 7 + dataLength > log.Length)
                {
                    break;
                }
                Mc3LogEntry entry = new Mc3LogEntry
                {
                    Header = new byte[] { log[index], log[index + 1] },
                    Length = log[index + 2],
                    Hour = log[index + 3],
                    Minute = log[index + 4],
                    Second = log[index + 5],
                    MessageSource = log[index + 6],
                    Data = new byte[dataLength],
                };
                Array.Copy(log, index + 7, entry.Data, 0, dataLength);
                TimeSpan time = new TimeSpan(entry.Hour, entry.Minute, entry.Second);
                if (time < lastTime)
                {
                    day = day.AddDays(1);
                }
                lastTime = time;
                entry.TimeOccurred = DateTime.SpecifyKind(day + time, DateTimeKind.Utc);
                entries.Add(entry);
                index += 7 + dataLength;
            }
            return entries;
        }
        #endregion

        #region method: ToAscii(byte[] data)
        /// <summary>
        /// The text of a logged GPS sentence.
        /// </summary>
        public static string ToAscii(byte[] data)
        {
            return Encoding.ASCII.GetString(data);
        }
        #endregion
    }
}
