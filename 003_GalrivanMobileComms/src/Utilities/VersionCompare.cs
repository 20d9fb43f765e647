/*
 * Parses both strings as System.Version and returns the sign from CompareTo, so "1.10" ranks above
 * "1.9"; malformed strings throw.
 */
using System;


namespace Galrivan.Mobile.Comms.Utilities
{
    public class VersionCompare
    {


        public static int CompareVersionStrings(string versionAStr, string versionBStr)
        {
            Version versionA = new Version(versionAStr);
            Version versionB = new Version(versionBStr);

            return versionA.CompareTo(versionB);
        }
    }
}
