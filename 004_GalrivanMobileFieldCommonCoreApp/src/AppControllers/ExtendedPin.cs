/*
 * Plain settable data for one map pin, meeting IMeterPinModel with an id, name, address,
 * coordinates and a Xamarin.Forms.Maps PinType.
 */
using System;
using Xamarin.Forms.Maps;
using Xamarin.Forms;
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;

namespace Galrivan.Mobile.Field.Common.CoreApplication.AppControllers
{
    /// <summary>
    /// A <see cref="Pin"/> with custom extensions.
    /// </summary>
    public class ExtendedPin : IMeterPinModel
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Address { get; set; }

        /// <summary>
        /// Stored as given, with no check that latitude lies within ±90 or longitude within ±180.
        /// </summary>
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public PinType Type { get; set; }
    }
}
