using System;

using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Field.Common.Core.Logging;

namespace Galrivan.Mobile.Field.Common.CoreApplication.AppControllers
{
    /// <summary>
    /// WalkBy Controller.
    /// </summary>
    public sealed class WalkByController
    {
        /// <summary>
        /// How long do we want the read to be?
        /// </summary>
        public static readonly int MAX_READ_LENGTH = 10;

        /// <summary>
        /// This is always a dot, set here and again in the static constructor, so it does not
        /// follow the culture.
        /// </summary>
        private static string m_DecimalSeparator = ".";
        private static int m_DecimalSeparatorSize = m_DecimalSeparator.Length;

        /// <summary>
        /// Initializes static members of the <see cref="WalkByController" /> class.
        /// </summary>
        static WalkByController()
        {
            m_DecimalSeparator = ".";
            m_DecimalSeparatorSize = m_DecimalSeparator.Length;
        }

        /// <summary>
        /// Convert value from endpoint to dials based on endpoint type.
        /// </summary>
        /// <param name="value">The rollover code.</param>
        /// <param name="extendedEndpointType">Type of the extended endpoint.</param>
        /// <returns>The number of dials.</returns>
        public static int ConvertRolloverCodeToRolloverDials(int value, int extendedEndpointType)
        {
            int dials = 4;
            // The low nibble holds the base endpoint type; the full value picks the special cases
            // below.
            int endpointType = extendedEndpointType & 0x0F;

            switch (value)
            {
                case 1:
                    dials = 5;
                    break;
                case 2:
                    dials = 6;
                    break;
                case 3:
                    dials = 7;
                    break;
                case 4:
                    dials = 8;
                    break;
                case 5:
                case 6:
                case 7:
                    if (endpointType == 11)
                    {
                        switch (extendedEndpointType)
                        {
                            // These three extended types are all 11 in the low nibble, and they
                            // keep 9 dials where other type-11 endpoints drop to 8.
                            case 171:
                            case 203:
                            case 27:
                                dials = 9;
                                break;
                            default:
                                dials = 8;
                                break;
                        }
                    }
                    else
                    {
                        dials = 9;
                    }

                    break;
                default:
                    // Unknown codes, including 0, fall back to 4 dials unless the endpoint is type
                    // 14.
                    if (endpointType == 14) // Temperature and Humidity probes use 8 dials
                    {
                        dials = 8;
                    }
                    else
                    {
                        dials = 4;
                    }

                    break;
            }

            return dials;
        }

        /// <summary>
        /// Keeps only the lowest `dials` digits. For example, a rawRead of 123456 with 4 dials
        /// becomes "0000123456", then "3456", giving 3456. A value over 10 digits, or dials over
        /// 10, makes Substring throw.
        /// </summary>
        private static long CalculateRolloverUsage(long rawRead, int dials)
        {
            long calculatedUsage;
            string stringUsage = rawRead.ToString();
            stringUsage = stringUsage.PadLeft(10, '0');
            stringUsage = stringUsage.Substring(10 - dials, dials);
            stringUsage = stringUsage.PadLeft(10, '0');

            calculatedUsage = Convert.ToInt64(stringUsage);

            return calculatedUsage;
        }

        private static double DecodeReading(ref long rawRead, EndpointTranslation endpointTranslation, int msiDials)
        {
            double decoded = 0;

            // Multiplied before any padding or truncation, so the multiplier affects the digit
            // count used below.
            decoded = rawRead * endpointTranslation.Multiplier;

            // Dials can either be sent up from the DataCollector or stored in the Radio Protocol
            int dials = endpointTranslation.Dials;
            // The larger of the session dials and the translation dials wins.
            if (msiDials > endpointTranslation.Dials)
            {
                dials = msiDials;
            }

            // A double's default ToString can include a decimal point or exponent for large or
            // fractional values, and this affects the trimming that follows.
            string stringRead = decoded.ToString();

            string rawReadValue;
            if (stringRead.Length < dials)
            {
                rawReadValue = stringRead.PadLeft(dials, '0');
            }
            else
            {
                rawReadValue = stringRead;
            }

            // Drops TruncationFactor trailing characters. For example, "123450" with factor 1
            // gives 12345. This throws if the factor is larger than the length.
            decoded = Convert.ToDouble(rawReadValue.Remove(rawReadValue.Length - endpointTranslation.TruncationFactor, endpointTranslation.TruncationFactor));
            // The result is then limited to `dials` digits, for example 12345 % 10^4 = 2345.
            decoded = decoded % (Math.Pow(10, dials));

            return decoded;
        }

        private static double DoDecodeRadioRead(long rawRead, Radio.SRead.EndpointType endpointType, string readType, int msiDials)
        {
            double decoded = 0;
            EndpointTranslation endpointTranslation = AppDataController.Instance.GetEndpointTranslation(endpointType, readType);
            // A zero read or a missing translation passes through without multiplier or
            // truncation.
            if (endpointTranslation == null || rawRead == 0)
            {
                decoded = rawRead;
            }
            else
            {
                decoded = DecodeReading(ref rawRead, endpointTranslation, msiDials);
            }

            return decoded;
        }

        private static string DecodeReading(long rawRead, Radio.SRead.EndpointType endpointType, MeterSession msi, MeterSessionAdvancedAMR advAMR)
        {
            double decoded = 0;
            string read = string.Empty;
            decoded = DoDecodeRadioRead(rawRead, endpointType, msi.ReadType, msi.NumberDials);
            read = decoded.ToString();

            string returnedRead;
            // The result is always exactly NumberDials characters: short values are zero-padded
            // and long ones keep their rightmost digits.
            if (read.Length == msi.NumberDials)
            {
                returnedRead = read;
            }
            else if (read.Length < msi.NumberDials)
            {
                // Append zeros
                returnedRead = read.PadLeft(msi.NumberDials, '0');
            }
            else
            {
                // Take out the most significant characters returning only the most precise
                returnedRead = read.Substring(read.Length - msi.NumberDials, msi.NumberDials);
            }

            return returnedRead;
        }

        /// <summary>
        /// Convert a given read from the given session to a format that doesn't include the takeflag.
        /// </summary>
        /// <param name="msi">The meter session.</param>
        /// <param name="endpointType">The endpoint type.</param>
        /// <param name="advAMR">The advanced amr.</param>
        /// <param name="rawRead">The raw read.</param>
        /// <returns>Return a converted interval read.</returns>
        public static string ConvertIntervalRead(MeterSession msi, Radio.SRead.EndpointType endpointType, MeterSessionAdvancedAMR advAMR, string rawRead)
        {
            // This throws on a non-numeric string. The sign is taken off before decoding and added
            // back at the end.
            long intervalRawRead = Convert.ToInt64(rawRead);
            string converted;
            int negativeSwitch = intervalRawRead < 0 ? -1 : 1;
            converted = DecodeReading(CalculateRolloverUsage(intervalRawRead* negativeSwitch, advAMR.RolloverDials), endpointType, msi, advAMR);

            // With no decimals, or too few digits for the decimal point, the value is
            // right-aligned to 11 characters and not given a decimal point.
            if (msi.NumberDecimals == 0 || converted.Trim().Length < msi.NumberDecimals)
            {
                converted = converted.PadLeft(11);
            }
            else
            {
                // For example, "012345" with 2 decimals becomes "0123.45".
                converted = converted.Trim().Insert(converted.Trim().Length - msi.NumberDecimals, ".");
            }

            return string.Format("{0}{1}", negativeSwitch == -1 ? "-" : string.Empty, converted);
        }

        /// <summary>
        /// Changes the walk by read value into its appropriate readID count and
        /// includes decimals.
        /// </summary>
        /// <param name="msi">The meter session.</param>
        /// <param name="rawRead">The raw read.</param>
        /// <param name="endpointType">The endpoint type.</param>
        /// <returns>Formatted walk by read.</returns>
        public static string ConvertWalkByRead(MeterSession msi, string rawRead, Radio.SRead.EndpointType endpointType)
        {
            Radio.SRead.EndpointType savedEndpointType = endpointType;
            string savedReadType = msi.ReadType;

            // Q-variant endpoints are looked up with the translations of their base types.
            if (endpointType == Radio.SRead.EndpointType.QRead)
            {
                savedEndpointType = Radio.SRead.EndpointType.Kwh;
            }
            else if (endpointType == Radio.SRead.EndpointType.QTOU)
            {
                savedEndpointType = Radio.SRead.EndpointType.TOU;
            }

            return FormatRead(rawRead, savedEndpointType, msi.NumberDials, msi.NumberDecimals, savedReadType);
        }

        /// <summary>
        /// Returns the raw number for a given formattedRead.
        /// </summary>
        /// <param name="formattedRead">The Formatted Read.</param>
        /// <returns>Read without decimal separator and any extra decimals.</returns>
        public static string GetRawRead(string formattedRead)
        {
            string rawRead = string.Empty;
            if (!string.IsNullOrEmpty(formattedRead))
            {
                // Only the first separator is removed; extra decimals are not stripped despite the
                // summary.
                int index = formattedRead.IndexOf(m_DecimalSeparator, System.StringComparison.OrdinalIgnoreCase);
                if (index < 0)
                {
                    rawRead = formattedRead;
                }
                else
                {
                    rawRead = formattedRead.Remove(index, m_DecimalSeparatorSize);
                }
            }

            return rawRead;
        }

        private static string FormatRead(string read, Radio.SRead.EndpointType eType, int numDials, int numDecimals, string rType)
        {
            string formattedRead = read;
            double multiplier;
            int truncationFactor;
            var endpointTranslation = AppDataController.Instance.GetEndpointTranslation(eType, rType);
            if (endpointTranslation != null)
            {
                truncationFactor = endpointTranslation.TruncationFactor;
                multiplier = endpointTranslation.Multiplier;
                // This throws on non-numeric or negative input, and on values beyond the uint
                // range. Without a translation, the raw string is returned unformatted.
                formattedRead = ConvertWalkByToRead(Convert.ToUInt32(read), numDials, numDecimals, truncationFactor, multiplier);
            }

            return formattedRead;
        }

        /// <summary>
        /// Given a <see cref="ISupportConsumption"/> from the protocol library, translate the reads into a string format including
        /// decimals.
        /// </summary>
        /// <param name="supportConsumption">The object to be decoded.</param>
        /// <param name="eType">The endpoint type.</param>
        /// <param name="numDials">The number of dials.</param>
        /// <param name="numDecimals">The number of decimals.</param>
        /// <param name="rType">The read type.</param>
        /// <returns>Formatted radio reads.</returns>
        public static string FormatRadioReads(Galrivan.Mobile.Radio.Communication.SRead.Endpoints.ISupportConsumption supportConsumption, Radio.SRead.EndpointType eType, int numDials, int numDecimals, string rType)
        {
            string formattedRead = supportConsumption.Reading.Read.ToString();
            double multiplier;
            int truncationFactor;
            var endpointTranslation = AppDataController.Instance.GetEndpointTranslation(eType, rType);
            if (endpointTranslation != null)
            {
                truncationFactor = endpointTranslation.TruncationFactor;
                multiplier = endpointTranslation.Multiplier;
                // A null read type takes its dial count from the translation and overrides the
                // numDials argument.
                if (rType == null)
                {
                    numDials = endpointTranslation.Dials;
                }

                var rawRead = supportConsumption.Reading.RawRead;
                if (supportConsumption.Reading.PacketType == Radio.PacketType.InvalidEndpoint)
                {
                    // An invalid endpoint shows as one "?" per dial.
                    formattedRead = string.Concat(System.Linq.Enumerable.Repeat("?", numDials));
                }
                else if (supportConsumption.Reading.PacketType == Radio.PacketType.InvalidModule)
                {
                    Radio.SRead.DeviceClass deviceClass = 0;
                    if (rawRead != null)
                    {
                        Enum.TryParse(rawRead.DeviceClass.ToString(), out deviceClass);
                    }

                    // Only cellular gateway devices (device class CP) get a five-character "?" marker. Other invalid
                    // modules keep the raw read text.
                    if (deviceClass == Radio.SRead.DeviceClass.CP)
                    {
                       
                            formattedRead = string.Concat(System.Linq.Enumerable.Repeat("?", 5));
                        
                    }
                }
                else
                {
                    formattedRead = ConvertWalkByToRead(Convert.ToUInt32(formattedRead), numDials, numDecimals, truncationFactor, multiplier);
                }

            }

            return formattedRead;
        }

        /// <summary>
        /// Converts walk by file read to a full read including decimals.
        /// </summary>
        /// <param name="read">The value to be converted.</param>
        /// <param name="numDials">Number of dials.</param>
        /// <param name="numDecimals">Number of decimals expected.</param>
        /// <param name="truncation">Truncation factor.</param>
        /// <param name="multiplier">Multiplier factor.</param>
        /// <returns>Read value.</returns>
        private static string ConvertWalkByToRead(ulong read, int numDials, int numDecimals, int truncation, double multiplier)
        {
            // A zero multiplier is treated as 1, so the read is not wiped out.
            if (multiplier == 0)
            {
                multiplier = 1;
            }

            // The product is cast back to ulong, so any fraction is dropped. For example, 12345 *
            // 0.1 = 1234.5 becomes 1234.
            string value = ConvertRead((ulong)(read * multiplier));
            int valLength = value.Length;
            // If truncation removes every digit, the result is all zeros once padded.
            if (valLength <= truncation)
            {
                value = string.Empty;
            }
            else
            {
                valLength -= truncation;
                // Truncation removes the lowest digits, and the dial limit then keeps the
                // rightmost numDials digits. For example, "1234567" with truncation 1 and 4 dials
                // gives "3456".
                value = value.Substring(0, valLength);

                valLength = value.Length;
                if (valLength > numDials)
                {
                    int takeOut = valLength - numDials;
                    value = value.Substring(takeOut);
                }
            }

            value = value.PadLeft(numDials, '0');

            if (numDecimals > 0)
            {
                valLength = value.Length;
                if (numDecimals <= valLength)
                {
                    // For example, "3456" with 2 decimals gives "34.56".
                    value = value.Insert(valLength - numDecimals, ".");
                }
            }

            return value;
        }

        /// <summary>
        /// Converts the consumption to a string, adjust by multiplier.
        /// </summary>
        /// <param name="consumptionRead">The consumption to convert.</param>
        /// <returns>Converted read.</returns>
        private static string ConvertRead(ulong consumptionRead)
        {
            string value = string.Empty;

            value = consumptionRead.ToString();
            if (value.Length > MAX_READ_LENGTH)
            {
                // Keeps the leading 10 digits. This cuts the low-order end, unlike the dial
                // trimming, which keeps the rightmost digits.
                value = value.Substring(0, MAX_READ_LENGTH);
            }

            return value;
        }

        /// <summary>
        /// Perform formatting of MSI previous read, given # dials and # decimals.
        /// </summary>
        /// <param name="read">The value to be formatted.</param>
        /// <param name="numDials">Number of dials.</param>
        /// <param name="numDecimals">Number of decimals expected.</param>
        /// <returns>Formatted read value.</returns>
        public static string FormatPreviousReadWithDialsDecimals(string read, int numDials, int numDecimals)
        {
            // Throws on a null read. A long value keeps its leftmost numDials characters, unlike
            // the walk-by path, which keeps the rightmost.
            int valLength = read.Length;
            string formattedRead = null;

            if (valLength >= numDials)
            {
                formattedRead = read.Substring(0, numDials);
            }
            else
            {
                formattedRead = read.PadLeft(numDials, '0');
            }

            if (numDecimals > 0)
            {
                valLength = formattedRead.Length;
                if (numDecimals <= valLength)
                {
                    formattedRead = formattedRead.Insert(valLength - numDecimals, ".");
                }
            }

            return formattedRead;
        }
    }
}
