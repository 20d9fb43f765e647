// Stand-in host support for the Android stand-in: the main loop (Looper), the running app (its package,
// resources, data folder, activity stack) and the table of system services. Not an Android API.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.OS;

namespace AndroidStandIn
{
    /// <summary>The phone's main thread: work posted with a due time, run in order by whoever drives the loop.</summary>
    public static class MainLoop
    {
        class Work { public long Due; public long Seq; public Action Action; }
        static readonly List<Work> s_Queue = new List<Work>();
        static long s_Seq;
        static readonly System.Diagnostics.Stopwatch s_Clock = System.Diagnostics.Stopwatch.StartNew();
        public static Thread Thread { get; private set; }

        public static long Now => s_Clock.ElapsedMilliseconds;
        public static bool IsMainThread => Thread == Thread.CurrentThread;

        /// <summary>Makes the calling thread the main thread; awaits on it come back through the loop.</summary>
        public static void Attach()
        {
            Thread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(new LoopContext());
        }

        public static void Post(Action action, long delayMillis)
        {
            lock (s_Queue)
            {
                s_Queue.Add(new Work { Due = Now + Math.Max(0, delayMillis), Seq = s_Seq++, Action = action });
                Monitor.PulseAll(s_Queue);
            }
        }

        static Work TakeDue()
        {
            lock (s_Queue)
            {
                Work next = null;
                foreach (var w in s_Queue)
                    if (w.Due <= Now && (next == null || w.Due < next.Due || (w.Due == next.Due && w.Seq < next.Seq))) next = w;
                if (next != null) s_Queue.Remove(next);
                return next;
            }
        }

        /// <summary>Runs the work that is due now (and what it posts without delay); returns when none is due.</summary>
        public static void RunPending()
        {
            for (int i = 0; i < 100000; i++)
            {
                var w = TakeDue();
                if (w == null) return;
                Run(w.Action);
            }
        }

        /// <summary>Runs the loop for the given wall time, doing each piece of work when it falls due.</summary>
        public static void RunFor(int millis)
        {
            long end = Now + millis;
            while (true)
            {
                RunPending();
                long left = end - Now;
                if (left <= 0) return;
                lock (s_Queue)
                {
                    long wait = left;
                    foreach (var w in s_Queue) wait = Math.Min(wait, Math.Max(0, w.Due - Now));
                    if (wait > 0) Monitor.Wait(s_Queue, (int)wait);
                }
            }
        }

        public static Action<Exception> UnhandledException = e => Console.Error.WriteLine("Unhandled exception on the main thread: " + e);

        static void Run(Action action)
        {
            try { action(); }
            catch (Exception e) { UnhandledException(e); }
        }

        class LoopContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => MainLoop.Post(() => d(state), 0);
            public override void Send(SendOrPostCallback d, object state)
            {
                if (IsMainThread) { d(state); return; }
                var done = new ManualResetEventSlim();
                MainLoop.Post(() => { try { d(state); } finally { done.Set(); } }, 0);
                done.Wait();
            }
            public override SynchronizationContext CreateCopy() => this;
        }
    }

    /// <summary>The installed app: its assembly (code, Resource ids, embedded Resources/ and AndroidManifest.xml),
    /// its data folder, its activity stack and the system services.</summary>
    public static class Phone
    {
        public static Assembly App { get; private set; }
        public static string PackageName { get; private set; }
        public static string VersionName { get; private set; }
        /// <summary>The manifest's application label (a @string/ reference).</summary>
        public static string Label { get; private set; }
        public static string DataDir { get; private set; }
        public static Android.App.Application Application { get; private set; }
        public static readonly List<Activity> ActivityStack = new List<Activity>();
        public static Activity CurrentActivity => ActivityStack.LastOrDefault();
        public static readonly Dictionary<string, object> SystemServices = new Dictionary<string, object>();
        /// <summary>Receivers registered with Context.RegisterReceiver, and the actions each takes.</summary>
        internal static readonly List<KeyValuePair<BroadcastReceiver, IntentFilter>> Receivers = new List<KeyValuePair<BroadcastReceiver, IntentFilter>>();
        internal static readonly Dictionary<Type, Service> RunningServices = new Dictionary<Type, Service>();
        /// <summary>Other programs installed on the phone, by package name: the app binds their exported services.</summary>
        public static readonly Dictionary<string, Assembly> Programs = new Dictionary<string, Assembly>();
        /// <summary>Bluetooth devices in range and paired with the phone, by address (stand-in devices put themselves here).</summary>
        public static readonly Dictionary<string, BluetoothDeviceInRange> BluetoothDevices = new Dictionary<string, BluetoothDeviceInRange>();

        /// <summary>Installs the app (reads its manifest) and starts its MainLauncher activity.</summary>
        public static Activity Launch(Assembly app)
        {
            Install(app);
            var launcher = app.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
                ?? throw new InvalidOperationException(app.GetName().Name + " has no MainLauncher activity");
            var activity = StartActivity(launcher, new Intent(Application, launcher));
            MainLoop.RunPending();
            return activity;
        }

        /// <summary>Installs the app: reads its manifest, makes its data folder and its application context.</summary>
        public static void Install(Assembly app)
        {
            App = app;
            ActivityStack.Clear();
            Receivers.Clear();
            RunningServices.Clear();
            var manifest = XDocument.Load(OpenResource("AndroidManifest.xml"));
            XNamespace android = "http://schemas.android.com/apk/res/android";
            PackageName = (string)manifest.Root.Attribute("package");
            VersionName = (string)manifest.Root.Attribute(android + "versionName") ?? "1.0";
            Label = (string)manifest.Root.Element("application")?.Attribute(android + "label");
            string root = Environment.GetEnvironmentVariable("ANDROID_DATA_ROOT");
            if (string.IsNullOrEmpty(root))
                root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "galrivan-phone");
            DataDir = Path.Combine(root, PackageName);
            Directory.CreateDirectory(Path.Combine(DataDir, "files"));
            SystemServices["input_method"] = new Android.Views.InputMethods.InputMethodManager();
            SystemServices["vibrator"] = new Vibrator();
            SystemServices["bluetooth"] = new Android.Bluetooth.BluetoothManager();
            SystemServices["location"] = new Android.Locations.LocationManager();
            Application = new Android.App.Application();
        }

        public static Stream OpenResource(string path)
        {
            return App.GetManifestResourceStream(path.Replace('\\', '/'))
                ?? throw new Android.Content.Res.Resources.NotFoundException("no resource " + path);
        }

        public static bool HasResource(string path) => App.GetManifestResourceNames().Contains(path);

        /// <summary>"layout/SplashView" for a Resource id, read from the app's generated Resource class.</summary>
        public static string ResourceName(int id)
        {
            foreach (var nested in ResourceClass().GetNestedTypes())
                foreach (var f in nested.GetFields(BindingFlags.Public | BindingFlags.Static))
                    if (f.FieldType == typeof(int) && (int)f.GetValue(null) == id)
                        return nested.Name.ToLowerInvariant() + "/" + f.Name;
            throw new Android.Content.Res.Resources.NotFoundException("Resource ID #0x" + id.ToString("x"));
        }

        public static int ResourceId(string type, string name)
        {
            var nested = ResourceClass().GetNestedTypes().FirstOrDefault(t => t.Name.Equals(type, StringComparison.OrdinalIgnoreCase));
            var f = nested?.GetField(name, BindingFlags.Public | BindingFlags.Static);
            return f == null ? 0 : (int)f.GetValue(null);
        }

        static Type ResourceClass() => App.GetTypes().First(t => t.Name == "Resource" && t.GetNestedType("Layout") != null);

        /// <summary>The value of @string/name from Resources/values/*.xml.</summary>
        public static string GetString(string name)
        {
            foreach (var res in App.GetManifestResourceNames().Where(n => n.StartsWith("Resources/values/")))
            {
                var doc = XDocument.Load(App.GetManifestResourceStream(res));
                var e = doc.Root.Elements("string").FirstOrDefault(s => (string)s.Attribute("name") == name);
                if (e != null) return e.Value;
            }
            throw new Android.Content.Res.Resources.NotFoundException("no string " + name);
        }

        public static Activity StartActivity(Type type, Intent intent)
        {
            var previous = CurrentActivity;
            var activity = (Activity)Activator.CreateInstance(type);
            activity.Intent = intent;
            ActivityStack.Add(activity);
            activity.Create();
            if (previous != null)
            {
                previous.Stop();
                if (type.GetCustomAttribute<ActivityAttribute>() != null && previous.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true)
                    Finish(previous);
            }
            return activity;
        }

        /// <summary>Ends an activity; when it was on top, the one below comes back.</summary>
        public static void Finish(Activity activity)
        {
            bool top = activity == CurrentActivity;
            if (!ActivityStack.Remove(activity)) return;
            activity.Destroy();
            if (top && CurrentActivity != null) CurrentActivity.Restart();
        }

        internal static void SendBroadcast(Context context, Intent intent)
        {
            foreach (var r in Receivers.ToList())
                if (r.Value.Actions.Contains(intent.Action))
                {
                    var receiver = r.Key;
                    MainLoop.Post(() => receiver.OnReceive(context, intent), 0);
                }
        }
    }

    /// <summary>A Bluetooth device in range of the phone: its name, and its end of each RFCOMM connection to it
    /// (one stream the phone writes to and reads from).</summary>
    public abstract class BluetoothDeviceInRange
    {
        public abstract string Name { get; }
        public abstract Stream Connect(Java.Util.UUID service);
    }
}
