/*
 * Wraps a file path whose last segment, without the .sqlite extension, is a yyyyMMddHHmmss
 * timestamp, and parses that timestamp into SaveTime during construction.
 */
using System;
using System.Globalization;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    /// <summary>
    /// Class to encapsulate a filename containing a date in the format yyyyMMddHHmmss
    /// </summary>
    public class DateTimeFile
    {
        public const string DateFormat = "yyyyMMddHHmmss";
        public DateTime SaveTime { get; private set; }
        public string FileName { get; private set; }

        public DateTimeFile(string fileName)
        {
            FileName = fileName;

            // Only the text after the last separator is used, so a name with no separator is
            // parsed whole. Any name that does not fit the format makes ParseExact throw a
            // FormatException.
            string fileDate = fileName.Substring(fileName.LastIndexOf(PathHelper.PathSeparator) + 1)
                                      .Replace(".sqlite", String.Empty);

            SaveTime = DateTime.ParseExact(fileDate, DateFormat, CultureInfo.InvariantCulture);
        }
    }
}
