// Stand-in for the Bluetooth wand, the device the reader holds to a meter's register: paired with the phone
// (the Android stand-in's Bluetooth devices in range) when PHONE_WAND ("deviceid,reading") names what the wand
// reads, the register's device id and reading; without PHONE_WAND the phone has no wand. A character the wand
// could not read is given as '?'. Over its serial link the wand answers the command "R\r" (read the register)
// with "deviceid,reading\r\n", "U\r" (unload its stored reads) with each read's line and "END\r\n", and any
// other command with "?\r\n".
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using AndroidStandIn;

namespace Galrivan.Stubs.Wand
{
    public sealed class PhoneWand : BluetoothDeviceInRange
    {
        /// <summary>The wand's Bluetooth address.</summary>
        public const string Address = "00:1A:7D:DA:71:0A";

        static string Setting => Environment.GetEnvironmentVariable("PHONE_WAND");

        /// <summary>Pairs the wand with the phone when PHONE_WAND is set, else takes it away.</summary>
        public static void Install()
        {
            if (string.IsNullOrWhiteSpace(Setting))
                Phone.BluetoothDevices.Remove(Address);
            else
                Phone.BluetoothDevices[Address] = new PhoneWand();
        }

        public override string Name => "Wand";

        public override Stream Connect(Java.Util.UUID service) => new Link();

        /// <summary>The wand's end of the serial link: commands written by the phone, answers read by it.</summary>
        sealed class Link : Stream
        {
            readonly StringBuilder m_Command = new StringBuilder();
            readonly Queue<byte> m_Answer = new Queue<byte>();
            bool m_Closed;

            public override void Write(byte[] buffer, int offset, int count)
            {
                for (int i = offset; i < offset + count; i++)
                {
                    char c = (char)buffer[i];
                    if (c == '\r')
                    {
                        Answer(m_Command.ToString().Trim());
                        m_Command.Clear();
                    }
                    else
                    {
                        m_Command.Append(c);
                    }
                }
            }

            void Answer(string command)
            {
                string read = Setting?.Trim() ?? string.Empty;
                string answer = command == "R" ? read + "\r\n" : command == "U" ? read + "\r\nEND\r\n" : "?\r\n";
                lock (m_Answer)
                {
                    foreach (byte b in Encoding.ASCII.GetBytes(answer)) m_Answer.Enqueue(b);
                    Monitor.PulseAll(m_Answer);
                }
            }

            /// <summary>Waits for the wand's answer; 0 once the link is closed.</summary>
            public override int Read(byte[] buffer, int offset, int count)
            {
                lock (m_Answer)
                {
                    while (m_Answer.Count == 0 && !m_Closed) Monitor.Wait(m_Answer);
                    int n = 0;
                    while (n < count && m_Answer.Count > 0) buffer[offset + n++] = m_Answer.Dequeue();
                    return n;
                }
            }

            // Each read waits on its own, so a read given up on does not hold up the next write.
            public override System.Threading.Tasks.Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
                => System.Threading.Tasks.Task.Run(() => Read(buffer, offset, count));

            public override System.Threading.Tasks.Task WriteAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
            {
                Write(buffer, offset, count);
                return System.Threading.Tasks.Task.CompletedTask;
            }

            protected override void Dispose(bool disposing)
            {
                lock (m_Answer)
                {
                    m_Closed = true;
                    Monitor.PulseAll(m_Answer);
                }
                base.Dispose(disposing);
            }

            public override bool CanRead => true;
            public override bool CanWrite => true;
            public override bool CanSeek => false;
            public override void Flush() { }
            public override long Length => throw new NotSupportedException();
            public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
            public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
            public override void SetLength(long value) => throw new NotSupportedException();
        }
    }
}
