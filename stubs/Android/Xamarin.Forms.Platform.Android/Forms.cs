// Stand-in for Xamarin.Forms.Platform.Android's Forms and FormsAppCompatActivity: Forms.Init installs a headless
// Xamarin.Forms platform (Device.PlatformServices on the phone's main loop, device info, system resources);
// LoadApplication makes the app the running one; alerts, action sheets and prompts wait in Dialogs for an answer.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidStandIn;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        [Obsolete("Context is obsolete as of version 2.5. Please use a local context instead.")]
        public static Context Context { get; private set; }
        public static bool IsInitialized { get; private set; }

        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            if (IsInitialized) return;
            Device.PlatformServices = new Platform.Android.AndroidPlatformServices();
            Device.Info = new Platform.Android.AndroidDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            Device.SetFlowDirection(FlowDirection.LeftToRight);
            DependencyService.Register<ISystemResourcesProvider, Platform.Android.SystemResourcesProvider>();
            IsInitialized = true;
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target) { }
        public ExportRendererAttribute(Type handler, Type target, Type[] supportedVisuals) : base(handler, target, supportedVisuals) { }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>An alert, action sheet or prompt shown by a page, waiting for the user's answer.</summary>
    public class PendingDialog
    {
        readonly Action<string, string> m_Answer;
        internal PendingDialog(string title, string message, IEnumerable<string> buttons, string placeholder, string text, Action<string, string> answer)
        {
            Title = title; Message = message; Buttons = buttons.Where(b => b != null).ToList(); Placeholder = placeholder; Text = text; m_Answer = answer;
        }
        public string Title { get; }
        public string Message { get; }
        public IReadOnlyList<string> Buttons { get; }
        /// <summary>Non-null for a prompt: its placeholder and the text typed so far.</summary>
        public string Placeholder { get; }
        public string Text { get; set; }
        public bool IsPrompt => Placeholder != null;

        /// <summary>Closes the dialog with the button pressed (null: dismissed with Back).</summary>
        public void Answer(string button)
        {
            FormsAppCompatActivity.Dialogs.Remove(this);
            m_Answer(button, Text);
        }
    }

    public class FormsAppCompatActivity : Activity
    {
        /// <summary>The dialogs open on the screen, the newest last.</summary>
        public static readonly List<PendingDialog> Dialogs = new List<PendingDialog>();
        static bool s_Subscribed;

        public Application Application { get; private set; }

        protected void LoadApplication(Application application)
        {
            if (application == null) throw new ArgumentNullException(nameof(application));
            Application = application;
            Application.Current = application;
            Subscribe();
            // Pages shown by this platform count as rendered: their alerts and action sheets go out at once.
            application.DescendantAdded += (sender, e) => Show(e.Element);
            foreach (var element in application.Descendants()) Show(element);
            // Pages appear and disappear as they come on and go off the screen, as the renderers tell them.
            application.PropertyChanging += (sender, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage)) application.MainPage?.SendDisappearing();
            };
            application.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName != nameof(Application.MainPage)) return;
                // A main page set after the start (no DescendantAdded for it) is shown with the pages it holds.
                if (application.MainPage != null) foreach (var element in new Element[] { application.MainPage }.Concat(application.MainPage.Descendants())) Show(element);
                Appear(application.MainPage);
            };
            application.ModalPushing += (sender, e) => Top(application)?.SendDisappearing();
            // A modal or popup page (and what it holds) is shown too, unless it was shown before, so its
            // alerts go out at once.
            application.ModalPushed += (sender, e) =>
            {
                foreach (var page in new[] { e.Modal }.Concat(e.Modal.Descendants().OfType<Page>()))
                    if (!(bool)s_IsPlatformEnabled.GetValue(page)) Show(page);
                Appear(e.Modal);
            };
            application.ModalPopped += (sender, e) => { e.Modal.SendDisappearing(); Appear(Top(application)); };
            Appear(application.MainPage);
            application.SendStart();
        }

        static readonly PropertyInfo s_IsPlatformEnabled = typeof(VisualElement).GetProperty("IsPlatformEnabled", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);

        static void Show(Element element)
        {
            if (!(element is Page page)) return;
            s_IsPlatformEnabled.SetValue(page, true);
            if (page is NavigationPage navigation)
            {
                navigation.Pushed += (sender, e) =>
                {
                    var stack = navigation.Navigation.NavigationStack;
                    if (stack.Count > 1) stack[stack.Count - 2].SendDisappearing();
                    Appear(e.Page);
                };
                navigation.Popped += (sender, e) => { e.Page.SendDisappearing(); Appear(navigation.CurrentPage); };
                navigation.PoppedToRoot += (sender, e) => Appear(navigation.CurrentPage);
            }
#pragma warning disable CS0618
            if (page is MasterDetailPage masterDetail)
            {
                masterDetail.PropertyChanging += (sender, e) =>
                {
                    if (e.PropertyName == nameof(MasterDetailPage.Detail)) masterDetail.Detail?.SendDisappearing();
                };
                // A new detail page appears once its renderer is on the screen, after the code that set it has run.
                masterDetail.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName != nameof(MasterDetailPage.Detail)) return;
                    var detail = masterDetail.Detail;
                    Device.BeginInvokeOnMainThread(() => { if (masterDetail.Detail == detail) Appear(detail); });
                };
            }
#pragma warning restore CS0618
        }

        /// <summary>The page on top: the newest modal page, else the main page.</summary>
        static Page Top(Application application)
        {
            var modals = application.MainPage?.Navigation.ModalStack;
            return modals != null && modals.Count > 0 ? modals[modals.Count - 1] : application.MainPage;
        }

        /// <summary>A page coming on screen appears with what it shows: a navigation page's current page, a
        /// master-detail page's menu and detail.</summary>
        static void Appear(Page page)
        {
            if (page == null) return;
            page.SendAppearing();
            // The screen gives a page its size (a portrait phone's) when it first comes on.
            if (page.Width <= 0) page.Layout(new Rectangle(0, 0, 360, 640));
#pragma warning disable CS0618
            if (page is MasterDetailPage masterDetail)
            {
                Appear(masterDetail.Master);
                Appear(masterDetail.Detail);
            }
#pragma warning restore CS0618
        }

        static void Subscribe()
        {
            if (s_Subscribed) return;
            s_Subscribed = true;
            MessagingCenter.Subscribe<Page, AlertArguments>(Dialogs, Page.AlertSignalName, (page, a) =>
                Dialogs.Add(new PendingDialog(a.Title, a.Message, new[] { a.Accept, a.Cancel }, null, null,
                    (button, text) => a.SetResult(button != null && button == a.Accept))));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(Dialogs, Page.ActionSheetSignalName, (page, a) =>
                Dialogs.Add(new PendingDialog(a.Title, null, new[] { a.Destruction }.Concat(a.Buttons ?? new string[0]).Concat(new[] { a.Cancel }), null, null,
                    (button, text) => a.SetResult(button ?? a.Cancel))));
            MessagingCenter.Subscribe<Page, PromptArguments>(Dialogs, Page.PromptSignalName, (page, a) =>
                Dialogs.Add(new PendingDialog(a.Title, a.Message, new[] { a.Accept, a.Cancel }, a.Placeholder ?? "", a.InitialValue ?? "",
                    (button, text) => a.SetResult(button != null && button == a.Accept ? text : null))));
        }

        bool m_Paused;

        /// <summary>The app hears of a resume only after it was paused, as on Android.</summary>
        protected override void OnResume()
        {
            base.OnResume();
            if (m_Paused) Application?.SendResume();
            m_Paused = false;
        }

        protected override void OnPause()
        {
            m_Paused = true;
            Application?.SendSleep();
            base.OnPause();
        }

        /// <summary>Back closes a dialog, then a modal page, then lets the page pop; else the activity goes.</summary>
        public override void OnBackPressed()
        {
            if (Dialogs.Count > 0) { Dialogs[Dialogs.Count - 1].Answer(null); return; }
            var main = Application?.MainPage;
            if (main == null) { base.OnBackPressed(); return; }
            var modals = main.Navigation.ModalStack;
            if (modals.Count > 0)
            {
                if (!modals[modals.Count - 1].SendBackButtonPressed()) main.Navigation.PopModalAsync();
                return;
            }
            if (!main.SendBackButtonPressed()) base.OnBackPressed();
        }
    }

    public class AndroidPlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired => !MainLoop.IsMainThread;
        public string RuntimePlatform => Device.Android;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => MainLoop.Post(action, 0);

        public Ticker CreateTicker() => new LoopTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
        }

        /// <summary>Android's text sizes in sp.</summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Title: return 24;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            using (var client = new HttpClient())
            {
                var response = await client.GetAsync(uri, cancellationToken).ConfigureAwait(false);
                if (!response.IsSuccessStatusCode) return null;
                return await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
            }
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => new AppStorage(AppFiles.Dir());

        public void OpenUriAction(Uri uri)
        {
            Console.Error.WriteLine("[phone] open " + uri);
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            long ms = (long)interval.TotalMilliseconds;
            Action tick = null;
            tick = () => { if (callback()) MainLoop.Post(tick, ms); };
            MainLoop.Post(tick, ms);
        }

        public void QuitApplication() => Phone.CurrentActivity?.Finish();

        /// <summary>No layout engine: an element asks for nothing.</summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(0, 0));
    }

    static class AppFiles
    {
        public static string Dir() => global::Android.App.Application.Context.FilesDir.AbsolutePath;
    }

    /// <summary>Animation frames every 16 ms on the main loop while enabled.</summary>
    class LoopTicker : Ticker
    {
        bool m_Enabled;
        protected override void EnableTimer()
        {
            if (m_Enabled) return;
            m_Enabled = true;
            Action frame = null;
            frame = () => { if (!m_Enabled) return; SendSignals(); MainLoop.Post(frame, 16); };
            MainLoop.Post(frame, 16);
        }
        protected override void DisableTimer() { m_Enabled = false; }
    }

    /// <summary>A 1080x1920 phone screen at 2.75 density.</summary>
    public class AndroidDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(1080 / ScalingFactor, 1920 / ScalingFactor);
        public override double ScalingFactor => 2.75;
    }

    /// <summary>The Device.Styles the platform defines, with Android's sizes.</summary>
    public class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var dictionary = new ResourceDictionary();
            var services = Device.PlatformServices;
            void Add(string key, NamedSize size)
            {
                var style = new Style(typeof(Label));
                style.Setters.Add(Label.FontSizeProperty, services.GetNamedSize(size, typeof(Label), false));
                dictionary[key] = style;
            }
            Add(Device.Styles.TitleStyleKey, NamedSize.Large);
            Add(Device.Styles.SubtitleStyleKey, NamedSize.Medium);
            Add(Device.Styles.BodyStyleKey, NamedSize.Body);
            Add(Device.Styles.CaptionStyleKey, NamedSize.Caption);
            Add(Device.Styles.ListItemTextStyleKey, NamedSize.Medium);
            Add(Device.Styles.ListItemDetailTextStyleKey, NamedSize.Small);
            return dictionary;
        }
    }

    class AppStorage : IIsolatedStorageFile
    {
        readonly string m_Root;
        public AppStorage(string root) { m_Root = root; }
        string Full(string path) => Path.Combine(m_Root, path);
        public Task CreateDirectoryAsync(string path) { Directory.CreateDirectory(Full(path)); return Task.FromResult(true); }
        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => Task.FromResult<Stream>(File.Open(Full(path), mode, access));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(File.Open(Full(path), mode, access, share));
    }
}
