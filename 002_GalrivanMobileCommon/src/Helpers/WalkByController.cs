using System;
using Galrivan.Mobile.Common.Repository;
using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Radio.SRead;
using System.Collections.Generic;
using GalaSoft.MvvmLight.Ioc;
using System.Linq;
using Galrivan.Mobile.Radio.Communication.SRead.Endpoints;
using Galrivan.Mobile.Radio.Communication.SRead.Packets;
using Galrivan.Mobile.Radio.Communication.SRead.Packets.Payloads;

namespace Galrivan.Mobile.Common.Helpers
{
    /// <summary>
    /// Used for reading raw read from db and converting raw into displayable format.
    /// </summary>
    public sealed class WalkByController
    {
        /// <summary>
        /// Used as maximum read length
        /// </summary>
        public static readonly int MAX_READ_LENGTH = 10;
        /// <summary>
        /// Field initializers run before the static constructor, which sets these two again; the
        /// separator size must always equal the separator length for GetRawRead to remove it
        /// correctly.
        /// </summary>
        private static string m_DecimalSeparator = ".";
        private static int m_DecimalSeparatorSize = 1;

        /// <summary>
        /// Device class value of an endpoint information packet whose read is shown as unknown.
        /// </summary>
        private const int DeviceClassWithoutReading = 2;

        /// <summary>
        /// Gets or sets the m_ repository.
        /// </summary>
        /// <value>The m_ repository.</value>
        private static IRepository m_Repository = SimpleIoc.Default.GetInstance<IRepository>();

        /// <summary>
        /// Initializes the <see cref="WalkByController" /> class.
        /// </summary>
        static WalkByController()
        {
            m_DecimalSeparator = ".";
            m_DecimalSeparatorSize = m_DecimalSeparator.Length;
        }


        /// <summary>
        /// This method  converts a Rollover Code to number of Rollover dials.
        /// </summary>
        /// <param name="value">Rollover Code to be converted</param>
        /// <param name="extendedEndpointType">Length of the endpoint ID</param>
        /// <returns>Number of Rollover dials as integer.</returns>
        public static int ConvertRolloverCodeToRolloverDials(int value, int extendedEndpointType)
        {
            // Rollover codes 1 to 4 map to 5 to 8 dials; codes 5 to 7 and unknown codes depend on
            // the endpoint type in the low nibble of extendedEndpointType.
            int numDials = 4;
            // Only the low four bits give the base endpoint type, e.g. 0x23 & 0x0F = 3; the full
            // value is still used below to pick the extended variant.
            int typeOfEndpoint = (int)extendedEndpointType & 0x0F;
            switch (value)
            {
                case 1: numDials = 5; break;
                case 2: numDials = 6; break;
                case 3: numDials = 7; break;
                case 4: numDials = 8; break;
                case 5:
                case 6:
                case 7:
                    if (typeOfEndpoint == (int)EndpointType.SrXcvr)
                    {
                        // Compared against the whole extended value, not the masked type, so only
                        // these exact extended types get 9 dials.
                        switch (extendedEndpointType)
                        {
                            case (int)ExtendedEndpointType.SRXCVR2SealedLithium:
                            case (int)ExtendedEndpointType.SRXCVR2SealedSuperCap:
                            case (int)ExtendedEndpointType.SZLTCNCR:
                                numDials = 9;
                                break;
                            default:
                                numDials = 8;
                                break;
                        }
                    }
                    else
                    {
                        numDials = 9;
                    }
                    break;
                default:
                    // Codes outside 1 to 7 (including 0 and negatives) fall back to 8 dials for
                    // dials-only endpoints and 4 otherwise.
                    if (typeOfEndpoint == (int)EndpointType.SrDialsOnly)
                    {
                        numDials = 8;
                    }
                    else
                    {
                        numDials = 4;
                    }
                    break;
            }
            return numDials;
        }

        #region RawRead Calculation

        private static long CalculateRolloverUsage(long rawRead, int dials)
        {
            // Pads to 10 characters so Substring can take the last dials digits; e.g. rawRead
            // 1234567, dials 4 gives "0001234567" and keeps "4567". Dials above 10, or a read
            // longer than 10 digits, do not line up with this.
            var x = rawRead.ToString().PadLeft(10, '0');  // API expects 10 character read
            return Convert.ToInt64(x.Substring(10 - dials, dials).PadLeft(10, '0'));
        }

        private static double DecodeReading(ref long rawRead, EndpointTranslation endpointTranslation, int msiDials)
        {
            double decoded = 0;

            // Scales the raw count by the translation multiplier before the truncation and dial
            // limits are applied.
            decoded = rawRead * endpointTranslation.Multiplier;

            int dialsToKeep = endpointTranslation.Dials; // dials after translation
            // Keeps whichever dial count is larger so the session's dials are not cut off by a
            // smaller translation setting.
            if (msiDials > endpointTranslation.Dials)
            {
                dialsToKeep = msiDials;
            }

            // The endpoint translation may or may not use padding.
            // Pad now in case endpoint translation does not.
            var str = decoded.ToString();
            string paddedString;
            if (str.Length < dialsToKeep)
                paddedString = str.PadLeft(dialsToKeep, '0');
            else
                paddedString = str;

            // Drops the lowest TruncationFactor digits of the scaled value; e.g. "123456" with
            // factor 2 becomes 1234. The string must be longer than the factor.
            decoded = Convert.ToDouble(paddedString.Remove(paddedString.Length - endpointTranslation.TruncationFactor, endpointTranslation.TruncationFactor));
            // Keeps only the lowest dialsToKeep digits, modelling dial rollover; e.g. 1234 with 3
            // dials becomes 234.
            decoded = decoded % Math.Pow(10, dialsToKeep);

            return decoded;
        }

        private static double DoDecodeRadioRead(long rawRead, EndpointType endpointType, string readType, int msiDials, List<EndpointTranslation> endpointTranslations)
        {
            double decoded = 0;
            EndpointTranslation endpointTranslation = GetEndpointTranslation(endpointType, readType, endpointTranslations);
            // A missing translation or a zero read is passed through unchanged, skipping
            // multiplier and truncation.
            if ((endpointTranslation == null) || (rawRead == 0))
            {
                decoded = rawRead;
            }
            else
            {
                decoded = DecodeReading(ref rawRead, endpointTranslation, msiDials);
            }

            return decoded;
        }

        private static string DecodeReading(long rawRead, EndpointType endpointType, MeterSession msi, List<EndpointTranslation> endpointTranslations)
        {
            double decoded = DoDecodeRadioRead(rawRead, endpointType, msi.ReadType, msi.NumberDials, endpointTranslations);

            // The ideal output format would be something similar to the second if-else block.
            // However, this algorithm must stay backwards compatible and match previous calculations.
            var output = decoded.ToString();
            string paddedStr;
            // The result is always exactly msi.NumberDials characters: equal lengths pass, shorter
            // ones are zero padded, longer ones keep the lowest digits.
            if (output.Length == msi.NumberDials)
                paddedStr = output;
            else if (output.Length < msi.NumberDials)
                paddedStr = output.PadLeft(msi.NumberDials, '0');
            else
                // Prior to converting to a string, the algorithm always removed the 2 highest dials
                // from the output string to match msi.NumberDials.
                // This results in an incorrect calculation when dialsToKeep (a temporary variable) is
                // greater than the msi.NumberDials, but gets everything to work out correctly as
                // long as all reading values don't exceed msi.NumberDials.
                paddedStr = output.Substring(output.Length - msi.NumberDials, msi.NumberDials);

            return paddedStr;
        }
        #endregion

        #region Read Conversions
        /// <summary>
        /// This method converts raw interval data into formatted read
        /// </summary>
        /// <param name="msi">MeterSession as msi</param>
        /// <param name="endpointType">EndpointType</param>
        /// <param name="advAMR">MeterSessionAdvancedAMR as advAMR</param>
        /// <param name="rawRead">raw read</param>
        /// <param name="endpointTranslations">EndpointTranslation</param>
        /// <returns>Formatted read</returns>
        public static string ConvertIntervalRead(MeterSession msi, EndpointType endpointType, MeterSessionAdvancedAMR advAMR, string rawRead, List<EndpointTranslation> endpointTranslations)
        {
            long ProcessedRead = Convert.ToInt64(rawRead);
            string retvalue;

            // The sign is stripped before rollover and decoding, which work only on digit strings,
            // and is put back on the final text.
            int sign = (ProcessedRead < 0) ? -1 : 1;  // Save sign of reading
            // Rollover keeps only the lowest RolloverDials digits of the magnitude.
            var val = CalculateRolloverUsage(ProcessedRead * sign, advAMR.RolloverDials);
            retvalue = DecodeReading(val, endpointType, msi, endpointTranslations);

            // If no decimals, no need to decimalize format
            if (msi.NumberDecimals == 0 || retvalue.Trim().Length < msi.NumberDecimals)
                retvalue = retvalue.PadLeft(11);
            else
                retvalue = retvalue.Trim().Insert(retvalue.Trim().Length - msi.NumberDecimals, ".");

            // Add the negative sign back if it was originally negative
            return $"{(sign == -1 ? "-" : "")}{retvalue}";
        }

        /// <summary>
        /// This method converts raw WalkBy read into formatted read
        /// </summary>
        /// <param name="msi">MeterSession as msi</param>
        /// <param name="rawRead">raw read</param>
        /// <param name="endpointType">EndpointType</param>
        /// <param name="endpointTranslations">EndpointTranslation</param>
        /// <returns>Formatted read</returns>
        public static string ConvertWalkByRead(MeterSession msi, string rawRead, EndpointType endpointType, List<EndpointTranslation> endpointTranslations)
        {
            string convertedRead = string.Empty;
            EndpointType eType = endpointType;
            // Super revisions are decoded with the translation rules of the matching sealed
            // revision.
            string readType = msi.ReadType;
            // Convert Supers to Sealed
            if (eType == EndpointType.SuperRev2)
                eType = EndpointType.SealedRev2;
            else if (eType == EndpointType.SuperRev3)
                eType = EndpointType.SealedRev3;

            convertedRead = FormatRead(rawRead, eType, msi.NumberDials, msi.NumberDecimals, readType, endpointTranslations);

            return convertedRead;
        }
        /// <summary>
        /// This method returns RawRead
        /// </summary>
        /// <param name="formattedRead">a string type value</param>
        /// <returns> RawRead</returns>
        public static string GetRawRead(string formattedRead)
        {
            string rawRead_Out = string.Empty;

            if (!string.IsNullOrEmpty(formattedRead))
            {
                // Only the first separator is removed; e.g. "0123.45" gives "012345". Null or
                // empty input returns an empty string.
                int index = formattedRead.IndexOf(m_DecimalSeparator, StringComparison.OrdinalIgnoreCase);
                if (index < 0)
                {
                    rawRead_Out = formattedRead;
                }
                else
                {
                    rawRead_Out = formattedRead.Remove(index, m_DecimalSeparatorSize);
                }
            }
            return rawRead_Out;
        }

        /// <summary>
        /// This method converts raw read into formatted read
        /// </summary>
        /// <param name="read">raw read</param>
        /// <param name="eType">EndpointType</param>
        /// <param name="numDials">number of dials</param>
        /// <param name="numDecimals">number of decimals</param>
        /// <param name="rType">read type</param>
        /// <param name="endpointTranslations">endpoint translation</param>
        /// <returns>Formatted read</returns>
        private static string FormatRead(string read, EndpointType eType, int numDials, int numDecimals, string rType, List<EndpointTranslation> endpointTranslations)
        {
            string newRead = read;
            EndpointTranslation endPointTranslation = GetEndpointTranslation(eType, rType, endpointTranslations);

            // Without a matching translation the raw text is returned as given, unformatted.
            if (endPointTranslation != null)
            {
                int truncation = endPointTranslation.TruncationFactor;
                double multiplier = endPointTranslation.Multiplier;
                // The raw text must parse as a non-negative 32-bit value, otherwise Convert
                // throws.
                newRead = ConvertWalkByToRead(Convert.ToUInt32(read), numDials, numDecimals, truncation, multiplier);
            }
            return newRead;
        }

        /// <summary>
        /// This methods supports Radio Reads.
        /// </summary>
        /// <param name="supportConsumption">Support Consumption</param>
        /// <param name="eType">Endpoint Type</param>
        /// <param name="numDials">Number of Dials</param>
        /// <param name="numDecimals">Number of Decimals</param>
        /// <param name="rType">ReadType</param>
        /// <returns>Formatted Read</returns>
        public static string FormatRadioReads(ISupportConsumption supportConsumption, EndpointType eType, int numDials, int numDecimals, string rType)
        {
            string newRead = supportConsumption.Reading.Read.ToString();

            // Uses the cached translations from the repository resolved when the class was first
            // used.
            EndpointTranslation endPointTranslation = GetEndpointTranslation(eType, rType, m_Repository.CodesCache.EndpointTranslations);

            if (endPointTranslation != null)
            {
                int truncation = endPointTranslation.TruncationFactor;
                double multiplier = endPointTranslation.Multiplier;
                if (rType == null)
                {
                    // A null read type takes the dial count from the translation instead of the
                    // caller.
                    numDials = endPointTranslation.Dials;
                }

                SReadPacket rawRead = supportConsumption.Reading.RawRead;

                if (supportConsumption.Reading.PacketType == (byte)SReadPacketType.Rssi)
                {
                    // Signal strength packets carry no reading, so one question mark per dial is
                    // shown.
                    newRead = string.Concat(Enumerable.Repeat("?", numDials));
                }
                else if (supportConsumption.Reading.PacketType == (byte)SReadPacketType.EndpointInformation)
                {
                    DeviceClass deviceClass = default(DeviceClass);
                    if (rawRead != null)
                    {
                        Enum.TryParse(rawRead.DeviceClass.ToString(), out deviceClass);
                    }

                    // Endpoint information packets of this device class show five question marks;
                    // other device classes keep the unformatted read text.
                    if (Convert.ToInt32(deviceClass) == DeviceClassWithoutReading)
                    {
                        newRead = string.Concat(Enumerable.Repeat("?", 5));
                    }
                }
                else
                {
                    newRead = ConvertWalkByToRead(Convert.ToUInt32(newRead), numDials, numDecimals, truncation, multiplier);
                }
            }
            return newRead;

        }

        /// <summary>
        /// This method converts WalkBy read to raw read
        /// </summary>
        /// <param name="read">read</param>
        /// <param name="numDials">number of dials</param>
        /// <param name="numDecimals">number of decimals</param>
        /// <param name="truncation">truncation factor</param>
        /// <param name="multiplier">multiplier</param>
        /// <returns>Raw read</returns>
        private static string ConvertWalkByToRead(ulong read, int numDials, int numDecimals, int truncation, double multiplier)
        {
            string convertedValue = string.Empty;

            // A zero multiplier is treated as 1 so an unset multiplier does not zero every
            // reading.
            if (multiplier == 0.0)
            {
                multiplier = 1;
            }

            // The product is truncated toward zero when cast; e.g. read 1234 times 0.5 gives 617.
            convertedValue = ConvertRead((ulong)(read * multiplier));

            int convertedValueSize = convertedValue.Length;

            // If the converted value has fewer spots than the truncataion factor, it will
            // not contribute any values to the left of the decimal point. Return an
            // empty value in this case. Otherwise, truncate the converted value by the
            // truncation factor.
            if (convertedValueSize <= truncation)
            {
                // Too few digits to survive truncation yields an empty value, which the padding
                // below turns into all zeros.
                convertedValue = string.Empty;
            }
            else
            {
                // Truncate converted value by truncation factor.
                convertedValueSize = convertedValueSize - truncation;
                convertedValue = convertedValue.Substring(0, convertedValueSize);
                convertedValueSize = convertedValue.Length;

                // If the number of dials is smaller than the spots to the left of the decimal point,
                // drop off the higher dials.
                if (convertedValueSize > numDials)
                {
                    // Keeps the lowest numDials digits; e.g. "1234567" with 5 dials becomes
                    // "34567".
                    int start = convertedValueSize - numDials;
                    convertedValue = convertedValue.Substring(start);
                }
            }

            // Prefix with "0"
            convertedValue = convertedValue.PadLeft(numDials, '0');

            // Tack on decimals if there are any decimals to work with ...
            if (numDecimals > 0)
            {
                convertedValueSize = convertedValue.Length;
                // ... but only if the number of decimals does not exceed the length of the value.
                if (numDecimals <= convertedValueSize)
                {
                    // The separator splits the padded dials; e.g. "01234" with 2 decimals becomes
                    // "012.34". More decimals than characters leaves no separator.
                    convertedValue = convertedValue.Insert(convertedValueSize - numDecimals, ".");
                }

            }

            return convertedValue;
        }

        /// <summary>
        /// This method converts read to string type
        /// </summary>
        /// <param name="consumptionRead">consumption read</param>
        /// <returns>The converted read</returns>
        private static string ConvertRead(ulong consumptionRead)
        {
            string retString = string.Empty;
            retString = consumptionRead.ToString();
            // Long values keep their leading ten digits, dropping low digits, unlike the dial
            // trimming which drops high ones.
            if (retString.Length > MAX_READ_LENGTH)
            {
                retString = retString.Substring(0, MAX_READ_LENGTH);
            }
            return retString;
        }

        /// <summary>
        /// This method is used to format the previous read based on the number of dials and digits
        /// </summary>
        /// <param name="read">previous read</param>
        /// <param name="numDials">number of dials</param>
        /// <param name="numDecimals">number of decimals</param>
        /// <returns>formatted string</returns>
        public static string FormatPreviousReadWithDialsDecimals(string read, int numDials, int numDecimals)
        {
            int readSize = read.Length;
            string newRead = null;
            // Truncate Read if > Dials
            if (readSize >= numDials)
            {
                // Unlike the conversions above, this keeps the leading digits; e.g. "123456" with
                // 4 dials gives "1234". A null read throws.
                newRead = read.Substring(0, numDials);
            }
            // Prefix it with "0"
            else
            {
                newRead = read.PadLeft(numDials, '0');
            }

            // Tack on decimals if there are decimals to highlight
            // Only do insertion if the number of decimals is less than read
            // length. 
            if (numDecimals > 0)
            {
                readSize = newRead.Length;
                if (numDecimals <= readSize)
                {
                    newRead = newRead.Insert(readSize - numDecimals, ".");
                }
            }

            return newRead;
        }
        /// <summary>
        /// This method is used to return EndpointTranslation
        /// </summary>
        /// <param name="eType">EndpointType</param>
        /// <param name="rType">ReadType</param>
        /// <param name="EndpointTranslations">List<EndpointTranslation></param>
        /// <returns> EndpointTranslation</returns>
        public static EndpointTranslation GetEndpointTranslation(EndpointType eType, string rType, List<EndpointTranslation> EndpointTranslations)
        {
            EndpointTranslation retTranslation = null;
            if (EndpointTranslations != null)
            {
                foreach (EndpointTranslation translation in EndpointTranslations)
                {
                    // An exact endpoint type and read type match wins; a null read type matches
                    // only a translation whose read type is null.
                    if ((translation.TypeOfEndpoint == eType) && (translation.ReadType == rType))
                    {
                        retTranslation = translation;
                        break;
                    }
                }

                // Falls back to the first translation for the endpoint type regardless of read
                // type, so list order decides which is used.
                if (retTranslation == null)
                {
                    foreach (EndpointTranslation translation in EndpointTranslations)
                    {
                        if (translation.TypeOfEndpoint == eType)
                        {
                            retTranslation = translation;
                            break;
                        }
                    }
                }
            }
            return retTranslation;
        }

        #endregion
    }  // end class WalkByController

}  // namespace Galrivan.Mobile.Common.Helpers
