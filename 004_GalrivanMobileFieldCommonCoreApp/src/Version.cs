using System;
using System.Reflection;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;

namespace Galrivan.Mobile.Field.Common.CoreApplication
{
    /// <summary>
    /// This class allows us to build version strings that combine the Core version and the Galrivan Release number
    /// </summary>
    public static class Version
    {
        public static string CoreVersion()
        {
            // Loads the assembly by simple name, so a missing or unloadable assembly throws here
            // rather than returning an empty version.
            System.Version versionObj = Assembly.Load(new AssemblyName("Galrivan.Mobile.Field.Common.CoreApplication")).GetName().Version;
            return $"{versionObj.Major}.{versionObj.Minor}.{versionObj.Build}.{versionObj.Revision}";
        }

        public static string FullVersion()
        {
            // Every occurrence of the placeholder in the release text is replaced with the core
            // version.
            return Properties.Constants.FullVersion.Replace(PlaceHolder.CoreApplicationVersion, CoreVersion());
        }
    }
}     
