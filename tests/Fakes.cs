using System.Collections.Generic;
using System.IO;
using Galrivan.Mobile.Common.Interfaces;
using Galrivan.Mobile.Field.Common.CoreApplication.Helpers;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;
using Xunit;

namespace Galrivan.Tests
{
    /// <summary>
    /// The phone's secure settings, kept in memory for one test.
    /// </summary>
    internal class MemorySecureSettings : ISecureSettings
    {
        private readonly Dictionary<string, string> m_Values = new Dictionary<string, string>();
        public string GetSetting(string userName, string key) => m_Values.TryGetValue(userName + "/" + key, out var value) ? value : null;
        public void AddOrUpdateSetting(string userName, string key, string value) => m_Values[userName + "/" + key] = value;
        public void RemoveSetting(string userName, string key) => m_Values.Remove(userName + "/" + key);
    }

    /// <summary>
    /// The app's folders, all under one test folder.
    /// </summary>
    internal class DirOSSettings : IOSSettings
    {
        public DirOSSettings(string dir) { DataPath = dir; }
        public string DataPath { get; }
        public string DatabasePath => Path.Combine(DataPath, "field.sqlite");
        public string SDCardPath => DataPath;
        public string BackupPath => Path.Combine(DataPath, "Backups");
        public int MaximumBackups => 3;
    }

    /// <summary>
    /// The app's database on a phone with no data yet: empty at the settings' path, beside the schema
    /// template (empty.sqlite), and opened with its schema made.
    /// </summary>
    internal static class EmptyDatabase
    {
        public static SqliteDatabaseManager Open(IOSSettings osSettings, ISystemIO systemIO)
        {
            Directory.CreateDirectory(osSettings.DataPath);
            File.WriteAllBytes(Path.Combine(osSettings.DataPath, "empty.sqlite"), new byte[0]);
            File.WriteAllBytes(osSettings.DatabasePath, new byte[0]);
            var database = new SqliteDatabaseManager(systemIO, osSettings);
            Assert.True(database.Initialize(updateSchema: true).Result);
            return database;
        }
    }
}
