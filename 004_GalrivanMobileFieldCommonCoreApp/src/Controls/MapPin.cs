using System;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Galrivan.Mobile.Field.Common.CoreApplication.Mapping;
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls
{
    /// <summary>
    /// An implementation of the IMapPin interface that can be consumed like a Xamarin Forms pin.
    /// </summary>
    public class MapPin : IMapPin
    {
        /// <summary>
        /// The location of the pin.
        /// </summary>
        public Location Location { get; set; }
        /// <summary>
        /// The (platform dependent) image for the pin.
        /// </summary>
        public object MapIcon { get; set; }

        /// <summary>
        /// An action to request an update to the map icon, i.e. its color.
        /// </summary>
        public System.Action<IMapPin> UpdateMapIcon { get; set; }
    }
}
