using System;
using Galrivan.Mobile.Radio.SRead;

namespace Galrivan.Mobile.Radio.Communication.SRead.Interfaces
{
    /// <summary>
    /// Represents a CentronBridge read demand data response.
    /// </summary>
    internal interface ICentronBridgeReadDemandDataResponse
    {
        /// <summary>
        /// CentronBridge Read Meter Data Subcommand.
        /// </summary>
        CB2ReadMeterDataSubCommand SubCommand { get; }

        /// <summary>
        /// Device class.
        /// </summary>
        DeviceClass DeviceClass { get; }

        /// <summary>
        /// Demand reset count.
        /// </summary>
        int DemandResetCount { get; }

        /// <summary>
        /// Previous demand reset date/time.
        /// </summary>
        DateTime PrevDemandResetDateTime { get; }
    }
}
