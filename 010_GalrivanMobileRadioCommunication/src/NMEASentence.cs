namespace Galrivan.Mobile.Radio.Communication.SRead.Simulator
{
    /// <summary>
    /// A GPS sentence for replay, with a delay before it is sent.
    /// </summary>
    public class NMEASentence
    {
        public NMEASentence()
        {
        }

        public int Delay { get; set; }
        public string Sentence { get; set; }

        /// <summary>
        /// Swaps time, date and checksum for placeholder tokens to be filled at replay time. A
        /// sentence of fewer than 13 fields, or a GGA of fewer than 15, is returned unchanged. For
        /// RMC the first two characters of field 12 are kept ahead of the checksum token.
        /// </summary>
        public static string GetSimulatedSentence(string sentence)
        {
            string[] sentenceParts = sentence.Split(',');
            
            if (sentenceParts.Length < (sentenceParts[0].ToLowerInvariant().Contains("gpgga") ? 15 : 13))
            {
                return sentence;
            }

            sentenceParts[1] = "__UTCTIME__.00";

            if (sentenceParts[0].ToLowerInvariant().Contains("gprmc"))
            {
                sentenceParts[9] = "__UTCDATE__";
                sentenceParts[12] = sentenceParts[12].Substring(0, 2) + "__CHECKSUM__";
            }

            if (sentenceParts[0].ToLowerInvariant().Contains("gpgga"))
            {
                sentenceParts[14] = "*__CHECKSUM__";
            }

            return string.Join(",", sentenceParts);
        }
    }
}
