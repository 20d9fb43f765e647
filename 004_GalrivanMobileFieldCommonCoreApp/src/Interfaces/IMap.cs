/*
 * Declares a generic wrapper over a map control of type T. It exposes zoom and center, converts
 * between geographic positions and pixel points, and tests whether a point is visible.
 */
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Interfaces
{
    public interface IMap<T>
    {
        double ZoomLevel { get; }
        Position Center { get; }

        Point PositionToPoint(Position positionOnMap);
        Position PointToPosition(Point pixelPointOnMap);

        bool IsPointVisible(Point p);

        T MapControl { get; set; }
    }
}
