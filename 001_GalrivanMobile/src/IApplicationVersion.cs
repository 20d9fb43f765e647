/*
 * Exposes the application version as a Version and as display text.
 */
using System;

namespace Galrivan.Mobile
{
    public interface IApplicationVersion
    {
        string FormattedVersion { get; }
        Version Version { get; }
    }
}
