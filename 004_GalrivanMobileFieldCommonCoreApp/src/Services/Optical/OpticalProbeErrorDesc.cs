/*
 * Translates optical probe error codes, given as two-character strings, into readable text. A
 * static constructor fills a lookup table once with codes "00" through "60", each mapped to a
 * localized resource string. The ranges 13–20, 29–40 and 58–60 share one description each.
 * GetErrorMessage reads that table and returns either the description followed by the code, or the
 * code alone when the table has no entry. Nothing changes the table after initialization.
 */
using System.Collections.Generic;
using Galrivan.Mobile.Field.Common.CoreApplication.Properties;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Services.Optical
{
    /// <summary>
    /// class to translate optical probe error code to a readable messsage
    /// </summary>
    internal static class OpticalProbeErrorDesc
    {
        /// <summary>
        /// Keyed by the exact code string; the values are resource texts read once at type
        /// initialization, so later calls never go back to Resources.
        /// </summary>
        private static Dictionary<string, string> m_ErrorCodeDescDict;
        /// <summary>
        /// Runs once, before the first use of GetErrorMessage. Dictionary.Add throws on a repeated
        /// key, so a duplicate line here makes type initialization fail and every later call throw
        /// TypeInitializationException.
        /// </summary>
        static OpticalProbeErrorDesc()
        {
            m_ErrorCodeDescDict = new Dictionary<string, string>();
            // Keys are zero-padded two-digit strings, and lookup uses the default ordinal
            // comparison, so "5" will not find the "05" entry.
            m_ErrorCodeDescDict.Add("00", Resources.Optical_Probe_Error00_Desc);
            m_ErrorCodeDescDict.Add("01", Resources.Optical_Probe_Error01_Desc);
            m_ErrorCodeDescDict.Add("02", Resources.Optical_Probe_Error02_Desc);
            m_ErrorCodeDescDict.Add("03", Resources.Optical_Probe_Error03_Desc);
            m_ErrorCodeDescDict.Add("04", Resources.Optical_Probe_Error04_Desc);
            m_ErrorCodeDescDict.Add("05", Resources.Optical_Probe_Error05_Desc);
            m_ErrorCodeDescDict.Add("06", Resources.Optical_Probe_Error06_Desc);
            m_ErrorCodeDescDict.Add("07", Resources.Optical_Probe_Error07_Desc);
            m_ErrorCodeDescDict.Add("08", Resources.Optical_Probe_Error08_Desc);
            m_ErrorCodeDescDict.Add("09", Resources.Optical_Probe_Error09_Desc);
            m_ErrorCodeDescDict.Add("10", Resources.Optical_Probe_Error10_Desc);
            m_ErrorCodeDescDict.Add("11", Resources.Optical_Probe_Error11_Desc);
            m_ErrorCodeDescDict.Add("12", Resources.Optical_Probe_Error12_Desc);
            // Codes 13 to 20 reuse one shared description, but each still needs its own key for
            // the lookup to find it.
            m_ErrorCodeDescDict.Add("13", Resources.Optical_Probe_Error13_20_Desc);
            m_ErrorCodeDescDict.Add("14", Resources.Optical_Probe_Error13_20_Desc);
            m_ErrorCodeDescDict.Add("15", Resources.Optical_Probe_Error13_20_Desc);
            m_ErrorCodeDescDict.Add("16", Resources.Optical_Probe_Error13_20_Desc);
            m_ErrorCodeDescDict.Add("17", Resources.Optical_Probe_Error13_20_Desc);
            m_ErrorCodeDescDict.Add("18", Resources.Optical_Probe_Error13_20_Desc);
            m_ErrorCodeDescDict.Add("19", Resources.Optical_Probe_Error13_20_Desc);
            m_ErrorCodeDescDict.Add("20", Resources.Optical_Probe_Error13_20_Desc);
            m_ErrorCodeDescDict.Add("21", Resources.Optical_Probe_Error21_Desc);
            m_ErrorCodeDescDict.Add("22", Resources.Optical_Probe_Error22_Desc);
            m_ErrorCodeDescDict.Add("23", Resources.Optical_Probe_Error23_Desc);
            m_ErrorCodeDescDict.Add("24", Resources.Optical_Probe_Error24_Desc);
            m_ErrorCodeDescDict.Add("25", Resources.Optical_Probe_Error25_Desc);
            m_ErrorCodeDescDict.Add("26", Resources.Optical_Probe_Error26_Desc);
            m_ErrorCodeDescDict.Add("27", Resources.Optical_Probe_Error27_Desc);
            m_ErrorCodeDescDict.Add("28", Resources.Optical_Probe_Error28_Desc);
            // The same sharing applies to 29 through 40: twelve keys mapped to one text.
            m_ErrorCodeDescDict.Add("29", Resources.Optical_Probe_Error29_40_Desc);
            m_ErrorCodeDescDict.Add("30", Resources.Optical_Probe_Error29_40_Desc);
            m_ErrorCodeDescDict.Add("31", Resources.Optical_Probe_Error29_40_Desc);
            m_ErrorCodeDescDict.Add("32", Resources.Optical_Probe_Error29_40_Desc);
            m_ErrorCodeDescDict.Add("33", Resources.Optical_Probe_Error29_40_Desc);
            m_ErrorCodeDescDict.Add("34", Resources.Optical_Probe_Error29_40_Desc);
            m_ErrorCodeDescDict.Add("35", Resources.Optical_Probe_Error29_40_Desc);
            m_ErrorCodeDescDict.Add("36", Resources.Optical_Probe_Error29_40_Desc);
            m_ErrorCodeDescDict.Add("37", Resources.Optical_Probe_Error29_40_Desc);
            m_ErrorCodeDescDict.Add("38", Resources.Optical_Probe_Error29_40_Desc);
            m_ErrorCodeDescDict.Add("39", Resources.Optical_Probe_Error29_40_Desc);
            m_ErrorCodeDescDict.Add("40", Resources.Optical_Probe_Error29_40_Desc);
            m_ErrorCodeDescDict.Add("41", Resources.Optical_Probe_Error41_Desc);
            m_ErrorCodeDescDict.Add("42", Resources.Optical_Probe_Error42_Desc);
            m_ErrorCodeDescDict.Add("43", Resources.Optical_Probe_Error43_Desc);
            m_ErrorCodeDescDict.Add("44", Resources.Optical_Probe_Error44_Desc);
            m_ErrorCodeDescDict.Add("45", Resources.Optical_Probe_Error45_Desc);
            m_ErrorCodeDescDict.Add("46", Resources.Optical_Probe_Error46_Desc);
            m_ErrorCodeDescDict.Add("47", Resources.Optical_Probe_Error47_Desc);
            m_ErrorCodeDescDict.Add("48", Resources.Optical_Probe_Error48_Desc);
            m_ErrorCodeDescDict.Add("49", Resources.Optical_Probe_Error49_Desc);
            m_ErrorCodeDescDict.Add("50", Resources.Optical_Probe_Error50_Desc);
            m_ErrorCodeDescDict.Add("51", Resources.Optical_Probe_Error51_Desc);
            m_ErrorCodeDescDict.Add("52", Resources.Optical_Probe_Error52_Desc);
            m_ErrorCodeDescDict.Add("53", Resources.Optical_Probe_Error53_Desc);
            m_ErrorCodeDescDict.Add("54", Resources.Optical_Probe_Error54_Desc);
            m_ErrorCodeDescDict.Add("55", Resources.Optical_Probe_Error55_Desc);
            m_ErrorCodeDescDict.Add("56", Resources.Optical_Probe_Error56_Desc);
            m_ErrorCodeDescDict.Add("57", Resources.Optical_Probe_Error57_Desc);
            // Codes 58 to 60 share the last description; 60 is the highest key, so "61" and above
            // get the unknown-code format.
            m_ErrorCodeDescDict.Add("58", Resources.Optical_Probe_Error58_60_Desc);
            m_ErrorCodeDescDict.Add("59", Resources.Optical_Probe_Error58_60_Desc);
            m_ErrorCodeDescDict.Add("60", Resources.Optical_Probe_Error58_60_Desc);
        }

        /// <summary>
        /// For a known code such as "05", returns the description immediately followed by "(Code:
        /// 05)", with no space before the parenthesis. An unknown code such as "61" gives "Code: 61
        /// " with a trailing space. A null code makes ContainsKey throw ArgumentNullException.
        /// </summary>
        public static string GetErrorMessage(string errorCode)
        {
            // ContainsKey followed by the indexer does two lookups. Only the static constructor
            // adds to the table, so once ContainsKey passes, the indexer always finds the key.
            if (!m_ErrorCodeDescDict.ContainsKey(errorCode))
                return "Code: " + errorCode + " ";
            else
                return m_ErrorCodeDescDict[errorCode] + "(Code: " + errorCode + ")";
        }
    }
}
