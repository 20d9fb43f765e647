/*
 * Parses a $GPGGA sentence into fix quality, satellite count, HDOP, altitude and a fix time. The
 * constructor that takes a sentence stores it as RawSentence and sets IsValid from Parse. Parse
 * proceeds only when both the $GPGGA prefix and the checksum check out. GGA carries only the time
 * of day, so the date comes from the device clock.
 */
#region Using Directives

using System;
using System.Globalization;

using Galrivan.Mobile.Radio.SRead.NMEASentences;

using Galrivan.Mobile.Radio.Diagnostics;

#endregion

namespace Galrivan.Mobile.Radio.SRead.NMEASentences
{
    #region GPGGA sentences class
    public class GGA : NMEASentenceBase
    {
        internal GGA() : base()
        {
        }

        internal GGA(string nmeaSentence)
            : base(nmeaSentence)
        {
            // IsValid reflects only the prefix and checksum. Unlike RMC, there is no check of fix
            // quality or time, so a sentence with quality 0 still counts as valid.
            IsValid = Parse(nmeaSentence);
        }

        #region Public Properties
        public double NumberOfSatelites { get; private set; }
        public double Altitude { get; private set; }

        public FixQuality FixQuality { get; private set; }

        public double HDOP { get; private set; }

        public override string SentenceType
        {
            get
            {
                return "GGA";
            }
        }

        #endregion

        #region Protected Methods
        internal override bool Parse(string nmeaSentence)
        {
            bool parsingSuccess = false;

            //Format:
            //
            //$GPGGA,024852.000,3702.4392,N,12208.4335,W,2,12,0.65,-23.8,M,-26.4,M,,0000*74
            //
            // 024852.000 : GPS UTC: 0248 at 52 seconds
            // 3702.4392,N : 37, 2.4392 minutes North
            // 12208.4335,W : 122, 8.4335 W
            // 2,12 : fix quality: 2: differential, number of satellites: 12
            // 0.65 : Horizontal dilution of position
            // -23.8,M : orthometric height (MSL reference) -23.8 m - above/below sea level
            // -26.4,M : Geoid separation -26.4 m - As the geoid is below the WGS-84 ellipsoid, 26.4 is counted as a negative value
            // < there should be the Age of differential corrections and diff. reference base station>,0000
            // *74 : checksum
            //

            if (parsingSuccess = nmeaSentence.StartsWith("$GPGGA"))
            {
                parsingSuccess = ValidateChecksum(nmeaSentence);
            }

            if (parsingSuccess)
            {
                string[] NmeaArr = nmeaSentence.Split(',');
                if (NmeaArr.Length > 0)
                {
                    string lastKnownTime = NmeaArr[1];
                    
                    // Convert.ToInt32 throws FormatException on an empty or non-numeric field, so
                    // such a sentence makes the constructor throw. The TryParse calls below
                    // instead leave their property at its default of 0 on bad input.
                    this.FixQuality = (FixQuality)Convert.ToInt32(NmeaArr[(int)NMEAElementIdx.GGA_FixQuality]);

                    int tempInt;
                    if (Int32.TryParse(NmeaArr[(int)NMEAElementIdx.GGA_NumberOfSatelites], out tempInt))
                    {
                        // The satellite count is parsed as an integer but stored in a double
                        // property.
                        this.NumberOfSatelites = tempInt;
                    }

                    double tempDouble;
                    if (Double.TryParse(NmeaArr[(int)NMEAElementIdx.GGA_HDOP], NumberStyles.Float, CultureInfo.InvariantCulture, out tempDouble))
                    {
                        this.HDOP = tempDouble;
                    }

                    if (Double.TryParse(NmeaArr[(int)NMEAElementIdx.GGA_Altitude], NumberStyles.Float, CultureInfo.InvariantCulture, out tempDouble))
                    {
                        this.Altitude = tempDouble;
                    }

                    // Today's date from the device's UTC clock, in ddMMyy form, is paired with the
                    // sentence's time. A fix taken just before midnight UTC and parsed just after
                    // therefore gets the next day's date.
                    string todaysDate = DateTime.UtcNow.ToString("ddMMyy");

                    // ConvertDateAndTime uses only the first six characters of the time field, so
                    // 024852.000 gives 02:48:52 and the fraction is dropped. A time field shorter
                    // than six characters leaves FixDateTimeUTC null.
                    this.FixDateTimeUTC = base.ConvertDateAndTime(todaysDate, lastKnownTime);
                }
            }
            return parsingSuccess;
        }
        #endregion
    }
        #endregion

}
