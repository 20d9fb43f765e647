using System;

namespace Galrivan.Mobile.Radio.SRead
{
    internal static class T25ParsingMethods
    {
        internal static DateTime UtcTimeFromEndpointTime16(ushort endpointTime16)
        {
            // Each unit is 2 seconds, so 43199 is 23:59:58. Values of 43200 and above give hour 24
            // or more, and throw.
            int timeDeciSeconds = endpointTime16 * 2;
            int utcHours = timeDeciSeconds / 3600;
            if (utcHours >= 24)
                throw new ArgumentException("Invalid endpoint time16");
            int utcMinutes = timeDeciSeconds % 3600;
            int utcSeconds = utcMinutes % 60;
            utcMinutes = utcMinutes / 60;
            DateTime currUtcTime = DateTime.UtcNow;
            DateTime temp;
            // Places the time on the neighbouring day when the endpoint hour and the current hour
            // sit on opposite sides of midnight.
            if ((utcHours == 23) && (currUtcTime.Hour == 0))
                temp = currUtcTime.AddDays(-1);
            else if ((utcHours == 0) && (currUtcTime.Hour == 23))
                temp = currUtcTime.AddDays(1);
            else
                temp = currUtcTime;
            return new DateTime(temp.Year, temp.Month, temp.Day,
                                utcHours, utcMinutes, utcSeconds);
        }   //< UtcTimeFromEndpointTime16()

        internal static DateTime UtcTimeFromEndpointTime32(uint endpointTime32)
        {
            // 32-bit endpoint times count seconds from 2000-01-01 00:00 UTC.
            DateTime temp = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            temp = temp.AddSeconds(endpointTime32);
            return temp;
        }

        /// <summary>
        /// Converts 8 BCD nibbles to binary. For example, 0x00001234 gives 1234. Any nibble above 9
        /// returns the digit-error value 0xFFFFFFFE.
        /// </summary>
        internal static uint BinaryUInt32FromBCD(uint BCDval)
        {
            byte bcdDigit;
            uint nextMask = 0x0F;
            uint powerOfTen = 1;
            uint result = 0;

            // parse the lower 8 digits of the BCD value
            for (int ctr = 0; ctr < 8; ctr++)
            {
                // isolate a single BCD digit
                bcdDigit = (byte)((BCDval & nextMask) >> (ctr * 4));
                if (bcdDigit > 9)
                {
                    return 0xFFFFFFFE;    // not a BCD so it must be a digit error
                }
                // update state for next pass thru loop
                nextMask = nextMask << 4;   // shift mask left one BCD digit

                // add isolated digit to converted value accumulated thus far
                result = result + (uint)(bcdDigit * powerOfTen);

                powerOfTen = powerOfTen * 10; // shift "powerOfTen" one decimal digit left
            }

            return result;
        }
        /// <summary>
        /// Converts Big Endian bytes into UInt32
        /// </summary>
        /// <param name="bytedata">The input data</param>
        /// <param name="start_ndx">Where to begin reading from</param>
        /// <returns>Returns Big-Endian Int represented through 32bits/4bytes</returns>
        internal static UInt32 UInt32FromBigEndianBytes(this Byte[] bytedata, int start_ndx)
        {
            return (UInt32)(bytedata[start_ndx] << 24 |
                            bytedata[start_ndx + 1] << 16 |
                            bytedata[start_ndx + 2] << 8 |
                            bytedata[start_ndx + 3]);
        }

        /// <summary>
        /// Converts Little Endian bytes into UInt32
        /// </summary>
        /// <param name="bytedata">The input data</param>
        /// <param name="start_ndx">Where to begin reading from</param>
        /// <returns>Returns Little-Endian Int represented through 32bits/4bytes</returns>
        internal static UInt32 UInt32FromLittleEndianBytes(Byte[] bytedata, int start_ndx)
        {
            // Unlike the other readers, this one takes the byte at start_ndx as the least
            // significant.
            return (UInt32)(bytedata[start_ndx] |
                            bytedata[start_ndx+1] << 8 |
                            bytedata[start_ndx + 2] << 16 |
                            bytedata[start_ndx + 3] << 24);
        }

        /// <summary>
        /// Converts Big Endian bytes into UInt32 assuming 24bit data. 
        /// Expected behavior is the leading byte is ignored, but packet still allocates an entire byte for MSB.
        /// </summary>
        /// <param name="bytedata">The input data</param>
        /// <param name="start_ndx">Where to begin reading from</param>
        /// <returns>Returns Big-Endian Int represented through 32bits/4bytes assuming no value in 1st byte</returns>
        internal static UInt32 TwentyFourBitUInt32FromBigEndianBytes(this Byte[] bytedata, int start_ndx)
        {
            // Reads exactly 3 bytes starting at start_ndx; no leading byte is skipped.
            return (UInt32)(0x00000000 |
                            bytedata[start_ndx] << 16 |
                            bytedata[start_ndx + 1] << 8 |
                            bytedata[start_ndx + 2]);
        }

        /// <summary>
        /// Converts 2 Big Endian bytes into UInt16
        /// </summary>
        /// <param name="bytedata">The input data</param>
        /// <param name="start_ndx">ndx.. 0,2,4,8,etc</param>
        /// <returns>Interger represented through 2bytes</returns>
        internal static UInt16 UInt16FromBigEndianBytes(Byte[] bytedata, int start_ndx)
        {
            return (UInt16)(bytedata[start_ndx] << 8 | bytedata[start_ndx + 1]);
        }

        /// <summary>
        /// Converts 8 Big Endian bytes into a UInt64
        /// </summary>
        /// <param name="bytedata">The input data</param>
        /// <param name="start_ndx">Where to begin reading from</param>
        /// <returns>Returns a UInt64 represented through 64 bits (8 bytes) </returns>
        internal static UInt64 UInt64FromBigEndianBytes(Byte[] bytedata, int start_ndx)
        {
            return ((UInt64)bytedata[start_ndx]   << 56 |
                    (UInt64)bytedata[start_ndx+1] << 48 |
                    (UInt64)bytedata[start_ndx+2] << 40 |
                    (UInt64)bytedata[start_ndx+3] << 32 |
                    (UInt64)bytedata[start_ndx+4] << 24 |
                    (UInt64)bytedata[start_ndx+5] << 16 |
                    (UInt64)bytedata[start_ndx+6] << 8  |
                    bytedata[start_ndx+7]);
        }

        /// <summary>
        /// Converts 5 Big Endian bytes into a UInt64 assuming 40bit data. 
        /// Expected behavior is the leading byte is ignored, but packet still allocates an entire byte for MSB're
        /// </summary>
        /// <param name="bytedata">The input data</param>
        /// <param name="start_ndx">Where to begin reading from</param>
        /// <returns>Returns a UInt64 represented through 40 bits (5 bytes) assuming no value in 1st byte</returns>
        internal static UInt64 FortyBitUInt64FromBigEndianBytes(Byte[] bytedata, int start_ndx)
        {
            // Reads exactly 5 bytes starting at start_ndx, giving values up to 2^40-1.
            return ((UInt64)bytedata[start_ndx] << 32 |
                    (UInt64)bytedata[start_ndx + 1] << 24 |
                    (UInt64)bytedata[start_ndx + 2] << 16 |
                    (UInt64)bytedata[start_ndx + 3] << 8  |
                    bytedata[start_ndx + 4]);
        }
    } //< class T25ParsingMethods
} //< namespace Galrivan.Mobile.Radio.SRead
