/*
 * Contract for a GPS radio on a named port: callers Connect with a port ID and get parsed NMEA
 * sentences through PacketReceived until Disconnect.
 */
using System;
using Galrivan.Mobile.Radio.SRead.NMEASentences;

namespace Galrivan.Mobile.Radio.SRead
{
    public interface IGPSRadio
    {

        event EventHandler<NMEASentenceEventArgs> PacketReceived;
        /// <summary>
        /// Read-only, unlike PortName.
        /// </summary>
        int BaudRate
        {
            get;
        }
        string PortName
        {
            get;
            set;
        }
        bool IsOpen
        {
            get;
        }
        ConnectionState ConnectionState
        {
            get;
        }
        void Connect(string CommPortID);
        void Disconnect();

    }
}
