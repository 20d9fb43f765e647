using Galrivan.Mobile.Radio.SRead;
using System;

namespace Galrivan.Mobile.Radio.Communication.SRead.Endpoints
{
    /// <summary>
    /// This is the base reading for 100T endpoints, and subclasses add decoding that depends on the
    /// device class.
    /// </summary>
    public class EndpointReading100T : EndpointReading
    {
        internal EndpointReading100T(SReadPacket packet, DateTime? collectionTime)
            : base(packet, collectionTime)
        { }

        /// <summary>
        /// Returns a string describing the endpoint type based on timing. Used in ToString functions.
        /// </summary>
        public virtual string EndpointTypeName => Properties.Resources.Endpoint100T_TypeName;

        /// <summary>
        /// The endpoint time
        /// </summary>
        public override DateTime? EndpointTime
        {
            get
            {
                // In Secure_T_BUP packets the endpoint time is a 32-bit big-endian relative time held in
                // data bytes 11 to 14.
                if (PacketType == PacketType.Secure_T_BUP)
                {
                    return ((uint)RawRead.Data[11] << 24 | (uint)RawRead.Data[12] << 16 | (uint)RawRead.Data[13] << 8 | RawRead.Data[14]).FromRelativeTimeReference32ToDateTime();
                }

                return base.EndpointTime;
            }
        }

        /// <summary>
        /// Returns the device class, or the default value if an Invalid Read
        /// </summary>
        public DeviceClass DeviceClass => RawRead.DeviceClass.GetValueOrDefault();
    }
}
