using Galrivan.Mobile.Common.Data;
using Galrivan.Mobile.Common.Enumerations;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.ViewModels;
using Galrivan.Mobile.Radio.Communication.SRead;
using Galrivan.Mobile.Radio.Communication.SRead.Endpoints;
using Galrivan.Mobile.Radio.SRead;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Interfaces
{
    /// <summary>
    /// Drives the radio through modes and states and raises events for reads and changes.
    /// </summary>
    public interface IRadioManager : INotifyPropertyChanged
    {
        /// <summary>
        /// Must be called before ExecuteAsync.
        /// </summary>
        void InitializeRadio(IChoiceConnectRadio radio);

        /// <summary>
        /// Returns whether the mode command succeeded.
        /// </summary>
        Task<bool> ExecuteAsync(RadioCommandMode mode);

        void RadioStateStop();

        /// <summary>
        /// Read cycle duration in milliseconds.
        /// </summary>
        int ReadCycleLengthInMilliseconds { get; set; }

        IChoiceConnectRadio ChoiceConnectRadio { get; }

        RadioState State { get; }

        RadioCommandMode Mode { get; }

        Task RequestCancelAsync();

        Task StartRadioWithoutWakeupTone();

        RadioType RadioTypeStarted { get; }

        bool IsInReadContinuousMode { get; }

        bool IsInTargetedReadMode { get; }

        bool IsInRunningState { get; }

        bool IsInReadEndpointsMode { get; }

        bool TargetedReadFound { get; }

        bool ReadUserCanceled { get; }

        bool RadioDisconnectedDuringRead { get; }

        /// <summary>
        /// Mode defaults to NoMode when not given.
        /// </summary>
        bool ProcessMSIFromBuffer(MeterSessionInfoProxy msi, RadioCommandMode Mode = RadioCommandMode.Undefined);

        bool IsValidFrequency(double frequency);

        /// <summary>
        /// Returns the offending frequency for the mode, or null when none is invalid.
        /// </summary>
        double? IsInvalidFrequency(RadioCommandMode mode);

        /// <summary>
        /// Write-only: endpoint ids excluded from duplicate elimination.
        /// </summary>
        HashSet<ulong> BupDupElimExclusions { set; }

        bool IsBeaconMessage(ChoiceConnectEndpoint endpointRead);

        /// <summary>
        /// Settable flags let other components request cancel and record a wakeup transmitter
        /// failure.
        /// </summary>
        bool CancelRadioRequested { get; set; }

        bool WakeupTransmitterError { get; set; }

        /// <summary>Event trigger when radio reads an endpoint.</summary>
        event EventHandler<SaveEndpointReadResult> EndpointRead;

        /// <summary>Event triggered for every radio message received.</summary>
        event EventHandler<RadioRead> RadioReadReceived;

        /// <summary>Event triggered when the state of the radio changes.</summary>
        event EventHandler<RadioState> RadioStateChanged;

        /// <summary>Event triggered when the state of the mode changes.</summary>
        event EventHandler<RadioCommandMode> RadioModeChanged;

        /// <summary>Event triggered when the radio read has stopped and returns a List of MeterSessionInfoProxies.</summary>
        event EventHandler<List<MeterSessionInfoProxy>> RadioReadStopped;

        /// <summary>
        /// Sessions grouped by endpoint id.
        /// </summary>
        Dictionary<ulong, List<MeterSessionInfoProxy>> EndpointList { get; }

        /// <summary>
        /// The one-way reads heard since the app started, the last of each endpoint, oldest first.
        /// </summary>
        List<RadioRead> RadioReads { get; }
    }
}
