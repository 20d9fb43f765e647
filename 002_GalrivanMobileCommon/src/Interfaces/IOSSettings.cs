/*
 * Contract exposing read-only storage paths and a maximum backup count for the platform.
 */
namespace Galrivan.Mobile.Common.Interfaces
{
    public interface IOSSettings
    {
        string DataPath { get; }
        string DatabasePath { get; }
        string SDCardPath { get; }
        string BackupPath { get; }
        int MaximumBackups { get; }
    }
}
