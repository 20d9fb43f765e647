/// <summary>
/// Class Culture.
/// </summary>
public class Culture
{
	/// <summary>
	/// Initializes a new instance of the <see cref="Culture"/> class.
	/// </summary>
	/// <param name="platformCultureString">The current culture string that comes from the Platform.</param>
	public Culture(string platformCultureString)
	{
		// Null or empty input falls back to "en", so LanguageCode is never empty after this.
		if (string.IsNullOrEmpty(platformCultureString))
		{
			platformCultureString = "en";
		}
		// Underscores become hyphens, so "en_NZ" becomes "en-NZ".
		CultureString = platformCultureString.Replace("_", "-");
		// An index greater than zero means a hyphen comes after at least one character. A string
		// that starts with a hyphen goes to the else branch and becomes the whole language code.
		if (CultureString.IndexOf("-", System.StringComparison.Ordinal) > 0)
		{
			string[] locale = CultureString.Split(new char[] { '-' });
			LanguageCode = locale[0];
			// Only the first two parts are kept, so "zh-Hant-TW" gives "zh" and "Hant", and "TW"
			// is dropped. A trailing hyphen, as in "en-", gives an empty locale.
			LocaleCode = locale[1];
		}
		else
		{
			LanguageCode = CultureString;
			// With no region given, the locale is empty rather than null.
			LocaleCode = "";
		}
	}

	/// <summary>
	/// The CultureString that is gotten from the Platform formatted into a .NET friendly representation Language-Locale.
	/// E.g. javascript uses en_NZ as a language-locale delimeter whereas .NET uses en-NZ. This class will convert the
	/// platform specific culture string to a valid .NET Framework culture string.
	/// </summary>
	/// <value>The culture string.</value>
	public string CultureString { get; private set; }


	/// <summary>
	/// The the LanguageCode from the CultureString. 
	/// E.g. if the culture string is "mi-NZ" the language code would be "mi".
	/// </summary>
	/// <value>The language code.</value>
	public string LanguageCode { get; private set; }

	/// <summary>
	/// The the LocaleCode from the CultureString. 
	/// E.g. if the culture string is "mi-NZ" the locale code would be "NZ".
	/// </summary>
	/// <value>The locale code.</value>
	public string LocaleCode { get; private set; }

    /// <summary>
    /// Returns the full culture string
    /// </summary>
    /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
    public override string ToString()
    {
        return CultureString;
    }
}
