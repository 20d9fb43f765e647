using Galrivan.Mobile.Field.Common.Core.Logging;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Data
{
    /// <summary>
    /// Represents the map orientation possible with the Map
    /// </summary>
    public enum MapOrientation
    {
        /// <summary>
        /// NorthUp keeps north at the top; HeadingUp turns the map to the direction of travel.
        /// </summary>
        NorthUp,
        HeadingUp
    }
}
