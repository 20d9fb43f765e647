/*
 * Declares the drive-by missed-read alert service. StartAlertService begins it, AlertingMeters
 * holds the meters currently alerting for a view to bind, and RemoveMeterFromAlertList takes one
 * out. It also exposes its two frequencies, the settings it reads and the drive-by state.
 */
using System.Collections.ObjectModel;
using Galrivan.Mobile.Field.Common.CoreApplication.Data;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Services.DriveByMissedAlert
{
    /// <summary>
    /// Alerts the drive-by reader to meters passed without a read, implemented by MissedAlertService.
    /// </summary>
    public interface IMissedAlertService
    {
        bool IsDriveByMissedAlertActive { get; }
        int AlertFrequency { get; set; }
        int MeterListUpdateFrequency { get; set; }
        IAppSettings Settings { get; }
        IDriveByState DriveByState { get; }
        ObservableCollection<MeterSessionInfoProxy> AlertingMeters { get; }
        void StartAlertService();
        void RemoveMeterFromAlertList(MeterSessionInfoProxy meter);
    }
}
