/*
 * Simulates a GPS serial port by replaying queued NMEA sentences. Tests queue sentences with
 * delays through AddExpectedNMEASentence into a static list. Open clears the receive buffer and
 * starts a background loop that runs while IsOpen is true. The loop appends each sentence to the
 * buffer once its delay has elapsed, filling in the current UTC time and date and a fresh
 * checksum, and then raises DataReceived. Consumers drain the buffer byte by byte with ReadByte.
 * RxBufferLock guards ReadBuffer and BytesToRead, which both the loop and readers touch; Read,
 * Write and the BLE scan calls throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Galrivan.Mobile.Radio;
using Galrivan.Mobile.Radio.SRead.NMEASentences;
using Galrivan.Mobile.Radio.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace Galrivan.Mobile.Radio.Communication.SRead.Simulator
{
    public class FakeGPSSerialPort : ISerialPort
    {
        public static bool BleScanCanceled { get; private set; }
        public byte? BatteryLevel { get; private set; }
        public int BaudRate { get; set; }
        public Action<string, string> BLEDeviceDiscovered { get; set; }
        public Action BLEScanStopped { get; set; }
        public Action<bool> BLEDisconnected { get; set; }
        public int BytesToRead { get; private set; }
        public ConnectionState connection_state { get; private set; }
        public Action<object> DataReceived { get; set; }
        public bool DtrEnable { get; set; }
        public Action<object, SerialPortError> ErrorReceived { get; set; }
        public string FirmwareRevision { get; private set; }
        public bool IsOpen { get; private set; }
        public string ModelNumber { get; private set; }
        public string PortName { get; set; }
        public int ReadBufferSize { get; set; }
        public int ReadTimeout { get; set; }
        public bool RtsEnable { get; set; }
        public string SerialNumber { get; private set; }
        public int WriteTimeout { get; set; }
        public bool ClearIMRBuffer() { return true; }
        /// <summary>
        /// Always reports year 1, January 1; assigned values are discarded.
        /// </summary>
        public DateTime LastRxTime { get { return new DateTime(1, 1, 1); } set { } }

        public void Close()
        {
            // Clearing IsOpen makes the playback loop exit on its next check.
            connection_state = ConnectionState.Disconnecting;
            IsOpen = false;
            connection_state = ConnectionState.Disconnected;
        }

        public void DiscardInBuffer()
        {
        }

        public void Dispose()
        {
            Close();
        }

        public void Open()
        {
            // A second Open while already connected does nothing, so no second playback loop is
            // started.
            if (connection_state != ConnectionState.Connected)
            {
                connection_state = ConnectionState.Connecting;
                lock (RxBufferLock)
                {
                    ReadBuffer.Clear();
                    BytesToRead = 0;
                }
                IsOpen = true;
                connection_state = ConnectionState.Connected;

                // Start processing raw data in a separate task
                Task.Run(() => PacketProcessorCallback());
            }
        }

        public int Read(byte[] Buffer, int Start, int Length)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// FIFO of received bytes; BytesToRead is kept equal to its count.
        /// </summary>
        List<byte> ReadBuffer = new List<byte>();
        object RxBufferLock = new object();
        public Int32 ReadByte()
        {
            lock (RxBufferLock)
            {
                // Returns -1 when the buffer is empty instead of waiting for data.
                if (BytesToRead > 0)
                {
                    byte returnValue = ReadBuffer[0];
                    ReadBuffer.RemoveAt(0);
                    BytesToRead--;
                    return returnValue;
                }
            }
            return -1;
        }

        public void StartBLEScan(string macAddress, int duration)
        {
            throw new NotSupportedException();
        }

        public void StopBLEScan()
        {
            throw new NotSupportedException();
        }

        public void Write(byte[] Buffer, int Start, int Length)
        {
            throw new NotSupportedException();
        }

        private static bool BleScanCancelRequested = false;
        /// <summary>
        /// Static, so queued sentences and their Sent flags are shared by all instances and persist
        /// across opens.
        /// </summary>
        private static List<FakeNMEASentence> NMEASentences = new List<FakeNMEASentence>();

        private class FakeNMEASentence
        {
            public FakeNMEASentence(INMEASentence packet, int delay)
            {
                Packet = packet;
                Delay = delay;
            }
            public INMEASentence Packet { get; private set; }
            public int Delay { get; private set; }
            /// <summary>
            /// Set once a sentence is delivered and never cleared, so each sentence is replayed
            /// only once.
            /// </summary>
            public bool Sent { get; set; }

            /// <summary>
            /// The conversions cast the wrapped packet directly, so they throw InvalidCastException
            /// if the packet is the other sentence type.
            /// </summary>
            public static implicit operator RMC(FakeNMEASentence fake)
            {
                return (RMC)fake.Packet;
            }
            public static implicit operator GGA(FakeNMEASentence fake)
            {
                return (GGA)fake.Packet;
            }

            public List<byte> ToByteList()
            {
                DateTime now = DateTime.UtcNow;
                // Placeholders are replaced with the current UTC time and date; for example,
                // 14:05:09 becomes "140509", and the date is day, month and two-digit year.
                string timeString = now.ToString("HHmmss");
                string dateString = now.ToString("ddMMyy");
                string sentence = Packet.RawSentence.Replace("__UTCTIME__", timeString).Replace("__UTCDATE__", dateString);
                // The checksum is computed after the time and date are substituted, so it covers
                // the final text before being placed at __CHECKSUM__.
                string checksum = NMEASentenceBase.GetChecksum(sentence);
                sentence = sentence.Replace("__CHECKSUM__", checksum);
                return Encoding.UTF8.GetBytes(sentence).ToList();
            }
        }

        private void PacketProcessorCallback()
        {
            // An empty queue is only logged; the loop still runs until the port closes.
            if (NMEASentences.Count == 0) Log.Error("FakeGPSSerialPort", "GPS Data are missing from MC3 log file", false);
            // If some sentences were already sent, elapsed time starts at the smallest delay among
            // the unsent ones so playback resumes without waiting. For example, with delays 0,
            // 1000 and 2000 and the first two already sent, min is 2000 and the third goes out on
            // the first pass.
            int min = NMEASentences.Any(item => item.Sent) ? (from x in NMEASentences where x.Sent == false select x.Delay).Min() : 0;

            int endTime = Environment.TickCount;
            int elapsedTime = min;
            while (IsOpen == true)
            {
                var sentencesReady = (from x in NMEASentences
                                      where x.Delay <= elapsedTime && x.Sent == false
                                      select x).ToList();
                foreach (var s in sentencesReady)
                {
                    SendData(s.ToByteList());
                    s.Sent = true;
                }

                // Pauses about 2 ms between passes.
                MySleep(2);
                // Elapsed time stays offset by min, matching the starting value above.
                elapsedTime = Environment.TickCount + min - endTime;
            }
        }

        private void SendData(List<byte> data)
        {
            if (data.Count == 0) return;

            lock (RxBufferLock)
            {
                BytesToRead += data.Count();
                // Concat builds a new list that replaces the old one while the lock is held.
                ReadBuffer = ReadBuffer.Concat(data).ToList();
            }

            // Raised once per sentence after the lock is released, with the port as the argument.
            if (DataReceived != null)
            {
                DataReceived(this);
            }
        }

        public void MySleep(int ms)
        {
            // The event is never set, so WaitOne simply times out after ms milliseconds, acting as
            // a sleep.
            ManualResetEvent oEvent = new ManualResetEvent(false);

            oEvent.WaitOne(ms);
            oEvent.Dispose();
        }

        public static void AddExpectedNMEASentence(INMEASentence packet, int delay)
        {
            // Delay is in milliseconds from the start of playback; sentences are appended in call
            // order.
            NMEASentences.Add(new FakeNMEASentence(packet, delay));
            Log.Information("FakeGPSSerialPort", "Added sentence;  " + packet.RawSentence + ";", false);
        }
    }
}
