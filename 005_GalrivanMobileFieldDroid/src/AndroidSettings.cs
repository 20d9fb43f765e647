using System.IO;
using Android.App;
using Galrivan.Mobile.Field.Common.CoreApplication.Interfaces;

namespace Galrivan.Mobile.Field.Droid
{
    /// <summary>
    /// Where the app keeps its files on the phone: the database and working files in the app's
    /// private files folder, logs and database backups in its external (SD card) folder.
    /// </summary>
    public class AndroidSettings : IOSSettings
    {
        public string DataPath
        {
            get { return Application.Context.FilesDir.AbsolutePath; }
        }

        public string DatabasePath
        {
            get { return Path.Combine(DataPath, "Galrivan.sqlite"); }
        }

        public string SDCardPath
        {
            get { return Application.Context.GetExternalFilesDir(null).AbsolutePath; }
        }

        public string BackupPath
        {
            get { return Path.Combine(SDCardPath, "Backups"); }
        }

        public int MaximumBackups
        {
            get { return 5; }
        }
    }
}
