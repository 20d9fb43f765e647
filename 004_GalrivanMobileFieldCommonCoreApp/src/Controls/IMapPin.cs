/*
 * Map pin contract: a location, a platform-specific icon object, and a callback that redraws that
 * icon.
 */
using System;
using Galrivan.Mobile.Field.Common.CoreApplication.Mapping;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls
{
    public interface IMapPin
    {
        Location Location { get; set; }
        object MapIcon { get; set; }
        Action<IMapPin> UpdateMapIcon { get; set; }
    }
}
