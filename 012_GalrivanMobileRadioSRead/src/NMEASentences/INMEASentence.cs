using System;

namespace Galrivan.Mobile.Radio.SRead.NMEASentences
{
    /// <summary>
    /// Interface for NMEA Sentence.
    /// </summary>
    public interface INMEASentence
    {
        /// <summary>
        /// Gets a value indicating whether it is a valid sentence. This is true if the NMEA sentence 
        /// has a valid checksum hash as well.
        /// </summary>
        bool IsValid { get; }

        /// <summary>
        /// Gets a value that indicates the sentence type.
        /// </summary>
        string SentenceType { get; }

        /// <summary>
        /// Gets a value that indicates the raw sentence.
        /// </summary>
        string RawSentence { get; }

        /// <summary>
        /// Gets the Fix DateTime in UTC.
        /// </summary>
        Nullable<DateTime> FixDateTimeUTC { get; }
    }
}
