/*
 * Parses a $GPRMC sentence into fix status, position, speed, heading and a fix date and time. The
 * constructor that takes a sentence sets IsValid from Parse. After the prefix and checksum checks,
 * Parse reads each field and then requires an active fix, recognized hemisphere letters and a
 * usable date and time. Position values are kept in the sentence's ddmm.mmmm form and are not
 * converted to decimal degrees.
 */
using System;
using System.Globalization;

using Galrivan.Mobile.Radio.SRead.NMEASentences;

using Galrivan.Mobile.Radio.Diagnostics;

namespace Galrivan.Mobile.Radio.SRead.NMEASentences
{
    #region GPRMC sentences class
    public class RMC : NMEASentenceBase
    {
        internal RMC() : base()
        {
        }

        internal RMC(string nmeaSentence)
            : base(nmeaSentence)
        {
            IsValid = Parse(nmeaSentence);
        }


        public override string SentenceType
        {
            get { return "RMC"; }
        }

        #region Public Properties
        public FixStatus FixStatus { get; private set; }
        public double LatitudeDegrees { get; private set; }
        public Direction LatitudeDirection { get; private set; }
        public double LongitudeDegrees { get; private set; }
        public Direction LongitudeDirection { get; private set; }
        public double SpeedInMph { get; private set; }
        public double HeadingInDegrees { get; private set; }
        public double MagneticVariation { get; private set; }
        public Direction MagneticVariationDirection { get; private set; }
        #endregion

        #region Protected Methods
        internal override bool Parse(string nmeaSentence)
        {
            bool parsingSuccess = false;

            // Recommended Minimum Navigation Information
            // ==========================================

            // Provides time, date, position, course and speed data provided by a GPS navigation receiver.

            // RMC: Recommended Minimum sentence C
            // 123519       Fix taken at 12:35:19 UTC
            // A            GPS valid / Value of A or V - Status A: valid warning: V: possible issue
            // 4807.038,N   Latitude 48 deg 07.038' N
            // 01131.000,E  Longitude 11 deg 31.000' E
            // 022.4        Speed over the ground in knots
            // 084.4        Track angle in degrees True
            // 230394       Date - 23rd of March 1994
            // 003.1,W      Magnetic Variation
            // *6A          The checksum data, always begins with *

            // extra: 'D' for differential positioning

            // Example: $GPRMC,135339.000,A,3707.3345,N,12209.4481,W,6.249,121.06,180113,,,A*4A
            if (parsingSuccess = nmeaSentence.StartsWith("$GPRMC"))
            {
                parsingSuccess = ValidateChecksum(nmeaSentence);
            }

            if (parsingSuccess)
            {
                string[] NmeaArr = nmeaSentence.Split(',');
                if (NmeaArr.Length > 0)
                {
                    string lastKnownTime = NmeaArr[(int)NMEAElementIdx.RMC_LastKnownTime];

                    // Only the exact letter A counts as Active. V, an empty field or anything else
                    // gives Void, which later fails the final check.
                    this.FixStatus = NmeaArr[(int)NMEAElementIdx.RMC_IsFixAvailable].Equals("A") ? FixStatus.Active : FixStatus.Void;

                    double tempDouble;
                    // Latitude is stored as sent, e.g. 3707.3345 for 37 degrees 7.3345 minutes. An
                    // unparsable value leaves the property at 0 without failing the parse.
                    if (Double.TryParse(NmeaArr[(int)NMEAElementIdx.RMC_LatitudeDegrees], NumberStyles.Float, CultureInfo.InvariantCulture, out tempDouble))
                    {
                        this.LatitudeDegrees = tempDouble;
                    }
                    // Any letter other than N, S, E or W maps to Unknown and makes Parse return
                    // false.
                    this.LatitudeDirection = NmeaArr[(int)NMEAElementIdx.RMC_LatitudeDirection].ToDirection();

                    if (Double.TryParse(NmeaArr[(int)NMEAElementIdx.RMC_LongitudeDegrees], NumberStyles.Float, CultureInfo.InvariantCulture, out tempDouble))
                    {
                        this.LongitudeDegrees = tempDouble;
                    }
                    this.LongitudeDirection = NmeaArr[(int)NMEAElementIdx.RMC_LongitudeDirection].ToDirection();

                    if (double.TryParse(NmeaArr[(int)NMEAElementIdx.RMC_SpeedInMph], NumberStyles.Float, CultureInfo.InvariantCulture, out tempDouble))
                    {
                        // The field is speed over ground in knots, converted at 1 knot =
                        // 1.1507771555 mph, so 6.249 knots gives about 7.19 mph.
                        this.SpeedInMph =  tempDouble * 1.1507771555;
                    }

                    if (double.TryParse(NmeaArr[(int)NMEAElementIdx.RMC_HeadingInDegrees], NumberStyles.Float, CultureInfo.InvariantCulture, out tempDouble))
                    {
                        this.HeadingInDegrees = tempDouble;
                    }

                    // Unlike GGA, the date comes from the sentence itself, in ddMMyy form.
                    string currentDay = NmeaArr[(int)NMEAElementIdx.RMC_CurrentDate];

                    // Null when the date or time field is shorter than six characters, which the
                    // check below treats as failure. Malformed digits throw an exception instead
                    // of failing the check.
                    this.FixDateTimeUTC = base.ConvertDateAndTime(currentDay, lastKnownTime);
                                                
                    // finally, perform sanity check
                    parsingSuccess &= (this.FixStatus == FixStatus.Active &&
                                        this.LatitudeDirection != Direction.Unknown &&
                                        this.LongitudeDirection != Direction.Unknown &&
                                        this.FixDateTimeUTC != null);
                }
            }
            // True only when the prefix, checksum, active status, both directions and the
            // date/time all pass. Speed, heading and the position numbers may fail to parse
            // without affecting the result.
            return parsingSuccess;
        }

        #endregion
    }
        #endregion
}
