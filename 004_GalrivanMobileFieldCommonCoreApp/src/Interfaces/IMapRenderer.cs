/*
 * Declares the map renderer contract. It handles geolocator position changes and user position
 * loads, attaches to a GalrivanMap through OnElementChanged with an IMap wrapper, and adds,
 * updates, removes or clears location icons.
 */
using Galrivan.Mobile.Field.Common.CoreApplication.Controls;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Interfaces
{
    public interface IMapRenderer
    {
        int IconSize { get; }

        double GetLongitudeThreshold();
        double GetLatitudeThreshold();

        void GeoLocator_PositionChanged(object sender, Services.Geolocation.PositionEventArgs e);
        void LoadUserPosition(Services.Geolocation.Position userCoordinate, bool center);
        void OnElementChanged<T>(GalrivanMap newElement, IMap<T> mapControl);

        /// <summary>
        /// Takes the list of locations and a checkParent flag, plus an optional Uri that defaults
        /// to null, and returns a bool.
        /// </summary>
        bool RemoveIcon(List<ILocation> locations, ILocation location, bool checkParent, System.Uri newUri = null);

        void UpdateIcon(ILocation location);

        void AddIcon(ILocation location);

        void ClearAllIcons();

        System.Threading.Tasks.Task<bool> MoveToRegion(MapSpan span, double zoomLevel);

        MapSpan VisibleRegion { get; }
    }
}
