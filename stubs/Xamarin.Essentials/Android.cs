// Stand-in for Xamarin.Essentials on the Android stand-in (stubs/Android): Platform.Init, MainThread,
// VersionTracking and SecureStorage (kept in a file under the app's data folder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.OS;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static Activity CurrentActivity { get; private set; }

        /// <summary>
        /// Only stores the activity it is given, so CurrentActivity stays that one activity;
        /// Xamarin.Essentials' Init also registers activity lifecycle callbacks so that
        /// CurrentActivity follows whichever activity is resumed.
        /// </summary>
        public static void Init(Activity activity, Bundle bundle) { CurrentActivity = activity; }
    }

    public static class MainThread
    {
        public static bool IsMainThread => Looper.MyLooper() == Looper.MainLooper;

        public static void BeginInvokeOnMainThread(Action action)
        {
            if (IsMainThread) action();
            else new Handler(Looper.MainLooper).Post(action);
        }
    }

    public static class VersionTracking
    {
        public static string CurrentVersion => AppInfo.VersionString;
    }

    /// <summary>Values by key in one file of the app's data folder (one "key TAB base64(value)" line each).</summary>
    public static class SecureStorage
    {
        static readonly object s_Lock = new object();

        static string StorePath => Path.Combine(Path.GetDirectoryName(Application.Context.FilesDir.AbsolutePath), "shared_prefs", AppInfo.PackageName + ".xamarinessentials");

        static Dictionary<string, string> Load()
        {
            var values = new Dictionary<string, string>();
            if (File.Exists(StorePath))
                foreach (var line in File.ReadAllLines(StorePath))
                {
                    int tab = line.IndexOf('\t');
                    if (tab > 0) values[line.Substring(0, tab)] = Encoding.UTF8.GetString(Convert.FromBase64String(line.Substring(tab + 1)));
                }
            return values;
        }

        public static Task<string> GetAsync(string key)
        {
            if (string.IsNullOrWhiteSpace(key)) throw new ArgumentNullException(nameof(key));
            lock (s_Lock)
                return Task.FromResult(Load().TryGetValue(key, out var value) ? value : null);
        }

        public static Task SetAsync(string key, string value)
        {
            if (string.IsNullOrWhiteSpace(key)) throw new ArgumentNullException(nameof(key));
            if (value == null) throw new ArgumentNullException(nameof(value));
            lock (s_Lock)
            {
                var values = Load();
                values[key] = value;
                Directory.CreateDirectory(Path.GetDirectoryName(StorePath));
                // Values are only base64-encoded in this file, whereas Xamarin.Essentials encrypts
                // them with a key from the Android KeyStore before storing them.
                File.WriteAllLines(StorePath, values.Select(kv => kv.Key + "\t" + Convert.ToBase64String(Encoding.UTF8.GetBytes(kv.Value))));
            }
            return Task.CompletedTask;
        }
    }
}
