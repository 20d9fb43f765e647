/*
 * Holds what every parsed NMEA sentence shares: the raw text, the fix time in UTC and the validity
 * flag. It also provides checksum validation and date/time conversion, which subclasses call from
 * their Parse override. Subclasses set IsValid and FixDateTimeUTC through the internal setters.
 */
#region Using Directives

using System;

#endregion

namespace Galrivan.Mobile.Radio.SRead.NMEASentences
{
    #region NMEASentenceBase Class
    /// <summary>
    /// Base Class for any NMEASentence
    /// </summary>
    public abstract class NMEASentenceBase : INMEASentence
    {
        public NMEASentenceBase(string nmeaSentence)
        {
            RawSentence = nmeaSentence;
        }
        public NMEASentenceBase()
        {

        }

        #region Public Properties
        /// <summary>
        /// Returns the raw NMEA sentence.
        /// </summary>
        public string RawSentence { get; private set; }
        /// <summary>
        /// Returns the fix date and time in UTC.
        /// <para/>
        /// A null value is returned if insufficient conditions are met to warrant a valid fix.
        /// </summary>
        public DateTime? FixDateTimeUTC { get; internal set; }
        /// <summary>
        /// Returns whether the sentence is valid or not.
        /// </summary>
        public bool IsValid { get; internal set; }
        public abstract string SentenceType { get; }
        #endregion
        #region Protected Methods
        internal bool ValidateChecksum(string nmeaSentence)
        {
            bool IsValid = true;
            // The sentence must end with '*' and the checksum characters at the offsets from the
            // end given by NMEASuffixLength. Trailing characters such as a line break shift those
            // offsets and fail validation, and a string shorter than the suffix makes Substring
            // throw.
            IsValid = nmeaSentence.Substring(nmeaSentence.Length - (int)NMEASuffixLength.CheckSumDelimGroup, (int)NMEASuffixLength.CheckSumDelim).Equals("*");
            

            if (IsValid)
            {
                // Compared ordinally against the uppercase X2 hex from GetChecksum, so a checksum
                // written in lowercase hex does not match.
                IsValid = nmeaSentence.Substring(nmeaSentence.Length - (int)NMEASuffixLength.ChecksumByteGroup).Equals(GetChecksum(nmeaSentence));
            }
            return IsValid;
        }

        internal static string GetChecksum(string nmeaSentence)
        {
            // XORs every character after '$' up to but not including '*'. For $AB*, 0x41 ^ 0x42 =
            // 0x03 gives "03". A character above 0xFF makes Convert.ToByte throw
            // OverflowException.
            byte checkSum = Convert.ToByte(nmeaSentence[nmeaSentence.IndexOf('$') + 1]);
            for (int i = nmeaSentence.IndexOf('$') + 2; i < nmeaSentence.IndexOf('*'); i++)
                checkSum ^= Convert.ToByte(nmeaSentence[i]);

            return checkSum.ToString("X2");
        }

        internal Nullable<DateTime> ConvertDateAndTime(string date, string time)
        {
            int numDateChar = 6;
            int numTimeChar = 6;

            if ((numDateChar <= date.Length) && (numTimeChar <= time.Length))
            {
                // date is ddMMyy and time is hhmmss, and the two-digit year is placed in the
                // century of the current UTC year. Non-digit text throws FormatException, and an
                // impossible value such as month 13 makes the DateTime constructor throw
                // ArgumentOutOfRangeException.
                int CurrentYearBeginning = (DateTime.UtcNow.Year / 100) * 100;
                int DateYear = Convert.ToInt32(date.Substring(4));

                return new DateTime(CurrentYearBeginning + DateYear, Convert.ToInt32(date.Substring(2, 2)),
                        Convert.ToInt32(date.Substring(0, 2)), Convert.ToInt32(time.Substring(0, 2)),
                        Convert.ToInt32(time.Substring(2, 2)), Convert.ToInt32(time.Substring(4, 2)),
                        DateTimeKind.Utc);
            }
            else
            {
                // If either string is shorter than six characters, including an empty field, the
                // result is null rather than a date.
                return new Nullable<DateTime>();
            }

        }

        internal abstract bool Parse(string nmeaSentence);
        #endregion
    }

    #endregion

}
