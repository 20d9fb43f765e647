/*
 * Converts meter pin models into Xamarin.Forms.Maps pins, with ToPins mapping each item through
 * AsPin.
 */
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms.Maps;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Extensions
{
    public static class MapExtension
    {
        public static IList<Pin> ToPins<T>(this IEnumerable<T> items)
            where T : IMeterPinModel
        {
            // ToList builds every pin immediately and keeps the input order, instead of deferring
            // the work.
            return items.Select(i => i.AsPin()).ToList();
        }

        public static Pin AsPin(this IMeterPinModel item)
        {
            // Position takes latitude first, then longitude.
            var location = new Position(item.Latitude, item.Longitude);

            // Each pin is a Place pin labelled with the model's Name and showing its Address.
            var pin = new Pin
            {
                Label = item.Name,
                Address = item.Address,
                Position = location,
                Type = PinType.Place
            };

            return pin;
        }
    }
}
