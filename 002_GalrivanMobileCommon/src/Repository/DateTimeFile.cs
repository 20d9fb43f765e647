using Galrivan.Mobile.Common.Interfaces;
using System;
using System.Globalization;

namespace Galrivan.Mobile.Common.Repository
{
    /// <summary>
    /// This class holds relevant information about a specific backup file. Backup files
    /// are named in the format "yyyyMMddHHmmss.sqlite". This object is used to sort
    /// the files by when they were saved.
    /// </summary>
    public class DateTimeFile
    {
        #region Constants

        /// <summary>
        /// Contains the date format used when creating a DateTimeFile object and/or
        /// throughout the life of the application. File names and some date comparisons
        /// use this format.
        /// </summary>
        public const String DateFormat = "yyyyMMddHHmmss";

        #endregion
        #region Public Member Variables

        /// <summary>
        /// Time the file was saved, parsed from the file name.
        /// </summary>
        public DateTime SaveTime
        {
            get;
            private set;
        }

        /// <summary>
        /// File name.
        /// </summary>
        public String FileName
        {
            get;
            private set;
        }

        #endregion
        #region Constructor/Initialization

        /// <summary>
        /// Creates a new DateTimeFile object. Will parse the file name itself and determine
        /// the date it was saved.
        /// </summary>
        /// <param name="fileName">The name of the backup file.</param>
        public DateTimeFile (String fileName)
        {
            FileName = fileName;
            // Keeps only the text after the last separator, so a full path and a bare name give
            // the same result; with no separator, LastIndexOf gives -1 and the whole name is kept.
            // Every ".sqlite" is removed, e.g. "backups/20240102030405.sqlite" becomes
            // "20240102030405".
            string shorterName = fileName.Substring(fileName.LastIndexOf(PathHelper.PathSeparator) + 1).Replace(".sqlite", string.Empty);
            // ParseExact throws a FormatException unless the rest is exactly 14 digits forming a
            // valid time. The invariant culture keeps parsing the same whatever the device locale.
            SaveTime = DateTime.ParseExact(shorterName, DateFormat, CultureInfo.InvariantCulture);
        }

        #endregion
    }
}
