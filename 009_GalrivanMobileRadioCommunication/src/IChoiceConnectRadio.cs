using System;
using System.Collections.Generic;
using Galrivan.Mobile.Radio.SRead;
using System.Collections.ObjectModel;
using Galrivan.Mobile.Radio.Communication.SRead.Endpoints;

namespace Galrivan.Mobile.Radio.Communication.SRead
{
    /// <summary>
    /// Interface defining the public Choice Connect functions available in .NET Standard
    /// </summary>
    public interface IChoiceConnectRadio : IMobileRadio
    {
        /// <summary>
        /// Settings used to configure operation of Choice Connect radio
        /// </summary>
        ChoiceConnectRadioSettings RadioSettings { get; }

        /// <summary>
        /// Gets the statistical information for a mobile radio. If statistics 
        /// collection is not enabled, all properties are set to zero.
        /// </summary>
        RadioStatistics RadioStatistics { get; }

        /// <summary>
        /// Gets the power source reported by the ChoiceConnect radio (if available).
        /// Returns null if the information is unavailable.
        /// </summary>
        byte? PowerSource { get; }

        /// <summary>
        /// Sets the utility ID
        /// </summary>
        ushort UtilityID { set; }

        /// <summary>
        /// Connect to the Choice Connect hardware asynchronously
        /// </summary>
        /// <returns>Task for awaiting the async operation</returns>
        System.Threading.Tasks.Task Connect();

        /// <summary>
        /// Disconnect Choice Connect hardware connection asynchronously
        /// </summary>
        /// <returns>Task for awaiting the async operation</returns>
        System.Threading.Tasks.Task Disconnect();

        /// <summary>
        /// Get the battery level of the Choice Connect
        /// </summary>
        byte? BatteryLevel { get; }

        /// <summary>
        /// Occurs when radio connects successfully
        /// </summary>
        event EventHandler Connected;
        
        /// <summary>
        /// Occurs when radio is disconnected
        /// </summary>
        event EventHandler Disconnected;

        /// <summary>
        /// Start Bluetooth LE scanning
        /// </summary>
        /// <param name="macAddress">If specified, look only for a device with this MAC address.</param>
        /// <param name="duration">Duration of scan in milliseconds (will stop automatically)</param>
        /// <returns>Task for awaiting the async operation</returns>
        System.Threading.Tasks.Task StartBleScan(string macAddress = "", int duration = 5000);

        /// <summary>
        /// List of Bluetooth LE devices discovered by StartBleScan()
        /// </summary>
        ObservableCollection<BleDeviceInfo> BleDevicesDiscovered { get; }

        /// <summary>
        /// Occurs when a Bluetooth LE device is discovered
        /// </summary>
        event EventHandler<EventArgs<Communication.BleDeviceInfo>> BleDeviceDiscovered;

        /// <summary>
        /// Occurs when Bluetooth LE scan is started
        /// </summary>
        event EventHandler BleScanStarted;

        /// <summary>
        /// Occurs when Bluetooth LE scan is stopped
        /// </summary>
        event EventHandler BleScanStopped;

        /// <summary>
        /// Occurs when Bluetooth LE device is disconnected
        /// </summary>
        event EventHandler<EventArgs<bool>> BleDisconnected;

        /// <summary>
        /// Occurs when a new ChoiceConnect operating status is reported
        /// </summary>
        event EventHandler<MC3OperatingStatusEventArgs> RadioStatusChanged;

        /// <summary>
        /// Occurs when a read has started and a response is received from the firmware
        /// </summary>
        event EventHandler<EventArgs<RadioType>> ReadStarted;

        /// <summary>
        /// Occurs when a read has stopped and a response is received from the firmware
        /// </summary>
        event EventHandler ReadStopped;

        /// <summary>
        /// Occurs when an endpoint is read by the radio
        /// </summary>
        event EventHandler<HandledEventArgs<ChoiceConnectEndpoint>> EndpointRead;

        /// <summary>
        /// Raises EndpointRead event (Can be used for test)
        /// </summary>
        /// <param name="endpoint"></param>
        void OnEndpointRead(ChoiceConnectEndpoint endpoint);

        /// <summary>
        /// Occurs when a two way response is received
        /// </summary>
        event EventHandler<TwoWayResponseReceivedEventArgs> TwoWayResponseReceived;

        /// <summary>
        /// Raises the TwoWayResponseReceived event (Can be used for test)
        /// </summary>
        /// <param name="endpoint"></param>
        /// <param name="response"></param>
        void OnTwoWayResponseReceived(ChoiceConnectEndpoint endpoint, TwoWayResponse response);

        /// <summary>
        /// Load a list of endpoint IDs that will be excluded from duplicate elimination during read
        /// </summary>
        /// <param name="endpointKeys"></param>
        void LoadBupDupEliminationExclusions(HashSet<ulong> endpointKeys);

        /// <summary>
        /// Load a list of encoded read keys
        /// </summary>
        /// <param name="readKeys"></param>
        void LoadReadKeys(IList<byte[]> readKeys);

        /// <summary>
        /// Load a ERT type filter for the target EP types and IP module types
        /// </summary>
        /// <param name="ertTypeMask"></param>
        void LoadMarketTypeFilter(ushort ertTypeMask);

        /// <summary>
        /// Load a ERT type filter for the target EP types and IP module types.
        /// This method should be used for no pit routes only because routed route will reset the market type.
        /// </summary>
        /// <param name="marketTypes"></param>
        void LoadMarketTypeFilter(IEnumerable<MarketType> marketTypes);

        /// <summary>
        /// Add an endpoint filter to the internal list
        /// </summary>
        /// <param name="endpointFilter"></param>
        void Add(ErtFilterListRec endpointFilter);

        /// <summary>
        /// Add endpoint filters to the internal list
        /// </summary>
        /// <param name="endpointFilters"></param>
        void Add(IEnumerable<ErtFilterListRec> endpointFilters);

        /// <summary>
        /// Add a two way command to the internal list
        /// </summary>
        /// <param name="twoWayCommand"></param>
        void Add(TwoWayCmdListRec twoWayCommand);

        /// <summary>
        /// Add two way commands to the internal list
        /// </summary>
        /// <param name="twoWayCommands"></param>
        void Add(IEnumerable<TwoWayCmdListRec> twoWayCommands);

        /// <summary>
        /// Remove all endpoint filters from the internal list
        /// </summary>
        void ClearErtFilterList();

        /// <summary>
        /// Remove all two way commands from the internal list
        /// </summary>
        void ClearTwoWayCmdList();

        /// <summary>
        /// Gets the type of the radio
        /// </summary>
        RadioType RadioType { get; }
    }
}
