/*
 * Hosts a map-backed GPS capture view that hooks into the default messenger when constructed and
 * unhooks in Cleanup. When the map is ready, it broadcasts an UpdatePinsEvent. Any MapSpan sent
 * through the messenger moves the map to that region. Both save buttons share one handler that
 * calls the OnOk action, so Cleanup must run to remove the messenger registration and the button
 * subscriptions.
 */
using System;
using Xamarin.Forms;
using GalaSoft.MvvmLight.Messaging;
using Galrivan.Mobile.Field.Common.CoreApplication.Events;
using Xamarin.Forms.Maps;
namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls
{
    public partial class GPSCaptureControl : ContentView, IReadingDialog, IReadingDialogComponents, ISimpleNavigationControl
    {
        /// <summary>
        /// Kept in a field so Cleanup can remove the same delegate instance. A new lambda would not
        /// match, and -= would remove nothing.
        /// </summary>
        private readonly EventHandler saveClickedHandler;

        public GPSCaptureControl ()
        {
            InitializeComponent ();

            // Any exception while setting up the map is swallowed, so the messenger registration
            // and button wiring below still run.
            try
            {
                if (MeterMap != null)
                {
                    MeterMap.IsShowingUser = false;
                    MeterMap.MapReady += OnMapReady;

                    if(Device.RuntimePlatform == Device.UWP)
                    {
                        MeterMap.HeightRequest = 200;
                    }
                    else
                    {
                        // Only non-UWP platforms take the GalrivanIsShowingUser value from XAML;
                        // UWP keeps the user marker hidden.
                        MeterMap.IsShowingUser = MeterMap.GalrivanIsShowingUser;
                        MeterMap.HeightRequest = 130;  
                    }
                }
            }
            catch { }

            Messenger.Default.Register<MapSpan>(this, (action) =>
                OnMapSpanEventHandler(action));

            // OnOk is read at click time, not here, so it can be assigned after construction. If
            // it is still null when a button is clicked, the call throws a NullReferenceException.
            saveClickedHandler = (o, e) => OnOk();
            SaveButton.Clicked += saveClickedHandler;
            SaveButton2.Clicked += saveClickedHandler;
        }

        public void Cleanup()
        {
            if (MeterMap != null)
            {
                MeterMap.MapReady -= OnMapReady;
            }

            // Removes this instance's MapSpan registration, so later spans no longer move this
            // map.
            Messenger.Default.Unregister<MapSpan>(this);

            SaveButton.Clicked -= saveClickedHandler;
            SaveButton2.Clicked -= saveClickedHandler;
        }

        private void OnMapSpanEventHandler(MapSpan mapSpan)
        {
            try
            {
                if (MeterMap != null)
                {
                    MeterMap.MoveToRegion(mapSpan);
                }
            }
            catch { }
        }

        private void OnMapReady()
        {
            Messenger.Default.Send(new UpdatePinsEvent());
        }

        public string TitleString { get; set; }
        public string MessageString { get; set; }
        public bool Beep { get; set; }
        public bool Vibrate { get; set; }
        public bool Flash { get; set; }
        public Action OnOk { get; set; }

        public bool CanExecuteMenuCommand
        {
            get { return false; }
        }

        public bool ShowNavigationKeyboard
        {
            get { return true; }
        }
    }
}
