// Stand-in for Mono.Android's Android.App: activities with their lifecycle run by the phone (AndroidStandIn.Phone),
// services, and the application context.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Views;
using AndroidStandIn;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public string Theme { get; set; }
        public string Icon { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public string Name { get; set; }
        public bool Exported { get; set; }
    }

    public class Application : ContextWrapper
    {
        /// <summary>The application context of the running app.</summary>
        public static Context Context => Phone.Application;
    }

    public class Activity : ContextThemeWrapper
    {
        View m_ContentView;
        bool m_Finished;

        public Intent Intent { get; set; }
        public bool IsFinishing => m_Finished;
        public View CurrentFocus { get; internal set; }
        /// <summary>The view tree set by SetContentView (the host prints it).</summary>
        public View ContentView => m_ContentView;

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnRestart() { }
        protected virtual void OnDestroy() { }

        /// <summary>
        /// Lifecycle calls always pass a null saved-state bundle to OnCreate, unlike Android, which
        /// passes the saved state when an activity is re-created.
        /// </summary>
        internal void Create() { OnCreate(null); OnStart(); OnResume(); }
        /// <summary>
        /// OnPause and OnStop always run together here, whereas Android can pause an activity that
        /// is still visible without stopping it.
        /// </summary>
        internal void Stop() { OnPause(); OnStop(); }
        internal void Restart() { OnRestart(); OnStart(); OnResume(); }
        internal void Destroy() { OnDestroy(); }

        public virtual void OnBackPressed() { Finish(); }

        public virtual void Finish()
        {
            m_Finished = true;
            MainLoop.Post(() => Phone.Finish(this), 0);
        }

        public virtual bool DispatchKeyEvent(KeyEvent e)
        {
            if (e.Action == KeyEventActions.Down) return OnKeyDown(e.KeyCode, e);
            return OnKeyUp(e.KeyCode, e);
        }

        public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            // Back triggers OnBackPressed on key down in this stub, while Android's Activity only
            // starts tracking on key down and calls onBackPressed from onKeyUp.
            if (keyCode == Keycode.Back) { OnBackPressed(); return true; }
            return false;
        }

        public virtual bool OnKeyUp(Keycode keyCode, KeyEvent e) => false;

        public virtual void SetContentView(int layoutResID)
        {
            m_ContentView = LayoutInflater.Inflate(this, layoutResID);
        }

        public virtual void SetContentView(View view) { m_ContentView = view; }

        public T FindViewById<T>(int id) where T : View => m_ContentView?.FindViewById<T>(id);
    }

    public abstract class Service : ContextWrapper
    {
        public virtual void OnCreate() { }
        public abstract IBinder OnBind(Intent intent);
        public virtual bool OnUnbind(Intent intent) => false;
        public virtual void OnDestroy() { }
    }
}

namespace Android.Content.PM
{
    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public string VersionName { get; set; }
    }

    public class PackageManager : Java.Lang.Object
    {
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            // Any package name other than this app's throws here, whereas Android finds every
            // installed package.
            if (packageName != Phone.PackageName) throw new NameNotFoundException(packageName);
            return new PackageInfo { PackageName = Phone.PackageName, VersionName = Phone.VersionName };
        }

        public class NameNotFoundException : Java.Lang.Exception { public NameNotFoundException(string m) : base(m) { } }
    }

    [Flags] public enum PackageInfoFlags { None = 0 }
}
