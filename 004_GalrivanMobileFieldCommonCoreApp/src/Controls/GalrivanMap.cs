/*
 * A Xamarin.Forms Map whose Pins are rebuilt from a bindable ItemsSource and whose taps go to a
 * bindable command. Setting ItemsSource moves the CollectionChanged subscription from the old
 * collection to the new one and reloads. Any later change in an observable source reloads again.
 * Every reload clears all pins and adds one per item that is an IMeterPinModel, so pins put into
 * Pins by other code do not survive it.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Input;
using Galrivan.Mobile.Field.Common.CoreApplication.Extensions;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls
{
    /// <summary>
    /// The app's map: its pins follow ItemsSource (meter pin models), a tap on the map runs
    /// MapTapCommand with the tapped position, and GalrivanIsShowingUser carries the wanted
    /// IsShowingUser until the page copies it over. The platform renderer raises MapReady and
    /// reports taps through OnMapTapped.
    /// </summary>
    public class GalrivanMap : Map
    {
        /// <summary>
        /// The propertyChanged callback keeps the collection subscription and the pins in step with
        /// the bound value.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(GalrivanMap), null,
                propertyChanged: (bindable, oldValue, newValue) => ((GalrivanMap)bindable).OnItemsSourceChanged((IEnumerable)oldValue, (IEnumerable)newValue));

        public static readonly BindableProperty MapTapCommandProperty =
            BindableProperty.Create(nameof(MapTapCommand), typeof(ICommand), typeof(GalrivanMap), null);

        public static readonly BindableProperty GalrivanIsShowingUserProperty =
            BindableProperty.Create(nameof(GalrivanIsShowingUser), typeof(bool), typeof(GalrivanMap), false);

        /// <summary>
        /// Raised when the native map has loaded and can take pins.
        /// </summary>
        public event Action MapReady;

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public ICommand MapTapCommand
        {
            get { return (ICommand)GetValue(MapTapCommandProperty); }
            set { SetValue(MapTapCommandProperty, value); }
        }

        public bool GalrivanIsShowingUser
        {
            get { return (bool)GetValue(GalrivanIsShowingUserProperty); }
            set { SetValue(GalrivanIsShowingUserProperty, value); }
        }

        public void OnMapReady()
        {
            MapReady?.Invoke();
        }

        public void OnMapTapped(Position position)
        {
            // The tapped Position is the parameter for both CanExecute and Execute. With no
            // command, or one that refuses, the tap is dropped.
            if (MapTapCommand != null && MapTapCommand.CanExecute(position))
            {
                MapTapCommand.Execute(position);
            }
        }

        private void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            // Unhooking the old collection stops it from rebuilding this map's pins after it has
            // been replaced. A source that is not observable is read only at this point, so later
            // changes to it are not seen.
            if (oldValue is INotifyCollectionChanged oldCollection)
            {
                oldCollection.CollectionChanged -= OnItemsChanged;
            }
            if (newValue is INotifyCollectionChanged newCollection)
            {
                newCollection.CollectionChanged += OnItemsChanged;
            }
            LoadPins();
        }

        /// <summary>
        /// Any change, even a single added item, triggers a full rebuild rather than an incremental
        /// update.
        /// </summary>
        private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            LoadPins();
        }

        private void LoadPins()
        {
            // Clearing comes first, so a null ItemsSource leaves the map with no pins.
            Pins.Clear();
            if (ItemsSource == null)
            {
                return;
            }
            foreach (var item in ItemsSource)
            {
                // Items that are not IMeterPinModel are skipped silently. AsPin builds the Pin for
                // each model.
                if (item is IMeterPinModel pinModel)
                {
                    Pins.Add(pinModel.AsPin());
                }
            }
        }
    }
}
