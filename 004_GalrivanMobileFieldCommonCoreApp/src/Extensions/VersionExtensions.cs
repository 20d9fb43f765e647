using System;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Extensions
{
    using Version = System.Version;

    public static class VersionExtensions
    {
        /// <summary>
        /// Gets a shortened version object (ex. "2.0" instead of "2.0.8.1").
        /// </summary>
        /// <param name="version">Version object</param>
        /// <returns>Short version object.</returns>
        public static Version GetShortVersion(this Version version)
        {
            return new Version(version.Major, version.Minor);
        }
    }
}
