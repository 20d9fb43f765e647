/*
 * Holds one DC and one AC voltage word as received and decodes them on demand. Each status getter
 * maps reserved raw codes to an IntervalStatus, and each reading getter returns null unless that
 * status is Success. DC values are 12-bit two's complement and get sign-extended, while AC values
 * pass through unchanged. Nothing is cached, so every access recomputes from the raw words.
 */
using Galrivan.Mobile.Radio.SRead;
using System;

namespace Galrivan.Mobile.Radio.Communication.SRead.Endpoints
{
    /// <summary>
    /// Class that represent a voltage reading
    /// </summary>
    public class VoltageReading100TCP
    {
        public VoltageReading100TCP(ushort dcReading, ushort acReading, DateTime readingDateTime)
        {
            DcRawRead = dcReading;
            AcRawRead = acReading;
            ReadingDateTime = readingDateTime;
        }

        /// <summary>
        /// The raw DC read
        /// </summary>
        public ushort DcRawRead { get; private set; }

        /// <summary>
        /// The DC read
        /// </summary>
        public int? DcReading
        {
            get
            {
                // Status is checked first because codes such as 65535 or 4098 would otherwise be
                // read as voltages; 65535 has bit 11 set and would sign-extend to -1.
                if (DcStatus != IntervalStatus.Success)
                {
                    return null;
                }

                // convert to signed value - encoder doesnt treat this as a signed value
                if ((DcRawRead & 0x800) == 0x800)
                {
                    // Bit 11 set means a negative 12-bit value; OR-ing with ~0xFFF fills bits 12
                    // and up with ones, so raw 0xFFE (4094) becomes -2 and 0x800 becomes -2048.
                    return DcRawRead | ~0xFFF;
                }

                return DcRawRead;
            }
        }

        /// <summary>
        /// The DC status
        /// </summary>
        public IntervalStatus DcStatus
        {
            get
            {
                // Only these five exact values are treated as codes; any other raw word, including
                // one above 0xFFF, counts as Success.
                if (DcRawRead == 65535)
                {
                    return IntervalStatus.VoltageNotPresent;
                }
                else if (DcRawRead == 65524)
                {
                    return IntervalStatus.ADConverterError;
                }
                else if (DcRawRead == 65523)
                {
                    return IntervalStatus.DeviceNotConnected;
                }
                else if (DcRawRead == 4098)
                {
                    return IntervalStatus.PositiveDCVoltageTooLarge;
                }
                else if (DcRawRead == 4099)
                {
                    return IntervalStatus.NegativeDCVoltageTooLarge;
                }
                else
                {
                    return IntervalStatus.Success;
                }
            }
        }

        /// <summary>
        /// The raw AC read
        /// </summary>
        public ushort AcRawRead { get; private set; }

        /// <summary>
        /// The AC read
        /// </summary>
        public int? AcReading
        {
            get
            {
                if (AcStatus != IntervalStatus.Success)
                {
                    return null;
                }

                // AC is returned as the unsigned raw word with no sign extension.
                return AcRawRead;
            }
        }

        /// <summary>
        /// The AC status
        /// </summary>
        public IntervalStatus AcStatus
        {
            get
            {
                // AC shares the three high codes with DC but uses 4097 for out-of-range instead of
                // the DC pair 4098 and 4099.
                if (AcRawRead == 65535)
                {
                    return IntervalStatus.VoltageNotPresent;
                }
                else if (AcRawRead == 65524)
                {
                    return IntervalStatus.ADConverterError;
                }
                else if (AcRawRead == 65523)
                {
                    return IntervalStatus.DeviceNotConnected;
                }
                else if (AcRawRead == 4097)
                {
                    return IntervalStatus.VoltageErrorOutOfRange;
                }
                else
                {
                    return IntervalStatus.Success;
                }
            }
        }

        /// <summary>
        /// The reading datetime
        /// </summary>
        public DateTime ReadingDateTime { get; private set; }
    }
}
