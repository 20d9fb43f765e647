/*
 * Declares the native map surface: moving to a position at an integer zoom, adding, updating,
 * removing or clearing pins, converting positions to points, updating the user position with
 * follow and orientation options, and returning the visible bounds.
 */
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Field.Common.CoreApplication.Mapping;
using Galrivan.Mobile.Field.Common.CoreApplication.Services.Geolocation;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Interfaces
{
    public interface INativeMap
    {
        void Move(Position pos, int zoom);

        void RemoveIcon(IMapPin pin);

        void UpdateIcon(IMapPin pin);

        void AddIcon(IMapPin pin);

        void ClearIcons();

        int IconSize { get; }

        Point PositionToPoint(Position pos);

        Task UpdateUserPosition(Position pos, bool follow, Galrivan.Mobile.Field.Common.CoreApplication.Data.MapOrientation orientation);

        GeoBoundingBox GetBounds();

        /// <summary>
        /// This member takes the Xamarin.Forms.Maps Position. The other members use the Position
        /// type from the geolocation service.
        /// </summary>
        bool IsPinInLocation(Xamarin.Forms.Maps.Position location);
    }
}
