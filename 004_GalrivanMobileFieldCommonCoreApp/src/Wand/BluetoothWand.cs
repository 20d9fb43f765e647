using Galrivan.Mobile.Field.Common.Core.Logging;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Wand
{
    /// <summary>
    /// The Bluetooth wand, reached through its serial socket: the paired device at the probe
    /// address of the settings, or the first paired device. "R" reads the register the wand is held
    /// to, "U" unloads the reads the wand holds; each read comes back as a line "deviceid,reading",
    /// a digit the wand could not read as '?', and the unload ends with "END". A failure comes back
    /// as a communication error (WandReadProcessingError).
    /// </summary>
    public class BluetoothWand
    {
        private const int READ_TIMEOUT = 5000;

        private readonly IBluetooth m_Bluetooth;
        private readonly IBluetoothSocket m_BluetoothSocket;
        private readonly IAppSettings m_AppSettings;

        public BluetoothWand(IBluetooth bluetooth, IBluetoothSocket bluetoothSocket, IAppSettings appSettings)
        {
            m_Bluetooth = bluetooth;
            m_BluetoothSocket = bluetoothSocket;
            m_AppSettings = appSettings;
        }

        /// <summary>
        /// Reads the register the wand is held to.
        /// </summary>
        public async Task<WandReading> ReadAsync()
        {
            List<WandReading> reads = await ExchangeAsync("R");
            return reads.First();
        }

        /// <summary>
        /// The reads the wand holds; one communication error when it cannot be unloaded.
        /// </summary>
        public Task<List<WandReading>> UnloadAsync()
        {
            return ExchangeAsync("U");
        }

        private async Task<List<WandReading>> ExchangeAsync(string command)
        {
            var reads = new List<WandReading>();
            IBluetoothSocket socket = null;
            try
            {
                List<BluetoothDeviceInfo> paired = await m_Bluetooth.GetPairedDevices();
                BluetoothDeviceInfo wand = paired.FirstOrDefault(device => device.DeviceId == m_AppSettings.VersaProbeMacAddress) ?? paired.FirstOrDefault();
                if (wand == null)
                {
                    return new List<WandReading> { Error(WandReadProcessingError.Unknown) };
                }
                socket = await m_BluetoothSocket.GetSocket(wand.DeviceId);
                socket.SetReadTimeout(READ_TIMEOUT);
                socket.DiscardInBuffer();
                await socket.Write(command + "\r");
                string line = await socket.ReadLine();
                while (line != "END")
                {
                    WandReading read = Parse(line);
                    reads.Add(read);
                    if (command == "R" || read.ComError)
                    {
                        break;
                    }
                    line = await socket.ReadLine();
                }
            }
            catch (TimeoutException e)
            {
                Logger.Default?.Warn("Wand: " + e.Message);
                reads.Add(Error(WandReadProcessingError.Timeout));
            }
            catch (Exception e)
            {
                Logger.Default?.Error("Wand: " + e.Message, e);
                reads.Add(Error(WandReadProcessingError.Exception));
            }
            finally
            {
                socket?.Dispose();
            }
            reads.ForEach(read => Logger.Default?.Info(read.ToString()));
            return reads;
        }

        private static WandReading Parse(string line)
        {
            string[] fields = line.Split(',');
            if (fields.Length != 2 || fields[0].Length == 0 || fields[1].Length == 0)
            {
                return Error(WandReadProcessingError.Unknown);
            }
            return new WandReading(fields[0], fields[1], fields[0].Contains('?'), fields[1].Contains('?')) { FinishedState = true };
        }

        private static WandReading Error(string code)
        {
            return new WandReading { ComError = true, ComErrorCode = code };
        }
    }
}
