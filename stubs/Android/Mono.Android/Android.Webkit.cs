// Stand-in for Mono.Android's Android.Webkit and Android.Net.Http: a web view that keeps its settings and
// navigates through its WebViewClient (no page is drawn), cookie and credential stores.
using System;
using System.Collections.Generic;
using Android.Content;

namespace Android.Webkit
{
    /// <summary>
    /// Imitates Android.Webkit in memory: the web view only keeps its settings and reports
    /// navigation to its client, and the cookie and credential stores are plain in-memory
    /// collections.
    /// </summary>
    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
        public bool JavaScriptCanOpenWindowsAutomatically { get; set; }
        public bool PluginsEnabled { get; set; }
        public bool AllowFileAccess { get; set; }
        public bool AppCacheEnabled { get; private set; }
        public void SetAppCacheEnabled(bool flag) { AppCacheEnabled = flag; }
    }

    public class WebView : Android.Views.View
    {
        WebViewClient m_Client;
        public WebView(Context context) : base(context) { }
        public WebSettings Settings { get; } = new WebSettings();
        public string Url { get; private set; }
        public void ClearCache(bool includeDiskFiles) { }
        public void SetWebViewClient(WebViewClient client) { m_Client = client; }

        public void LoadUrl(string url)
        {
            // Runs synchronously and loads nothing: the client hears page started and then page
            // finished within this call, whereas Android loads the page asynchronously.
            m_Client?.OnPageStarted(this, url, null);
            Url = url;
            m_Client?.OnPageFinished(this, url);
        }

    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual void OnPageStarted(WebView view, string url, Android.Graphics.Bitmap favicon) { }
        public virtual void OnPageFinished(WebView view, string url) { }
        public virtual void OnReceivedHttpAuthRequest(WebView view, HttpAuthHandler handler, string host, string realm) { handler.Cancel(); }
        public virtual void OnReceivedSslError(WebView view, SslErrorHandler handler, Android.Net.Http.SslError error) { handler.Cancel(); }
    }

    public class HttpAuthHandler : Java.Lang.Object
    {
        public string UserName { get; private set; }
        public string Password { get; private set; }
        public bool Cancelled { get; private set; }
        public void Cancel() { Cancelled = true; }
        public void Proceed(string username, string password) { UserName = username; Password = password; }
    }

    public class SslErrorHandler : Java.Lang.Object
    {
        public bool Cancelled { get; private set; }
        public void Cancel() { Cancelled = true; }
    }

    public class WebViewDatabase : Java.Lang.Object
    {
        static readonly WebViewDatabase s_Instance = new WebViewDatabase();
        readonly Dictionary<string, string> m_HttpAuth = new Dictionary<string, string>();
        readonly Dictionary<string, string> m_Passwords = new Dictionary<string, string>();
        readonly Dictionary<string, string> m_FormData = new Dictionary<string, string>();
        public static WebViewDatabase GetInstance(Context context) => s_Instance;
        public void ClearHttpAuthUsernamePassword() => m_HttpAuth.Clear();
        public void ClearUsernamePassword() => m_Passwords.Clear();
        public void ClearFormData() => m_FormData.Clear();
    }

    public class CookieManager : Java.Lang.Object
    {
        readonly List<System.Net.Cookie> m_Cookies = new List<System.Net.Cookie>();
        public static CookieManager Instance { get; } = new CookieManager();
        /// <summary>
        /// The callback is never invoked here, unlike Android, which reports the result through it.
        /// </summary>
        public void RemoveSessionCookies(IValueCallback callback) { m_Cookies.RemoveAll(c => c.Expires == DateTime.MinValue); }
        public void RemoveExpiredCookie() { m_Cookies.RemoveAll(c => c.Expired); }
        public void RemoveAllCookies(IValueCallback callback) { m_Cookies.Clear(); }
        public void RemoveAllCookie() { m_Cookies.Clear(); }
        public void Flush() { }
    }

    public interface IValueCallback { void OnReceiveValue(Java.Lang.Object value); }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class JavascriptInterfaceAttribute : Attribute { }
}

namespace Android.Net.Http
{
    public class SslError : Java.Lang.Object
    {
        public SslError(int error, string url) { PrimaryError = error; Url = url; }
        public int PrimaryError { get; }
        public string Url { get; }
    }
}
