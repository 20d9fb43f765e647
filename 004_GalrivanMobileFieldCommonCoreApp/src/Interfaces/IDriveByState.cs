/*
 * Exposes drive-by availability, the current drive-by state and an in-mode flag for binding
 * through INotifyPropertyChanged. Only HasRFReads is settable.
 */
using Galrivan.Mobile.Common.Enumerations;
using System.ComponentModel;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Interfaces
{
    public interface IDriveByState : INotifyPropertyChanged
    {
        bool IsDriveByModeAvailable { get; }
        DriveByModeState CurrentDrivebyState { get; }
        bool HasRFReads { get; set; }
        bool IsInDrivebyMode { get; }
    }
}
