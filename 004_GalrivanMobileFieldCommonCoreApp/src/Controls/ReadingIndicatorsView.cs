/*
 * Shows one row of status icons for a meter session, driven by the bindable MeterSessionProxy.
 * Setting the proxy moves the PropertyChanged subscription from the old proxy to the new one and
 * calls Reload. Reload sets each icon's image or visibility from the meter, customer and session
 * data, and hands the AMR slot to UpdateAMRIcon. Later notifications from the proxy rerun either
 * the AMR update alone or the full reload. Both helpers cast BindingContext to
 * RouteDetailViewModel to read its AppSettings and the commands they attach to tap handlers.
 */
using System;
using System.ComponentModel;
using GalaSoft.MvvmLight.Ioc;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Xamarin.Forms;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Controls
{
    /// <summary>
    /// Derives from StackLayout only to hold one horizontal Grid, and every icon lives in that
    /// grid.
    /// </summary>
    public class ReadingIndicatorsView : StackLayout
    {
        #region Static Constructor

        /// <summary>
        /// Registers the bindable property with a change callback. The callback casts the bindable
        /// back to this view and passes the typed old and new values to ProxyChanged. Xamarin.Forms
        /// raises it whenever the stored value changes, whether it was set directly or through a
        /// binding.
        /// </summary>
        static ReadingIndicatorsView()
        {
            MeterSessionProxyProperty = BindableProperty.Create(
                "MeterSessionProxy",
                typeof(MeterSessionInfoProxy),
                typeof(ReadingIndicatorsView),
                default(MeterSessionInfoProxy),
                propertyChanged: (bindable, oldValue, newValue) => 
                    ((ReadingIndicatorsView)bindable).ProxyChanged(
                    (MeterSessionInfoProxy)oldValue, 
                    (MeterSessionInfoProxy)newValue));
        }

        #endregion

        #region Contructor

        /// <summary>
        /// Builds one row of twelve equal star-width columns, so each slot gets a twelfth of the
        /// width and a hidden icon leaves its slot empty instead of shifting the others. The icon
        /// fields are created by their initializers before this body runs, so they already exist to
        /// be placed here.
        /// </summary>
        public ReadingIndicatorsView()
        {
            var grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition(){ });

            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });  // MeterActiveIndicator
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });  // BillingCodeType
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });  // MeterCategoryType
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });  // Must/Force Read
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });  // Messages
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });  // Instructions/Location Codes
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });  // Trouble Code
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });  // Alarms
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });  // GPS Coordinates
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });  // Photo

            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });  // AMR
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });  // Customer Supplied

            // The second argument is the column index and must match the order of the column
            // definitions above; the third is the row, always 0.
            grid.Children.Add(_MeterActiveIndicatorIcon, 0, 0);
            grid.Children.Add(_BillingCodeTypeIcon, 1, 0);
            grid.Children.Add(_MeterCategoryTypeIcon, 2, 0);
            grid.Children.Add(_MustForceReadIcon, 3, 0);
            grid.Children.Add(_MessageIcon, 4, 0);
            grid.Children.Add(_InstructionLocationIcon, 5, 0);
            grid.Children.Add(_TroubleCodeIcon, 6, 0);
            grid.Children.Add(_AlarmIcon, 7, 0);
            grid.Children.Add(_GPSCoordinatesIcon, 8, 0);
            grid.Children.Add(_PhotosIcon, 9, 0);
            grid.Children.Add(_AMRIcon, 10, 0);
            grid.Children.Add(_CustomerSuppliedIcon, 11, 0);

            // The grid is the layout's only child, so the horizontal orientation has no effect
            // beyond placing that single grid.
            this.Orientation = StackOrientation.Horizontal;
            this.Children.Add(grid);
        }

        #endregion

        #region Static Fields

        /// <summary>
        /// These images are static, so every instance of the view shares them and each file goes
        /// through ImageSourceHelper once per type rather than once per row. Reload shows _blank
        /// for an unrecognised meter category.
        /// </summary>
        private static ImageSource _blank = ImageSourceHelper.FromFile("blank24x24.png");

        private static ImageSource _MeterActiveIndicator_Active = ImageSourceHelper.FromFile("Active.png");
        private static ImageSource _MeterActiveIndicator_Inactive = ImageSourceHelper.FromFile("Inactive.png");
        private static ImageSource _MeterActiveIndicator_Seasonal = ImageSourceHelper.FromFile("Seasonal.png");

        private static ImageSource _BillingCodeType_Commercial = ImageSourceHelper.FromFile("Commercial.png");
        private static ImageSource _BillingCodeType_Industrial = ImageSourceHelper.FromFile("Industrial.png");
        private static ImageSource _BillingCodeType_Residential = ImageSourceHelper.FromFile("Residential.png");

        private static ImageSource _MeterCategoryType_Electric = ImageSourceHelper.FromFile("Electric.png");
        private static ImageSource _MeterCategoryType_Gas = ImageSourceHelper.FromFile("Gas.png");
        private static ImageSource _MeterCategoryType_Water = ImageSourceHelper.FromFile("Water.png");
        private static ImageSource _MeterCategoryType_Telemetry = ImageSourceHelper.FromFile("Telemetry.png");
        private static ImageSource _MeterCategoryType_Irrigation = ImageSourceHelper.FromFile("Irrigation.png");
        private static ImageSource _MeterCategoryType_Thermal = ImageSourceHelper.FromFile("Thermal.png");
        private static ImageSource _MeterCategoryType_SewerStream = ImageSourceHelper.FromFile("SewerStream.png");

        private static ImageSource _MustRead = ImageSourceHelper.FromFile("Must_Read.png");
        private static ImageSource _ForceRead = ImageSourceHelper.FromFile("Forced_Read.png");

        private static ImageSource _Message = ImageSourceHelper.FromFile("Message.png");

        private static ImageSource _InstructionLocation = ImageSourceHelper.FromFile("Instruction_Location_Codes.png");

        private static ImageSource _TroubleCode = ImageSourceHelper.FromFile("Trouble_code.png");

        private static ImageSource _Alarm = ImageSourceHelper.FromFile("Alarms.png");

        private static ImageSource _GPSCoordinates = ImageSourceHelper.FromFile("GPS_Coordinates.png");

        private static ImageSource _Photos = ImageSourceHelper.FromFile("Photos.png");

        private static ImageSource _CustomerSupplied = ImageSourceHelper.FromFile("Customer_Supplied.png");

        /// <summary>
        /// In UpdateAMRIcon these broken-mode images take precedence over every other AMR image
        /// whenever the matching setting is on.
        /// </summary>
        private static ImageSource _BRM = ImageSourceHelper.FromFile("BrokenRadioMode.png");
        private static ImageSource _BWM = ImageSourceHelper.FromFile("BrokenWandMode.png");
        private static ImageSource _BrokenOpticalProbeMode = ImageSourceHelper.FromFile("BrokenProbeMode.png");

        /// <summary>
        /// UpdateAMRIcon chooses among these advanced AMR images from the session's flags once no
        /// broken mode or service-switch case applies.
        /// </summary>
        private static ImageSource _AdvAMR_Skip = ImageSourceHelper.FromFile("Skip_Coded_Meter.png");
        private static ImageSource _AdvAMR_Connect = ImageSourceHelper.FromFile("Connect.png");
        private static ImageSource _AdvAMR_Disconnect = ImageSourceHelper.FromFile("Disconnect.png");
        private static ImageSource _AdvAMR_Extended = ImageSourceHelper.FromFile("Unread_Meter_with_Extended_AAMR.png");
        private static ImageSource _AdvAMR_PriorityExtended = ImageSourceHelper.FromFile("Not_Done_Meter_with_AAMR_All_Intervals_With_HP.png");
        private static ImageSource _AdvAMR_Unread = ImageSourceHelper.FromFile("Unread_Meter_with_AAMR.png");
        private static ImageSource _AdvAMR_PriorityUnread = ImageSourceHelper.FromFile("Not_Done_Meter_with_AAMR_HP.png");
        private static ImageSource _AdvAMR_Read = ImageSourceHelper.FromFile("TwoWayComplete.png");
        private static ImageSource _AdvAMR_Read_WithErrors = ImageSourceHelper.FromFile("Done_Meter_with_alarm.png");
        #endregion

        #region Icons

        /// <summary>
        /// Icons created without a Source get one in Reload or UpdateAMRIcon. The rest keep the
        /// fixed image set here and only have IsVisible switched.
        /// </summary>
        Image _MeterActiveIndicatorIcon = new Image();
        Image _BillingCodeTypeIcon = new Image();
        Image _MeterCategoryTypeIcon = new Image();
        Image _MustForceReadIcon = new Image();
        Image _MessageIcon = new Image() { Source = _Message };
        Image _InstructionLocationIcon = new Image() { Source = _InstructionLocation };
        Image _TroubleCodeIcon = new Image() { Source = _TroubleCode };
        Image _AlarmIcon = new Image() { Source = _Alarm };
        Image _GPSCoordinatesIcon = new Image() { Source = _GPSCoordinates };
        Image _PhotosIcon = new Image() { Source = _Photos };
        Image _AMRIcon = new Image();
        Image _CustomerSuppliedIcon = new Image() { Source = _CustomerSupplied };

        #endregion

        #region Bindable Properties

        /// <summary>
        /// Assigned once in the static constructor, after the static image fields have been
        /// initialized.
        /// </summary>
        public static BindableProperty MeterSessionProxyProperty;
        public MeterSessionInfoProxy MeterSessionProxy
        {
            get { return (MeterSessionInfoProxy)GetValue(MeterSessionProxyProperty); }
            set { SetValue(MeterSessionProxyProperty, value); }
        }

        /// <summary>
        /// Detaches from the old proxy first, so notifications from a replaced proxy no longer
        /// redraw this view. A null new proxy leaves the icons showing whatever the previous proxy
        /// set.
        /// </summary>
        private void ProxyChanged(MeterSessionInfoProxy oldProxy, MeterSessionInfoProxy newProxy)
        {
            if (oldProxy != null)
            {
                oldProxy.PropertyChanged -= ProxyPropertyChanged;
            }
            if (newProxy != null)
            {
                newProxy.PropertyChanged += ProxyPropertyChanged;
                Reload(newProxy);
            }
        }
            #endregion
        #region Helpers

        /// <summary>
        /// Picks the AMR slot's image through a fixed order of precedence: broken wand, broken
        /// radio, broken optical probe, service switch method 1, then required advanced AMR; if
        /// none applies, the icon is hidden. For example, ReadMethod.DriveBy with
        /// BrokenRadioModeEnabled shows _BRM, even when the session also has required advanced
        /// AMRs.
        /// </summary>
        private void UpdateAMRIcon(MeterSessionInfoProxy proxy)
        {
            // Stays true in every branch except the final one, so the icon is hidden only when no
            // case matches.
            bool pass = true;
            bool isOpticalProbeRequiredAndEnabled = (proxy.ReadMethod == ReadMethod.Optical);
            bool isRadioToolRequiredAndEnabled = (proxy.ReadMethod == ReadMethod.WalkBy || proxy.ReadMethod == ReadMethod.DriveBy);
            // Unknown counts as a handheld read, so a meter with an unknown read method shows the
            // broken-wand image when that mode is on.
            bool isHandheldRequiredAndEnabled = (proxy.ReadMethod == ReadMethod.ScannedRemote || proxy.ReadMethod == ReadMethod.Unknown);
            // Requires BindingContext to be a RouteDetailViewModel, because the broken-mode flags
            // come from its AppSettings.
            IAppSettings appSettings = ((RouteDetailViewModel)BindingContext).AppSettings;

            if (isHandheldRequiredAndEnabled && appSettings.BrokenWandModeEnabled)
            {
                this._AMRIcon.Source = _BWM;
            }
            else if (isRadioToolRequiredAndEnabled && appSettings.BrokenRadioModeEnabled)
            {
                this._AMRIcon.Source = _BRM;
            }
            else if (isOpticalProbeRequiredAndEnabled && appSettings.BrokenOpticalProbeModeEnabled)
            {
                this._AMRIcon.Source = _BrokenOpticalProbeMode;
            }
            else if (proxy.Meter.ServiceSwitchMethod == 1)
            {
                // An indicator of 1 shows disconnect and 2 shows connect. Any other value leaves
                // the source from an earlier update, and pass stays true, so the icon remains
                // visible.
                switch (proxy.Meter.ServiceSwitchIndicator)
                {
                    case 1:
                        this._AMRIcon.Source = _AdvAMR_Disconnect; break;
                    case 2:
                        this._AMRIcon.Source = _AdvAMR_Connect; break;
                }
            }
            else if (proxy.MeterSession.HasRequiredAdvancedAMR)
            {
                // Adds the tap handler only once; later calls find Count above zero and skip it,
                // so the command is read from the binding context only at the first add.
                if (_AMRIcon.GestureRecognizers == null || _AMRIcon.GestureRecognizers.Count == 0)
                {
                    _AMRIcon.GestureRecognizers.Add(new TapGestureRecognizer() { Command = ((RouteDetailViewModel)BindingContext)?.AamrListCommand, NumberOfTapsRequired = 1 });
                }
                // Outstanding AAMRs are checked in order: skipped, connect, disconnect, extended,
                // then plain unread. Must-read or forced-read selects the priority variant. For
                // example, a session that is not skipped, has no connect or disconnect, has
                // outstanding extended AAMRs and is must-read shows _AdvAMR_PriorityExtended.
                if (proxy.MeterSession.HasOutstandingRequiredAdvancedAMRs)
                {
                    if (proxy.MeterSession.IsSkipped)
                        this._AMRIcon.Source = _AdvAMR_Skip;
                    else if (proxy.MeterSession.HasConnectAmr)
                        this._AMRIcon.Source = _AdvAMR_Connect;
                    else if (proxy.MeterSession.HasDisconnectAmr)
                        this._AMRIcon.Source = _AdvAMR_Disconnect;
                    else if (proxy.MeterSession.HasOutstandingExtendedAMRs)
                    {
                        if (proxy.MeterSession.IsMustRead() || proxy.MeterSession.IsForcedRead())
                            this._AMRIcon.Source = _AdvAMR_PriorityExtended;
                        else
                            this._AMRIcon.Source = _AdvAMR_Extended;
                    }
                    else if (proxy.MeterSession.IsMustRead() || proxy.MeterSession.IsForcedRead())
                        this._AMRIcon.Source = _AdvAMR_PriorityUnread;
                    else
                        this._AMRIcon.Source = _AdvAMR_Unread;
                }
                else if (proxy.MeterSession.HasAnyFailedRequiredAamr)
                {
                    // Reached only when nothing is outstanding, so a failed required AAMR outranks
                    // HasSAWithoutConsumption and the plain read image.
                    this._AMRIcon.Source = _AdvAMR_Read_WithErrors;
                }
                else if (proxy.MeterSession.HasSAWithoutConsumption)
                {
                    // Even with nothing outstanding or failed, HasSAWithoutConsumption still gives
                    // the unread image rather than the read one.
                    this._AMRIcon.Source = _AdvAMR_Unread;
                }
                else
                    this._AMRIcon.Source = _AdvAMR_Read;
            }
            else
            {
                pass = false;
            }

            this._AMRIcon.IsVisible = pass;
        }

        /// <summary>
        /// Refreshes every icon from the proxy's Meter, Customer and MeterSession, and calls
        /// UpdateAMRIcon before the customer-supplied flag. Together with UpdateAMRIcon it needs
        /// BindingContext to be a RouteDetailViewModel.
        /// </summary>
        private void Reload(MeterSessionInfoProxy proxy)
        {
            // No default case, so an active indicator outside these three keeps the image from a
            // previous proxy, or none on first load.
            switch (proxy.Meter.ActiveIndicator)
            {
                case MeterActiveIndicator.Active:
                    this._MeterActiveIndicatorIcon.Source = _MeterActiveIndicator_Active; break;
                case MeterActiveIndicator.Inactive:
                    this._MeterActiveIndicatorIcon.Source = _MeterActiveIndicator_Inactive; break;
                case MeterActiveIndicator.Seasonal:
                    this._MeterActiveIndicatorIcon.Source = _MeterActiveIndicator_Seasonal; break;
            }

            // Any bill code other than these three hides the icon, so its slot is left empty.
            switch (proxy.Meter.BillCode)
            {
                case BillingCodeType.Industrial:
                    this._BillingCodeTypeIcon.IsVisible = true;
                    this._BillingCodeTypeIcon.Source = _BillingCodeType_Industrial; break;
                case BillingCodeType.Commercial:
                    this._BillingCodeTypeIcon.IsVisible = true;
                    this._BillingCodeTypeIcon.Source = _BillingCodeType_Commercial; break;
                case BillingCodeType.Residential:
                    this._BillingCodeTypeIcon.IsVisible = true;
                    this._BillingCodeTypeIcon.Source = _BillingCodeType_Residential; break;
                default:
                    this._BillingCodeTypeIcon.IsVisible = false; break;
            }

            // An unmatched category shows the blank image, and visibility is not changed here.
            switch (proxy.Meter.MeterCategory)
            {
                case MeterCategoryType.Electric:
                    this._MeterCategoryTypeIcon.Source = _MeterCategoryType_Electric; break;
                case MeterCategoryType.Gas:
                    this._MeterCategoryTypeIcon.Source = _MeterCategoryType_Gas; break;
                case MeterCategoryType.Telemetry:
                    this._MeterCategoryTypeIcon.Source = _MeterCategoryType_Telemetry; break;
                case MeterCategoryType.Water:
                    this._MeterCategoryTypeIcon.Source = _MeterCategoryType_Water; break;
                case MeterCategoryType.Irrigation:
                    this._MeterCategoryTypeIcon.Source = _MeterCategoryType_Irrigation; break;
                case MeterCategoryType.SteamOrSewer:
                    this._MeterCategoryTypeIcon.Source = _MeterCategoryType_SewerStream; break;
                case MeterCategoryType.Thermal:
                    this._MeterCategoryTypeIcon.Source = _MeterCategoryType_Thermal; break;
                default:
                    this._MeterCategoryTypeIcon.Source = _blank; break;
            }
            // Must-read is tested first, so a session that is both must-read and forced-read shows
            // only the must-read image.
            if (proxy.MeterSession.IsMustRead())
            {
                this._MustForceReadIcon.IsVisible = true;
                this._MustForceReadIcon.Source = _MustRead;
            }
            else if (proxy.MeterSession.IsForcedRead())
            {
                this._MustForceReadIcon.IsVisible = true;
                this._MustForceReadIcon.Source = _ForceRead;
            }
            else
            {
                this._MustForceReadIcon.IsVisible = false;
            }

            this._MessageIcon.IsVisible = proxy.Customer.HasMessages();
            this._InstructionLocationIcon.IsVisible = proxy.Meter.HasInstructionLocationCodes;
            // Shown when either a trouble code or a trouble message is present.
            this._TroubleCodeIcon.IsVisible = proxy.MeterSession.HasTroubleCode||proxy.MeterSession.HasTroubleMessage;
            // Shown for a failed read condition or a tamper; either flag alone is enough.
            this._AlarmIcon.IsVisible = proxy.MeterSession.HasFailedReadCondition||proxy.MeterSession.HasTamper;
            // Attached only once, as for the AMR icon. The command comes from the binding context
            // at the first Reload, and it is null if that context was null then.
            if (_AlarmIcon.GestureRecognizers == null || _AlarmIcon.GestureRecognizers.Count == 0)
            {
                _AlarmIcon.GestureRecognizers.Add(new TapGestureRecognizer() { Command = ((RouteDetailViewModel)BindingContext)?.DisplayAlertsCommand, NumberOfTapsRequired = 1 });
            }
            this._GPSCoordinatesIcon.IsVisible = proxy.Meter.HasGPS();
            this._PhotosIcon.IsVisible = proxy.Meter.HasPhotos;
            // Called before the customer-supplied flag is updated, and reads the broken-mode
            // settings from the binding context.
            this.UpdateAMRIcon(proxy);
            this._CustomerSuppliedIcon.IsVisible = proxy.MeterSession.CustomerSupplied;
        }
        #endregion
        #region Event Handlers

        /// <summary>
        /// The work is passed to ThreadHelper.RunOnMainThread. "ImageState" refreshes only the AMR
        /// icon, "Meter" or "MeterSession" run a full Reload, and any other property name is
        /// ignored. The sender is used as the proxy, and nothing happens if it is not a
        /// MeterSessionInfoProxy.
        /// </summary>
        private void ProxyPropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            ThreadHelper.RunOnMainThread(() => 
            {
                if (e.PropertyName == "ImageState")
                {
                    MeterSessionInfoProxy proxy = sender as MeterSessionInfoProxy;

                    if (proxy != null)
                    {
                        this.UpdateAMRIcon(proxy);
                    }
                }
                else if (e.PropertyName == "Meter" || e.PropertyName == "MeterSession")
                {
                    MeterSessionInfoProxy proxy = sender as MeterSessionInfoProxy;
                    if (proxy != null)
                    {
                        this.Reload(proxy);
                    }
                }
            });
        }

        #endregion
    }
}
