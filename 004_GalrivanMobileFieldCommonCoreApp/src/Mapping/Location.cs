/*
 * Pairs a latitude/longitude position with its normalized Mercator map coordinates. Both
 * constructors compute the coordinates once through MapHelper.GetMapCoordinates, so the two values
 * stay consistent.
 */
using Xamarin.Forms.Maps;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Mapping
{
    public class Location
    {
        public Location(double latitude, double longitude)
        {
            this.Geoposition = new Position(latitude, longitude);
            this.MapCoordinates = MapHelper.GetMapCoordinates(Geoposition);
        }

        public Location(Position pos)
        {
            this.Geoposition = pos;
            this.MapCoordinates = MapHelper.GetMapCoordinates(Geoposition);
        }

        public Position Geoposition { get; }
        public Xamarin.Forms.Point MapCoordinates { get; }
    }
}
