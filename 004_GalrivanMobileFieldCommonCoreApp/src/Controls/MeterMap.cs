using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

using GalaSoft.MvvmLight.Ioc;
using Galrivan.Mobile.Comms;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Mapping;

using System.Collections.ObjectModel;

using System.Windows.Input;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls
{
    /// <summary>
    /// An override of the Xamarin Forms map to extend its functionality.
    /// </summary>
    public class MeterMap : Xamarin.Forms.Maps.Map
    {
        // Repository for AppSettings
        private IAppSettings settings;

        /// <summary>
        /// Field configured to indicate that this pins being displayed have a filter applied to them.
        /// </summary>
        public bool FilterApplied = false;

        /// <summary>
        /// Set value here to prevent setting or getting the settings repository. Since this value gets
        /// refreshed so often, it's better to store a local copy.
        /// </summary>
        private float zoomLevel = 0; 


        /// <summary>
        /// Constructor for the map. Centers the map on the US and restores the zoom level
        /// from the settings repository.
        /// </summary>
        public MeterMap() :
            base(
                    MapSpan.FromCenterAndRadius
                    (
                        new Position(40, -98.5),                                 // Center of US according to wikipedia
                        Xamarin.Forms.Maps.Distance.FromMiles(100) // Radius of smallest map tile for US
                    )
                )
        {
            // Get the settings interface
            settings = SimpleIoc.Default.GetInstance<IAppSettings>();

            // Set up the map based on persisted settings.
            ZoomLevel = settings.LastMapViewZoomLevel;
        }

        /// <summary>
        /// EventHandle that informs subscribers that the user has moved the map.
        /// </summary>
        public event System.Action UserMovedMap;


        /// <summary>
        /// Informs subscribers that the view on the map has changed, either in the bounds of the view or the zoom
        /// level of the view.
        /// </summary>
        public event Action<GeoBoundingBox, float, bool> MapViewChanged;

        /// <summary>
        /// Property containing a reference to the native map.
        /// </summary>
        public INativeMap NativeMap { get; set; }

        /// <summary>
        /// ZoomLevel of the map. This value is persisted through AppSettings. This assignes to the "LastMapViewZoomLevel"
        /// AppSettings value.
        /// </summary>
        public float ZoomLevel
        {
            get { return zoomLevel; }
            set
            {
                zoomLevel = value;

                // Every assignment writes through to the settings repository, including the one in
                // the constructor, which writes back the value it just read. Reads come only from
                // the local field.
                settings.LastMapViewZoomLevel = zoomLevel;
            }
        }

        /// <summary>
        /// The current bounds of the visible map, as last reported through NotifyMapViewChanged.
        /// </summary>
        public GeoBoundingBox VisibleBounds { get; private set; }

        /// <summary>
        /// Whether the filter panel is open, as stored in the app settings.
        /// </summary>
        public bool IsFilterPanelOpen { get { return SimpleIoc.Default.GetInstance<IAppSettings>().FilterPanelOpen; } }

        /// <summary>
        /// Binding field for the MeterClick command.
        /// </summary>
        public static BindableProperty MeterClickCommandProperty =
            BindableProperty.Create("MeterClickCommand", typeof(ICommand), typeof(GalrivanMap), null, BindingMode.OneWay);

        /// <summary>
        /// Accessor for the MeterClick command.
        /// </summary>
        public ICommand MeterClickCommand
        {
            get
            {
                // The cast assumes the stored value is an ICommand or null. The property is
                // created with a null default and one-way binding.
                return (ICommand)GetValue(MeterClickCommandProperty);
            }
            set
            {
                SetValue(MeterClickCommandProperty, value);
            }
        }


        /// <summary>
        /// Binding for ObservableCollection of MeterPinModels.
        /// </summary>
        public static BindableProperty MetersProperty =
            BindableProperty.Create("Meters", typeof(ObservableCollection<MeterPinModel>), typeof(GalrivanMap), null, BindingMode.OneWay);



        /// <summary>
        /// Accessor for Meters, which contains an ObservableCollection of MeterPinModels bound to the map.
        /// </summary>
        public ObservableCollection<MeterPinModel> Meters
        {
            get
            {
                // This is null until a collection is bound or set, because the property's default
                // value is null.
                return (ObservableCollection<MeterPinModel>)GetValue(MetersProperty);
            }
            set
            {
                SetValue(MetersProperty, value);
            }
        }




        /// <summary>
        /// Informs any subscribers that the user has moved the map.
        /// </summary>
        public void NotifyUserMovedMap()
        {
            // The null check keeps a call with no subscribers from throwing. The handler is read
            // twice, so it could be removed between the check and the call if another thread
            // unsubscribes.
            if (UserMovedMap != null)
            {
                UserMovedMap();
            }
        }

        /// <summary>
        /// Informs any listeners that the bounds or zoom level of the map has changed.
        /// </summary>
        /// <param name="bounds">The bounds of the view.</param>
        /// <param name="zoomLevel">The zoom level of the view.</param>
        /// <param name="zoomLevelChanged">Whether the zoom level has changed.</param>
        /// <returns>True if any listener was informed.</returns>
        public bool NotifyMapViewChanged(GeoBoundingBox bounds, float zoomLevel, bool zoomLevelChanged = false)
        {
            // Goes through the ZoomLevel setter, so every view change is persisted to the settings
            // before any listener runs. This happens even when nothing is subscribed.
            ZoomLevel = zoomLevel;

            // Bounds are stored before listeners are called, so a handler reading VisibleBounds
            // sees the new value. It is also kept when there are no subscribers.
            VisibleBounds = bounds;
            // With no subscribers, the call returns false, but the zoom level and bounds above are
            // still recorded.
            if (MapViewChanged != null)
            {
                // The zoomLevel parameter shadows the field of the same name, so listeners receive
                // the value passed in. Whether the zoom actually changed is left to the caller's
                // flag, which defaults to false; it is not compared here.
                MapViewChanged(bounds, zoomLevel, zoomLevelChanged);

                return true;
            }

            return false;

        }
    }
}
