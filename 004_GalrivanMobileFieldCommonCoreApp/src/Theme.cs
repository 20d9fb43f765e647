namespace Galrivan.Mobile.Field.Common.CoreApplication
{
    /// <summary>
    /// The colour theme of the app; FieldApplication loads the matching style dictionary
    /// (LightTheme or DarkTheme) and view models pick text colours from it.
    /// </summary>
    public enum Theme
    {
        Light,
        Dark
    }
}
