/*
 * Holds the result of one wand read. That is either a communication error with its code, or a
 * device id and reading with flags for bad digits, plus multi-read settings. ToString builds a
 * one-line text summary.
 */
namespace Galrivan.Mobile.Field.Common.CoreApplication.Wand
{
	public class WandReading
	{
		public bool ComError { get; set; }

		public string ComErrorCode { get; set; }

		public string DeviceID { get; set; }

		public string Reading { get; set; }

		public string FormattedReading { get; set; }

		public bool IdDigitTypeError { get; set; }

		public bool ReadDigitTypeError { get; set; }

		public bool FinishedState { get; set; }


		#region Additional Read Path
		public int ExpectedMultiReadCount { get; set; }

		public bool MultiReadPad { get; set; }

        #endregion

		public override string ToString()
		{
			string retString = "WandRead ";
			// When ComError is set, only the code is shown; the id, reading and digit flags are
			// ignored.
			if (ComError)
			{
				retString += "ComError:" + ComErrorCode;
			}
			else
			{
				string sErrorDigits = string.Empty;

				if (IdDigitTypeError == true)
				{
					sErrorDigits = "IdDigit ";
				}

				if (ReadDigitTypeError == true)
				{
					sErrorDigits += "ReadDigit";
				}

				if (!string.IsNullOrEmpty(sErrorDigits))
				{
					sErrorDigits = "Read Error(s):" + sErrorDigits;
				}
				// With device A1, reading 123, formatted 0123 and both flags set, this gives
				// "WandRead WandDeviceID=A1 Reading=123/0123 Read Error(s):IdDigit ReadDigit".
				retString += "WandDeviceID=" + DeviceID + " Reading=" + Reading + "/" + FormattedReading + " " + sErrorDigits;
			}

			return retString;
		}
        
		public WandReading(string wandDeviceID, string reading, bool idDigitTypeError = false, bool readDigitTypeError = false)
		{
			DeviceID = wandDeviceID;
			IdDigitTypeError = idDigitTypeError;
			ReadDigitTypeError = readDigitTypeError;
			Reading = reading;
		}

		/// <summary>
		/// Leaves every property at its default, so the strings are null and print as empty in
		/// ToString.
		/// </summary>
		public WandReading()
		{

		}
	}
}
