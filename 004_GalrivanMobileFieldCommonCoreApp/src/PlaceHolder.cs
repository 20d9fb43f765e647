namespace Galrivan.Mobile.Field.Common.CoreApplication
{
    /// <summary>
    /// Markers in resource texts that the code replaces with values (Version.FullVersion puts the
    /// core assembly's version in place of CoreApplicationVersion).
    /// </summary>
    public static class PlaceHolder
    {
        public const string CoreApplicationVersion = "{CoreApplicationVersion}";
    }
}
