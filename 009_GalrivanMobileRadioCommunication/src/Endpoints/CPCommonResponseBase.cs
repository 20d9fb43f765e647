/*
 * Wraps CP response packets as two-way responses whose voltage readings are unpacked from the
 * packet's interval data. The base constructor casts the packet to CPResponsePacketBase and turns
 * each pair of interval values into one VoltageReading100TCP, dated back one day per pair from the
 * packet's reading time. The four subclasses add only accessors over that shared Readings list and
 * reading time.
 */
using Galrivan.Mobile.Radio.SRead;
using System.Collections.Generic;

namespace Galrivan.Mobile.Radio.Communication.SRead.Endpoints
{
    public class CPCommonResponseBase : TwoWayResponse
    {
        internal CPCommonResponseBase(SReadPacket packet)
            : base(packet)
        {
            Response = packet as CPResponsePacketBase;
            Readings = new List<VoltageReading100TCP>();
            for (int i = 0; (i < Response.IntervalData.Length); i = i + 2)
            {
                // The even index is the DC word and the next index the AC word; pair k = i/2 is
                // dated k days before ReadingDateTime, so six interval values give readings at T,
                // T-1 day and T-2 days, newest first.
                Readings.Add(new VoltageReading100TCP(Response.IntervalData[i], Response.IntervalData[i + 1], Response.ReadingDateTime.AddDays(-(i / 2))));
            }
        }

        /// <summary>
        /// Back reference to the CPResponse packet.
        /// </summary>
        protected CPResponsePacketBase Response { get; set; }

        /// <summary>
        /// Returns the sequence number of the response
        /// </summary>
        public override byte SequenceNumber => Response.CommandSeqNum;

        /// <summary>
        /// Gets the device class
        /// </summary>
        public DeviceClass DeviceClass => Response.DeviceClass;

        /// <summary>
        /// Gets the device id
        /// </summary>
        public uint DeviceId => Response.DeviceId;

        /// <summary>
        /// Gets the readings returned by the response.
        /// </summary>
        public List<VoltageReading100TCP> Readings { get; }
    }

    public class AllIntervals100TCPResponse : CPCommonResponseBase
    {
        internal AllIntervals100TCPResponse(SReadPacket packet)
            : base(packet)
        {
        }

        /// <summary>
        /// This is the date of Readings[0]; each later entry steps back one more day.
        /// </summary>
        public System.DateTime TimeOfFirstReading => Response.ReadingDateTime;
    }

    public class TwentyDaily100TCPResponse : CPCommonResponseBase
    {
        internal TwentyDaily100TCPResponse(SReadPacket packet)
            : base(packet)
        {
        }

        public System.DateTime TimeOfFirstReading => Response.ReadingDateTime;
    }

    public class ReadDaily100TCPResponse : CPCommonResponseBase
    {
        internal ReadDaily100TCPResponse(SReadPacket packet)
            : base(packet)
        {
        }

        /// <summary>
        /// Readings[0] is the pair dated exactly ReadingDateTime, the same value TimeOfReading
        /// returns, so the packet must hold at least one DC/AC pair.
        /// </summary>
        public VoltageReading100TCP Reading => Readings[0];

        public System.DateTime TimeOfReading => Response.ReadingDateTime;
    }

    public class ReadImmediate100TCPResponse : CPCommonResponseBase
    {
        internal ReadImmediate100TCPResponse(SReadPacket packet)
            : base(packet)
        {
        }

        public VoltageReading100TCP Reading => Readings[0];

        public System.DateTime TimeOfReading => Response.ReadingDateTime;
    }

}
