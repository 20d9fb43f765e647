/*
 * Provides a map control that tracks endpoint pins, plus the pin type it shows. The map saves its
 * zoom level to app settings resolved from the MvvmLight container. Outside code reports camera
 * changes through NotifyMapViewChanged and NotifyUserMovedMap, which update state and pass the
 * changes on as events. Each pin holds child pins, and adding a child raises UpdateMapIcon; with
 * more than one child, the pin's ImageState is derived from the children.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Mapping;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Position = Xamarin.Forms.Maps.Position;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls
{
    public class EndpointTrackingMap : Map
    {
        /// <summary>
        /// Both properties are registered with GalrivanMap as the declaring type rather than
        /// EndpointTrackingMap.
        /// </summary>
        public static BindableProperty TrackingPinClickCommandProperty = BindableProperty.Create(nameof(TrackingPinClickCommand), typeof(ICommand), typeof(GalrivanMap), null);
        public static BindableProperty TrackingPinsProperty = BindableProperty.Create(nameof(TrackingPins), typeof(ObservableCollection<EndpointTrackingPin>), typeof(GalrivanMap), null);

        public event Action UserMovedMap;
        public GeoBoundingBox VisibleBounds { get; private set; }

        private IAppSettings settings;

        float zoomLevel;
        /// <summary>
        /// Every assignment, including the one in the constructor, also writes to settings, so
        /// settings must be assigned before ZoomLevel is first set.
        /// </summary>
        public float ZoomLevel
        {
            get { return zoomLevel; }
            set
            {
                zoomLevel = value;
                settings.LastMapViewZoomLevel = zoomLevel;
            }
        }

        public event Action<GeoBoundingBox, int> MapViewChanged;

        public INativeMap NativeMap { get; set; }

        public ObservableCollection<EndpointTrackingPin> TrackingPins
        {
            get { return (ObservableCollection<EndpointTrackingPin>)GetValue(TrackingPinsProperty); }
            set { SetValue(TrackingPinsProperty, value); }
        }

        public ICommand TrackingPinClickCommand
        {
            get { return (ICommand)GetValue(TrackingPinClickCommandProperty); }
            set { SetValue(TrackingPinClickCommandProperty, value); }
        }

        public EndpointTrackingMap()
            //Zoomed all the way out to the US, that's the only way to get the pins to load nicely straight away
            : base(MapSpan.FromCenterAndRadius(new Position(40, -98.5), Distance.FromMiles(1000)))
        {
            // This must run before the next line, because the ZoomLevel setter writes through
            // settings and would otherwise hit a null reference.
            settings = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<IAppSettings>();
            ZoomLevel = settings.LastMapViewZoomLevel;
        }

        /// <summary>
        /// An event can only be raised from inside its class, so this public method lets other code
        /// fire UserMovedMap; with no subscribers nothing happens.
        /// </summary>
        public void NotifyUserMovedMap()
        {
            UserMovedMap?.Invoke();
        }

        public void NotifyMapViewChanged(GeoBoundingBox bounds, int zoomLevel)
        {
            // Assigning the property rather than the field also stores the int zoom level in
            // settings as a float, before the event is raised with the new bounds.
            ZoomLevel = zoomLevel;
            VisibleBounds = bounds;
            MapViewChanged?.Invoke(bounds, zoomLevel);
        }
    }

    public class EndpointTrackingPin : MapPin
    {
        private Galrivan.Mobile.Common.Enumerations.LostMeterImageState m_ImageState;

        public event Action<EndpointTrackingPin> MeterListEmpty;

        public int RSSI { get; set; }

        /// <summary>
        /// Created once in the constructor and get-only, so it is never null and the
        /// collection-changed handler stays attached for the pin's lifetime.
        /// </summary>
        public ObservableCollection<EndpointTrackingPin> Children { get; }

        public EndpointTrackingPin()
        {
            Children = new ObservableCollection<EndpointTrackingPin>();
            Children.CollectionChanged += Children_CollectionChanged; ;
        }

        // This is to change the pin icon based on strongest image state of pin.
        public LostMeterImageState ImageState
        {
            get
            {

                // With zero or one child, the stored state is returned. With more, the Any checks
                // scan all children, so the first iteration decides unless none match; only the
                // per-child Estimated check differs between iterations. Example: children Heard,
                // Located_Transmitting, Heard give Multiple_Located_Transmitting, since no child
                // is Estimated or Normal_Transmitting. If no child is in a listed state, the
                // stored value is returned. Child states come from this same getter, so nested
                // children are aggregated first.
                if (Children.Count > 1)
                {
                    foreach (var child in Children)
                    {
                        if (child.ImageState == LostMeterImageState.Estimated)
                            return LostMeterImageState.Multiple_Normal_Transmitting;
                        else if (Children.Any(x => x.ImageState == LostMeterImageState.Normal_Transmitting))
                            return LostMeterImageState.Multiple_Normal_Transmitting;
                        else if (Children.Any(x => x.ImageState == LostMeterImageState.Located_Transmitting))
                            return LostMeterImageState.Multiple_Located_Transmitting;
                        else if (Children.Any(x => x.ImageState == LostMeterImageState.Estimated_Transmitting))
                            return LostMeterImageState.Multiple_Estimated_Transmitting;
                        else if (Children.Any(x => x.ImageState == LostMeterImageState.Located_ReadingReceived))
                            return LostMeterImageState.Multiple_Located_ReadingReceived;
                        else if (Children.Any(x => x.ImageState == LostMeterImageState.Heard))
                            return LostMeterImageState.Multiple_Normal_ReadingReceived;
                        else if (Children.Any(x => x.ImageState == LostMeterImageState.Estimated_ReadingReceived))
                            return LostMeterImageState.Multiple_Estimated_ReadingReceived;
                    }
                }
                return m_ImageState;
            }
            set
            {
                m_ImageState = value;
            }
        }

        public string DisplayRSSI
        {
            get
            {
                // A nonzero RSSI wins. Otherwise the text depends on the computed ImageState, so a
                // pin with several children shows text only when that state falls back to a stored
                // Estimated or Located.
                if (RSSI != 0)
                    return RSSI.ToString();
                else if (ImageState == LostMeterImageState.Estimated)
                {
                    return Galrivan.Mobile.Field.Common.CoreApplication.Properties.Resources.LostMeterState_Estimated;
                }
                else if (ImageState == LostMeterImageState.Located)
                {
                    return Galrivan.Mobile.Field.Common.CoreApplication.Properties.Resources.LostMeterState_Located;
                }

                return "";
            }
        }

        public void ClearReadings()
        {
            // Clear raises a Reset notification, which the handler below ignores, so clearing does
            // not raise UpdateMapIcon.
            Children.Clear();
        }

        void Children_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                // Only additions are handled, and UpdateMapIcon is raised once for each item in
                // NewItems.
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    foreach (var item in e.NewItems)
                    {
                        UpdateMapIcon?.Invoke(this);
                    }
                    break;
            }
        }
    }
}
