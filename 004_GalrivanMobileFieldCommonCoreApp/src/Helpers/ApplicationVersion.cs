/*
 * Reports the version of the assembly that contains FieldApplication. It reads the version once on
 * first access, then caches both the Version object and a formatted string built from it.
 */
using System;
using System.Reflection;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Helpers
{
    using Version = System.Version;

    public class ApplicationVersion : IApplicationVersion
    {
        Version _Version;
        string _FormattedVersion = string.Empty;

        public string FormattedVersion
        {
            get
            {
                if (string.IsNullOrEmpty(_FormattedVersion))
                {
                    Version ver = Version;
                    _FormattedVersion = String.Format("{0}.{1}.{2} ({3})", ver.Major, ver.Minor, ver.Build, ver.Revision);
                }

                return _FormattedVersion;
            }
        }

        public Version Version
        {
            get
            {
                if (_Version == null)
                {
                    TypeInfo typeInfo = typeof(FieldApplication).GetTypeInfo();
                    _Version = typeInfo.Assembly.GetName().Version;
                }

                return _Version;
            }
        }
    }
}
