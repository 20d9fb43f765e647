using System;


namespace Galrivan.Mobile.Common.Helpers
{
    /// <summary>
    /// Wand Reading class, contains information read from the wand.
    /// </summary>
    public class WandReading
    {
        /// <summary>
        /// Gets or sets a value indicating whether [com error].
        /// </summary>
        /// <value><c>true</c> if [com error]; otherwise, <c>false</c>.</value>
        public bool ComError { get; set; }
        /// <summary>
        /// Gets or sets the com error code.
        /// </summary>
        /// <value>The com error code.</value>
        public string ComErrorCode { get; set; }
        /// <summary>
        /// Gets or sets the device ID.
        /// </summary>
        /// <value>The device ID.</value>
        public string DeviceID { get; set; }
        /// <summary>
        /// Gets or sets the reading.
        /// </summary>
        /// <value>The reading.</value>
        public string Reading { get; set; }
        /// <summary>
        /// Gets or sets the formatted reading.
        /// </summary>
        /// <value>The formatted reading.</value>
        public string FormattedReading { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [id digit type error].
        /// </summary>
        /// <value><c>true</c> if [id digit type error]; otherwise, <c>false</c>.</value>
        public bool IdDigitTypeError { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [read digit type error].
        /// </summary>
        /// <value><c>true</c> if [read digit type error]; otherwise, <c>false</c>.</value>
        public bool ReadDigitTypeError { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [finished state].
        /// </summary>
        /// <value><c>true</c> if [finished state]; otherwise, <c>false</c>.</value>
        public bool FinishedState { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [multi read pad].
        /// </summary>
        /// <value><c>true</c> if [multi read pad]; otherwise, <c>false</c>.</value>
        public bool MultiReadPad { get; set; }
        /// <summary>
        /// Gets or sets the expected multi read count.
        /// </summary>
        /// <value>The expected multi read count.</value>
        public int ExpectedMultiReadCount { get; set; }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public override string ToString()
        {
            // Communication errors print only the error code; otherwise the device, raw and
            // formatted readings and any digit type errors are listed.
            string retString = "WandRead ";

            if (ComError)
            {
                retString += "ComError:" + ComErrorCode;
            }
            else
            {
                string tmpString = string.Empty;
                // Both flags combine into "IdDigit ReadDigit"; the prefix is added only when at
                // least one is set.
                if (IdDigitTypeError) tmpString = "IdDigit ";
                if (ReadDigitTypeError) tmpString += "ReadDigit";

                if (!string.IsNullOrEmpty(tmpString)) tmpString = "Read Error(s):" + tmpString;

                retString += "WandDeviceID=" + DeviceID
                             + " Reading=" + Reading
                             + "/" + FormattedReading + " "
                             + tmpString;
            }
            return retString;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WandReading"/> class.
        /// </summary>
        /// <param name="wandDeviceID">The wand device ID.</param>
        /// <param name="reading">The reading.</param>
        /// <param name="idDigitTypeError">if set to <c>true</c> [id digit type error].</param>
        /// <param name="readDigitTypeError">if set to <c>true</c> [read digit type error].</param>
        public WandReading(string wandDeviceID, string reading, bool idDigitTypeError = false, bool readDigitTypeError = false)
        {
            // FormattedReading, the multi read fields and the communication error fields keep
            // their defaults here.
            DeviceID = wandDeviceID;
            IdDigitTypeError = idDigitTypeError;
            ReadDigitTypeError = readDigitTypeError;
            Reading = reading;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="WandReading"/> class.
        /// </summary>
        public WandReading()
        {
        }
    }
}
