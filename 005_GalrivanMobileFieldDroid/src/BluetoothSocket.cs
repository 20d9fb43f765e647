/*
 * GetSocket, called on the parameterless instance, connects and wraps the device socket in a
 * second instance, which does the reading and writing. ReadLine and ReadChar both go through
 * ReadByte, which races a one-byte read against the timeout. Write and ReadByte send I/O failures
 * through Disconnected, which nulls both streams and closes the socket before raising the event.
 */
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;

namespace Galrivan.Mobile.Field.Droid
{
    /// <summary>
    /// A text link over a Bluetooth serial (RFCOMM) socket. The instance made by
    /// AndroidApplicationObjects only opens sockets: GetSocket connects to a device and returns
    /// the connected one. Reads wait up to the read timeout; a failed read or write closes the
    /// link and raises BluetoothSocketDisconnectEvent.
    /// </summary>
    public class BluetoothSocket : IBluetoothSocket
    {
        // The standard serial port profile.
        private static readonly Java.Util.UUID SerialPortUuid = Java.Util.UUID.FromString("00001101-0000-1000-8000-00805F9B34FB");

        private readonly Android.Bluetooth.BluetoothSocket m_Socket;
        private Stream m_InStream;
        private Stream m_OutStream;
        /// <summary>
        /// The limit applies to each byte rather than each line, and stays 5000 ms until
        /// SetReadTimeout changes it.
        /// </summary>
        private int m_ReadTimeout = 5000;

        public event Action BluetoothSocketDisconnectEvent;

        /// <summary>
        /// The socket and streams stay null here; GetSocket uses none of this instance's state.
        /// </summary>
        public BluetoothSocket()
        {
        }

        private BluetoothSocket(Android.Bluetooth.BluetoothSocket socket)
        {
            m_Socket = socket;
            m_InStream = socket.InputStream;
            m_OutStream = socket.OutputStream;
        }

        public async Task<IBluetoothSocket> GetSocket(string DeviceID)
        {
            var adapter = Android.Bluetooth.BluetoothAdapter.DefaultAdapter;
            var device = adapter.GetRemoteDevice(DeviceID);
            var socket = device.CreateRfcommSocketToServiceRecord(SerialPortUuid);

            // Discovery slows a connection down, so it is stopped first.
            adapter.CancelDiscovery();
            // Connect blocks until the link is up, so it runs on a thread-pool thread and the
            // caller's thread stays free.
            await Task.Run(() => socket.Connect());
            return new BluetoothSocket(socket);
        }

        public void SetReadTimeout(int timeout)
        {
            m_ReadTimeout = timeout;
        }

        public async Task<string> ReadChar()
        {
            // The byte is cast straight to a char, so values above 127 become the matching Latin-1
            // characters rather than being decoded.
            int b = await ReadByte();
            return ((char)b).ToString();
        }

        /// <summary>
        /// Reads up to a line feed; the line is returned without its CR/LF.
        /// </summary>
        public async Task<string> ReadLine()
        {
            var line = new StringBuilder();
            while (true)
            {
                // Each byte gets the full timeout, so a line that trickles in can take longer than
                // m_ReadTimeout in total; for example "12,345\r\n" returns "12,345".
                int b = await ReadByte();
                if (b == '\n')
                {
                    return line.ToString().TrimEnd('\r');
                }
                line.Append((char)b);
            }
        }

        public async Task Write(string writeString)
        {
            // ASCII encoding turns any character outside 0–127 into '?'.
            byte[] bytes = Encoding.ASCII.GetBytes(writeString);
            try
            {
                await m_OutStream.WriteAsync(bytes, 0, bytes.Length);
                await m_OutStream.FlushAsync();
            }
            catch (Exception)
            {
                Disconnected();
                throw;
            }
        }

        public void DiscardInBuffer()
        {
            var buffer = new byte[256];
            // This drains bytes already waiting, so a later read gets the reply to the next write
            // and not earlier data.
            while (m_InStream != null && m_InStream.IsDataAvailable())
            {
                m_InStream.Read(buffer, 0, buffer.Length);
            }
        }

        public void Dispose()
        {
            m_InStream = null;
            m_OutStream = null;
            m_Socket?.Close();
        }

        private async Task<int> ReadByte()
        {
            var buffer = new byte[1];
            Task<int> read = m_InStream.ReadAsync(buffer, 0, 1);
            // When the delay wins, the link stays open and no disconnect event is raised; only the
            // caller sees the TimeoutException.
            if (await Task.WhenAny(read, Task.Delay(m_ReadTimeout)) != read)
            {
                throw new TimeoutException("No data from the Bluetooth device within " + m_ReadTimeout + " ms");
            }

            int count;
            try
            {
                count = await read;
            }
            catch (Exception)
            {
                Disconnected();
                throw;
            }

            // A read count of zero means the stream has ended.
            if (count == 0)
            {
                Disconnected();
                throw new IOException("The Bluetooth device closed the connection");
            }
            return buffer[0];
        }

        private void Disconnected()
        {
            // Closing first means event handlers already see the link as closed.
            Dispose();
            BluetoothSocketDisconnectEvent?.Invoke();
        }
    }
}
