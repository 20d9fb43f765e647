/*
 * Declares a settable pin record: id, name and address strings, a Xamarin.Forms.Maps pin type, and
 * latitude and longitude as doubles.
 */
using Galrivan.Mobile.Common.Enumerations;
using Xamarin.Forms.Maps;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Interfaces
{
    public interface IMeterPinModel
    {
        string Id { get; set; }
        string Name { get; set; }
        string Address { get; set; }

        PinType Type { get; set; }

        double Latitude { get; set; }

        double Longitude { get; set; }
    }
}
