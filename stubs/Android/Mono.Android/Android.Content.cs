// Stand-in for Mono.Android's Android.Content (+ .Res): contexts, intents, broadcast receivers, service binding,
// assets and resources read from the app's embedded Resources/ and Assets/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.OS;
using AndroidStandIn;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string BluetoothService = "bluetooth";
        public const string InputMethodService = "input_method";
        public const string VibratorService = "vibrator";
        public const string LocationService = "location";

        public virtual Android.Content.Res.AssetManager Assets => new Android.Content.Res.AssetManager();
        /// <summary>
        /// The app's own resources come from the shared System instance here, whereas Android's
        /// Resources.System holds only framework resources.
        /// </summary>
        public virtual Android.Content.Res.Resources Resources => Android.Content.Res.Resources.System;
        public virtual string PackageName => Phone.PackageName;
        /// <summary>
        /// Unlike GetExternalFilesDir below, this does not create the directory, whereas Android's
        /// getFilesDir creates it when it is missing.
        /// </summary>
        public virtual Java.IO.File FilesDir => new Java.IO.File(Path.Combine(Phone.DataDir, "files"));
        public virtual Context ApplicationContext => Phone.Application;

        public virtual Java.IO.File GetExternalFilesDir(string type)
        {
            string dir = Path.Combine(Phone.DataDir, "external", "files", type ?? "");
            Directory.CreateDirectory(dir);
            return new Java.IO.File(dir);
        }
        public virtual Android.Content.PM.PackageManager PackageManager => new Android.Content.PM.PackageManager();

        public virtual Java.Lang.Object GetSystemService(string name)
        {
            return Phone.SystemServices.TryGetValue(name, out var s) ? (Java.Lang.Object)s : null;
        }

        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            Phone.Receivers.Add(new KeyValuePair<BroadcastReceiver, IntentFilter>(receiver, filter));
            // A receiver may be added twice, and no sticky intent is ever returned, unlike
            // Android, which returns the current sticky broadcast that matches the filter.
            return null;
        }

        public virtual void UnregisterReceiver(BroadcastReceiver receiver)
        {
            if (Phone.Receivers.RemoveAll(r => r.Key == receiver) == 0)
                throw new Java.Lang.IllegalArgumentException("Receiver not registered: " + receiver);
        }

        public virtual void SendBroadcast(Intent intent) => Phone.SendBroadcast(this, intent);

        public virtual void StartActivity(Type type) => StartActivity(new Intent(this, type));

        public virtual void StartActivity(Intent intent)
        {
            Type component = intent.Component;
            // Only this one implicit action resolves, and any other intent without a component
            // throws, whereas Android resolves implicit intents against every installed app.
            if (component == null && intent.Action == Android.Provider.Settings.ActionLocationSourceSettings)
                component = typeof(LocationSettingsActivity);
            if (component == null)
                throw new ActivityNotFoundException("No Activity found to handle Intent { act=" + intent.Action + " }");
            Phone.StartActivity(component, intent);
        }

        /// <summary>
        /// Binds to a service of the app or of another program installed on the phone (Phone.Programs), named by
        /// class or by its package and [Service(Name)]. An exported service is bound as
        /// from another app: the connection gets a proxy of its binder, so every call is marshalled through parcels.
        /// </summary>
        public virtual bool BindService(Intent service, IServiceConnection conn, Bind flags)
        {
            Assembly program = service.Package != null && Phone.Programs.TryGetValue(service.Package, out var other) ? other : Phone.App;
            Type type = service.Component ?? program.GetTypes().FirstOrDefault(t =>
                t.GetCustomAttribute<ServiceAttribute>()?.Name == service.ClassName);
            if (type == null) return false;
            // The flags are ignored: the service is always created if it is not running, unlike
            // Android, which creates it only with AutoCreate.
            if (!Phone.RunningServices.TryGetValue(type, out var instance))
            {
                instance = (Service)Activator.CreateInstance(type);
                instance.OnCreate();
                Phone.RunningServices[type] = instance;
            }
            IBinder binder = instance.OnBind(service);
            if (binder != null && type.GetCustomAttribute<ServiceAttribute>()?.Exported == true) binder = new BinderProxy(binder);
            // The package is always this app's, even for a service of another program, whereas
            // Android reports the service's own package.
            var name = new ComponentName(Phone.PackageName, type.FullName);
            // The connection is called back even with a null binder, unlike Android, which does
            // not call onServiceConnected when onBind returns null.
            MainLoop.Post(() => conn.OnServiceConnected(name, binder), 0);
            return true;
        }
    }

    public class ContextWrapper : Context { }

    /// <summary>The phone's own location settings screen (what the system settings app shows for the intent).</summary>
    public class LocationSettingsActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            var screen = new Android.Views.ViewGroup(this);
            screen.AddView(new Android.Widget.TextView(this) { Text = "Location" });
            bool on = ((Android.Locations.LocationManager)GetSystemService(LocationService)).IsProviderEnabled(Android.Locations.LocationManager.GpsProvider);
            screen.AddView(new Android.Widget.TextView(this) { Text = "Use location: " + (on ? "on" : "off") });
            SetContentView(screen);
        }
    }
    public class ContextThemeWrapper : ContextWrapper { }

    [Flags] public enum Bind { None = 0, AutoCreate = 1 }

    public interface IServiceConnection
    {
        void OnServiceConnected(ComponentName name, IBinder service);
        void OnServiceDisconnected(ComponentName name);
    }

    public class ComponentName : Java.Lang.Object
    {
        public ComponentName(string pkg, string cls) { PackageName = pkg; ClassName = cls; }
        public string PackageName { get; }
        public string ClassName { get; }
    }

    public class ActivityNotFoundException : Java.Lang.RuntimeException
    {
        public ActivityNotFoundException(string message) : base(message) { }
    }

    public class Intent : Java.Lang.Object
    {
        readonly Dictionary<string, object> m_Extras = new Dictionary<string, object>();

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(Context packageContext, Type type) { Component = type; }

        public string Action { get; set; }
        internal Type Component { get; private set; }
        internal string ClassName { get; private set; }
        internal string Package { get; private set; }

        public Intent SetClassName(string packageName, string className) { Package = packageName; ClassName = className; return this; }
        public Intent PutExtra(string name, IParcelable value) { m_Extras[name] = value; return this; }
        public IParcelable GetParcelableExtra(string name) => m_Extras.TryGetValue(name, out var v) ? v as IParcelable : null;
    }

    public class IntentFilter : Java.Lang.Object
    {
        internal readonly List<string> Actions = new List<string>();
        public IntentFilter() { }
        public IntentFilter(string action) { Actions.Add(action); }
        public void AddAction(string action) { Actions.Add(action); }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; }
        public bool Exported { get; set; }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }
}

namespace Android.Content.Res
{
    /// <summary>The app's assets: embedded resources named Assets/...</summary>
    public class AssetManager : Java.Lang.Object
    {
        public Stream Open(string fileName) => Phone.OpenResource("Assets/" + fileName);
        public string[] List(string path)
        {
            string prefix = "Assets/" + (string.IsNullOrEmpty(path) ? "" : path.TrimEnd('/') + "/");
            return Phone.App.GetManifestResourceNames().Where(n => n.StartsWith(prefix))
                .Select(n => n.Substring(prefix.Length).Split('/')[0]).Distinct().ToArray();
        }
    }

    public enum KeyboardType { Undefined = 0, Nokeys = 1, Qwerty = 2, Twelvekey = 3 }

    public class Configuration : Java.Lang.Object
    {
        /// <summary>This phone has a touch screen and no hardware keyboard.</summary>
        public KeyboardType Keyboard { get; set; } = KeyboardType.Nokeys;
    }

    public class Resources : Java.Lang.Object
    {
        public static Resources System { get; } = new Resources();
        public Configuration Configuration { get; } = new Configuration();

        /// <summary>The id of a resource by name ("type/name" or "package:type/name"); 0 when there is none.</summary>
        public int GetIdentifier(string name, string defType, string defPackage)
        {
            string type = defType, entry = name;
            int colon = entry.IndexOf(':');
            if (colon >= 0) entry = entry.Substring(colon + 1);
            int slash = entry.IndexOf('/');
            if (slash >= 0) { type = entry.Substring(0, slash); entry = entry.Substring(slash + 1); }
            // The defPackage argument is ignored, whereas Android uses it when the name carries no
            // package.
            if (name.StartsWith("android:")) return FrameworkIds.TryGetValue(type + "/" + entry, out int id) ? id : 0;
            return Phone.ResourceId(type, entry);
        }

        /// <summary>The platform's own ids that the heads look up by name.</summary>
        public static readonly Dictionary<string, int> FrameworkIds = new Dictionary<string, int> { { "id/search_src_text", 0x01020367 } };

        public string GetString(int id) => Phone.GetString(Phone.ResourceName(id).Split('/')[1]);

        public Stream OpenRawResource(int id) => Phone.OpenResource(RawPath(id));

        internal static string RawPath(int id)
        {
            string name = Phone.ResourceName(id);
            return Phone.App.GetManifestResourceNames().FirstOrDefault(n => n.StartsWith("Resources/" + name + "."))
                ?? throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
        }

        public class NotFoundException : Java.Lang.RuntimeException
        {
            public NotFoundException(string message) : base(message) { }
        }
    }

    public class ColorStateList : Java.Lang.Object
    {
        public ColorStateList(int[][] states, int[] colors) { States = states; Colors = colors; }
        public int[][] States { get; }
        public int[] Colors { get; }
        public int DefaultColor => Colors.Length > 0 ? Colors[Colors.Length - 1] : 0;
    }
}
