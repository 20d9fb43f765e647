// Stand-in for Mono.Android's Android.Views and Android.Widget: a plain view tree (inflated from the app's
// Resources/layout XML), keys, text views and the input method manager.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.OS;
using AndroidStandIn;

namespace Android.Views
{
    /// <summary>
    /// Imitates Android.Views and Android.Widget as a plain tree of objects. LayoutInflater builds
    /// the tree from layout XML and FindViewById walks it depth-first. Widgets keep their
    /// properties and raise events only when called directly.
    /// </summary>
    public class View : Java.Lang.Object
    {
        internal readonly List<View> Children = new List<View>();

        public View(Context context) { Context = context; }

        public Context Context { get; }
        /// <summary>
        /// Id starts at 0 here rather than View.NO_ID (-1), so FindViewById(0) can match a view
        /// that was never given an id.
        /// </summary>
        public int Id { get; set; }
        public ViewStates Visibility { get; set; }
        public int MinimumHeight { get; private set; }
        public bool VerticalScrollBarEnabled { get; set; } = true;
        public IBinder WindowToken => null;
        /// <summary>Child views, for the host's screen.</summary>
        public IReadOnlyList<View> ChildViews => Children;

        public void SetMinimumHeight(int minHeight) { MinimumHeight = minHeight; }

        public T FindViewById<T>(int id) where T : View
        {
            if (Id == id && this is T self) return self;
            foreach (var c in Children)
            {
                var found = c.FindViewById<T>(id);
                if (found != null) return found;
            }
            return null;
        }
    }

    public class ViewGroup : View
    {
        public ViewGroup(Context context) : base(context) { }
        /// <summary>
        /// There is no parent check here, whereas Android throws IllegalStateException when the
        /// child already has a parent.
        /// </summary>
        public void AddView(View child) { Children.Add(child); }
        public void RemoveAllViews() { Children.Clear(); }
    }

    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    [Flags]
    public enum GravityFlags { NoGravity = 0, Left = 3, Right = 5, Top = 48, Bottom = 80, CenterVertical = 16, CenterHorizontal = 1, Center = 17, Start = 8388611, End = 8388613 }

    public enum KeyEventActions { Down = 0, Up = 1 }

    [Flags] public enum MetaKeyStates { None = 0, ShiftOn = 1, AltOn = 2, CtrlOn = 4096 }

    public class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code) { Action = action; KeyCode = code; }
        public KeyEventActions Action { get; }
        public Keycode KeyCode { get; }
        public MetaKeyStates MetaState { get; set; }
        public bool IsCtrlPressed => (MetaState & MetaKeyStates.CtrlOn) != 0;
        public bool IsShiftPressed => (MetaState & MetaKeyStates.ShiftOn) != 0;
        public bool IsAltPressed => (MetaState & MetaKeyStates.AltOn) != 0;
    }

    public enum Keycode
    {
        Back = 4, Num0 = 7, Num1 = 8, Num2 = 9, Num3 = 10, Num4 = 11, Num5 = 12, Num6 = 13, Num7 = 14, Num8 = 15, Num9 = 16,
        DpadUp = 19, DpadDown = 20, DpadLeft = 21, DpadRight = 22,
        A = 29, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Period = 56, AltLeft = 57, AltRight = 58, ShiftLeft = 59, ShiftRight = 60, Tab = 61, Space = 62, Enter = 66, Del = 67,
        Escape = 111, CtrlLeft = 113, CtrlRight = 114,
        F1 = 131, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        Numpad0 = 144, Numpad1, Numpad2, Numpad3, Numpad4, Numpad5, Numpad6, Numpad7, Numpad8, Numpad9,
        NumpadDivide = 154, NumpadMultiply = 155, NumpadSubtract = 156, NumpadAdd = 157, NumpadDot = 158, NumpadEnter = 160
    }

    /// <summary>Builds views from Resources/layout/NAME.xml (or .axml) of the app.</summary>
    public static class LayoutInflater
    {
        internal static View Inflate(Context context, int layoutResId)
        {
            string path = Android.Content.Res.Resources.RawPath(layoutResId);
            return Build(context, XDocument.Load(Phone.OpenResource(path)).Root);
        }

        static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";

        /// <summary>
        /// Only the id, text and visibility attributes are read here. A tag with children becomes a
        /// plain ViewGroup and any other unknown tag a plain View, whereas Android creates the
        /// named class and fails on one it cannot find.
        /// </summary>
        static View Build(Context context, XElement e)
        {
            View view;
            switch (e.Name.LocalName)
            {
                case "TextView": view = new Android.Widget.TextView(context); break;
                case "EditText": view = new Android.Widget.EditText(context); break;
                case "Button": view = new Android.Widget.Button(context); break;
                case "ImageView": view = new Android.Widget.ImageView(context); break;
                case "ProgressBar": view = new Android.Widget.ProgressBar(context); break;
                default: view = e.HasElements ? new ViewGroup(context) : new View(context); break;
            }
            string id = (string)e.Attribute(AndroidNs + "id");
            if (id != null) view.Id = Phone.ResourceId("id", id.Substring(id.IndexOf('/') + 1));
            string text = (string)e.Attribute(AndroidNs + "text");
            if (view is Android.Widget.TextView tv && text != null)
                tv.Text = text.StartsWith("@string/") ? Phone.GetString(text.Substring(8)) : text;
            string visibility = (string)e.Attribute(AndroidNs + "visibility");
            if (visibility == "gone") view.Visibility = ViewStates.Gone;
            else if (visibility == "invisible") view.Visibility = ViewStates.Invisible;
            foreach (var child in e.Elements()) view.Children.Add(Build(context, child));
            return view;
        }
    }
}

namespace Android.Views.InputMethods
{
    public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }
    public enum ImeAction { Unspecified = 0, None = 1, Go = 2, Search = 3, Send = 4, Next = 5, Done = 6 }

    public class InputMethodManager : Java.Lang.Object
    {
        /// <summary>Whether the soft keyboard is showing (it never opens by itself here).</summary>
        public bool IsAcceptingText { get; private set; }

        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags)
        {
            bool wasShown = IsAcceptingText;
            IsAcceptingText = false;
            return wasShown;
        }
    }
}

namespace Android.Widget
{
    using Android.Views;

    public class TextView : View
    {
        public TextView(Context context) : base(context) { }

        public virtual string Text { get; set; } = "";
        public Android.Graphics.Typeface Typeface { get; set; }
        public GravityFlags Gravity { get; set; }
        public Android.Text.TextUtils.TruncateAt Ellipsize { get; set; }
        public Android.Content.Res.ColorStateList TextColors { get; private set; }
        public int MaxLines { get; private set; } = int.MaxValue;

        public void SetSingleLine(bool singleLine) { MaxLines = singleLine ? 1 : int.MaxValue; }
        public void SetLines(int lines) { MaxLines = lines; }
        public void SetMaxLines(int maxLines) { MaxLines = maxLines; }

        public event EventHandler<EditorActionEventArgs> EditorAction;

        /// <summary>The keyboard's action key (e.g. Search) pressed in this view.</summary>
        public bool OnEditorAction(Android.Views.InputMethods.ImeAction actionCode)
        {
            // Only raises EditorAction. Android's onEditorAction returns nothing and, when no
            // listener handles the action, acts on Next or Done itself.
            var args = new EditorActionEventArgs(false, actionCode, null);
            EditorAction?.Invoke(this, args);
            return args.Handled;
        }

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, Android.Views.InputMethods.ImeAction actionId, KeyEvent e) { Handled = handled; ActionId = actionId; Event = e; }
            public bool Handled { get; set; }
            public Android.Views.InputMethods.ImeAction ActionId { get; }
            public KeyEvent Event { get; }
        }
    }

    public class EditText : TextView { public EditText(Context context) : base(context) { } }
    public class Button : TextView { public Button(Context context) : base(context) { } }
    public class ImageView : View { public ImageView(Context context) : base(context) { } }

    public class CompoundButton : Button
    {
        bool m_Checked;
        public CompoundButton(Context context) : base(context) { }

        public bool Checked
        {
            get => m_Checked;
            set
            {
                if (m_Checked == value) return;
                m_Checked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
            }
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
            public bool IsChecked { get; }
        }
    }

    public class CheckBox : CompoundButton { public CheckBox(Context context) : base(context) { } }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context) { }
        public Android.Graphics.Drawables.Drawable IndeterminateDrawable { get; set; } = new Android.Graphics.Drawables.Drawable();
        public Android.Graphics.Drawables.Drawable ProgressDrawable { get; set; } = new Android.Graphics.Drawables.Drawable();
    }

    public class AdapterView : ViewGroup
    {
        public AdapterView(Context context) : base(context) { }
        public event EventHandler<ItemClickEventArgs> ItemClick;

        public void PerformItemClick(View view, int position, long id) => ItemClick?.Invoke(this, new ItemClickEventArgs(this, view, position, id));

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
    }

    public class ListView : AdapterView
    {
        public ListView(Context context) : base(context) { }
        public int SelectorResource { get; private set; }
        public void SetSelector(int resID) { SelectorResource = resID; }
    }

    public enum ToastLength { Short = 0, Long = 1 }
}

namespace Android.Text
{
    public static class TextUtils
    {
        public enum TruncateAt { Start, Middle, End, Marquee }
    }
}

namespace Android.Widget
{
    /// <summary>A search view: a group holding its text box (id android:id/search_src_text).</summary>
    public class SearchView : Android.Views.ViewGroup
    {
        public SearchView(Android.Content.Context context) : base(context)
        {
            // Only the text box is built here, unlike Android's search view, which has further
            // parts.
            AddView(new EditText(context) { Id = Android.Content.Res.Resources.FrameworkIds["id/search_src_text"] });
        }
    }
}

namespace Android.Widget
{
    /// <summary>A short message over the screen; the phone lists the ones still showing.</summary>
    public class Toast : Java.Lang.Object
    {
        /// <summary>
        /// Not part of Android's Toast: Show adds to it, and the main loop removes the toast after
        /// 3500 or 2000 ms.
        /// </summary>
        public static readonly System.Collections.Generic.List<Toast> Showing = new System.Collections.Generic.List<Toast>();

        Toast(string text, ToastLength duration) { Text = text; Duration = duration; }
        public string Text { get; }
        public ToastLength Duration { get; }

        public static Toast MakeText(Android.Content.Context context, string text, ToastLength duration) => new Toast(text, duration);

        public void Show()
        {
            Showing.Add(this);
            AndroidStandIn.MainLoop.Post(() => Showing.Remove(this), Duration == ToastLength.Long ? 3500 : 2000);
        }
    }
}
