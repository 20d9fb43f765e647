/*
 * Declares a map location node that forms a tree through Parent and Children. It carries a zoom
 * level, an iteration count and grouping flags, a geographic position and a screen point, and
 * meter details for display.
 */
using Galrivan.Mobile.Common.Enumerations;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Interfaces
{
    public interface ILocation : INotifyPropertyChanged
    {
        ILocation Parent { get; set; }

        ObservableCollection<ILocation> Children { get; }

        double ZoomLevel { get; set; }

        int Iteration { get; set; }

        bool IsTopLevel { get; set; }

        bool IsGroupingComplete { get; set; }

        string Id { get; }

        void Reset();

        bool Visible { get; set; }

        bool HasChildren { get; }

        /// <summary>
        /// Geolocation uses the Xamarin.Forms.Maps Position type. Point and NearestPoint are
        /// Xamarin.Forms Point values, the type that IMap.PositionToPoint returns.
        /// </summary>
        Xamarin.Forms.Maps.Position Geolocation { get; }
        Point Point { get; set; }

        Point NearestPoint { get; }

        MeterSessionState ImageState { get; }

        string FullName { get; }

        string FullAddress { get; }

        string MeterNumber { get; }

        uint EndpointId { get; }
    }
}
