/*
 * Chooses the sentence class from the field at NMEAElementIdx.SentenceType: $GPRMC makes an RMC
 * and $GPGGA a GGA, and each parses itself in its constructor. Any other type is logged at verbose
 * level and yields null. A known type is returned even when its parse failed, so callers still
 * need to check IsValid.
 */
#region Using Directives
using System;

using Galrivan.Mobile.Radio.SRead.NMEASentences;
using Galrivan.Mobile.Radio.Diagnostics;
#endregion

namespace Galrivan.Mobile.Radio.SRead.NMEASentences
{
    public class NMEASentenceFactory
    {
        #region Public Methods

        public static INMEASentence GetNMEASentence(string nmeaSentence)
        {
            INMEASentence Sentence = null;
            string[] NmeaArr = nmeaSentence.Split(',');

            if (NmeaArr.Length > 0)
            {
                switch (NmeaArr[(int)NMEAElementIdx.SentenceType])
                {
                    case "$GPRMC":
                        Sentence = new RMC(nmeaSentence);
                        break;
                    case "$GPGGA":
                        Sentence = new GGA(nmeaSentence);
                        break;
                    default:
                        Log.Verbose("NMEASentenceFactory.GetNMEASentence", "Unsupported NMEA Sentence " + nmeaSentence);
                        break;
                }
            }
            return Sentence;
        }
        #endregion
    }
}
