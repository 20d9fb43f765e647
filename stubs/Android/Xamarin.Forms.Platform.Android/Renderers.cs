// Stand-in for Xamarin.Forms.Platform.Android's renderer base classes: a renderer is a native view group that
// holds its element, creates its native control when the element is set and hears the element's changes.
// Nothing draws here; the host prints the Xamarin.Forms elements themselves.
using System;
using System.ComponentModel;
using Android.Content;
using Android.Views;
using AView = Android.Views.View;
using AWidget = Android.Widget;

namespace Xamarin.Forms.Platform.Android
{
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement) { OldElement = oldElement; NewElement = newElement; }
        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Color self)
        {
            if (self.IsDefault) return global::Android.Graphics.Color.Black;
            return new global::Android.Graphics.Color((int)(255 * self.R), (int)(255 * self.G), (int)(255 * self.B), (int)(255 * self.A));
        }
    }

    public abstract class VisualElementRenderer<TElement> : ViewGroup where TElement : VisualElement
    {
        protected VisualElementRenderer(Context context) : base(context) { }

        public TElement Element { get; private set; }

        public void SetElement(TElement element)
        {
            var old = Element;
            if (old != null) old.PropertyChanged -= OnElementPropertyChanged;
            Element = element;
            if (element != null) element.PropertyChanged += OnElementPropertyChanged;
            OnElementChanged(new ElementChangedEventArgs<TElement>(old, element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e) { }
        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) { }
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : AView
    {
        protected ViewRenderer(Context context) : base(context) { }
        [Obsolete("This constructor is obsolete as of version 2.5. Please use ViewRenderer(Context) instead.")]
        protected ViewRenderer() : base(Forms.Context) { }

        public TNativeView Control { get; private set; }

        protected void SetNativeControl(TNativeView control)
        {
            Control = control;
            RemoveAllViews();
            AddView(control);
        }
    }

    public class ProgressBarRenderer : ViewRenderer<ProgressBar, AWidget.ProgressBar>
    {
        public ProgressBarRenderer(Context context) : base(context) { }
        [Obsolete] public ProgressBarRenderer() { }

        protected override void OnElementChanged(ElementChangedEventArgs<ProgressBar> e)
        {
            base.OnElementChanged(e);
            // Only creates the control: the Xamarin.Forms renderer also copies the bar's progress
            // to it and follows later changes, which no renderer in this stub does.
            if (e.NewElement != null && Control == null) SetNativeControl(new AWidget.ProgressBar(Context));
        }
    }

    /// <summary>Its control is the platform's search view, whose text box has the id android:id/search_src_text.</summary>
    public class SearchBarRenderer : ViewRenderer<SearchBar, AWidget.SearchView>
    {
        public SearchBarRenderer(Context context) : base(context) { }
        [Obsolete] public SearchBarRenderer() { }

        protected override void OnElementChanged(ElementChangedEventArgs<SearchBar> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null && Control == null) SetNativeControl(new AWidget.SearchView(Context));
        }
    }

    public class ListViewRenderer : ViewRenderer<ListView, AWidget.ListView>
    {
        public ListViewRenderer(Context context) : base(context) { }
        [Obsolete] public ListViewRenderer() { }

        protected override void OnElementChanged(ElementChangedEventArgs<ListView> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null && Control == null) SetNativeControl(new AWidget.ListView(Context));
        }
    }

    public class WebViewRenderer : ViewRenderer<WebView, global::Android.Webkit.WebView>
    {
        public WebViewRenderer(Context context) : base(context) { }
        [Obsolete] public WebViewRenderer() { }

        protected override void OnElementChanged(ElementChangedEventArgs<WebView> e)
        {
            base.OnElementChanged(e);
            // The Xamarin.Forms renderer also loads the element's source into the web view; here
            // the view stays empty.
            if (e.NewElement != null && Control == null) SetNativeControl(new global::Android.Webkit.WebView(Context));
        }
    }
}

namespace Xamarin.Forms.Platform.Android.FastRenderers
{
    /// <summary>A fast renderer is itself the native text view.</summary>
    public class LabelRenderer : AWidget.TextView
    {
        public LabelRenderer(Context context) : base(context) { }

        public Label Element { get; private set; }
        protected AWidget.TextView Control => this;

        /// <summary>
        /// Unlike the Xamarin.Forms fast renderer, this one never subscribes to the label's
        /// PropertyChanged, so text set after SetElement does not reach the view.
        /// </summary>
        public void SetElement(Label element)
        {
            var old = Element;
            Element = element;
            OnElementChanged(new ElementChangedEventArgs<Label>(old, element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            if (e.NewElement != null) Text = e.NewElement.Text;
        }
    }

    public class ButtonRenderer : AWidget.Button
    {
        public ButtonRenderer(Context context) : base(context) { }

        public Button Element { get; private set; }
        protected AWidget.Button Control => this;

        public void SetElement(Button element)
        {
            var old = Element;
            if (old != null) old.PropertyChanged -= OnElementPropertyChanged;
            Element = element;
            if (element != null) element.PropertyChanged += OnElementPropertyChanged;
            OnElementChanged(new ElementChangedEventArgs<Button>(old, element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            if (e.NewElement != null) Text = e.NewElement.Text;
        }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only text changes are copied; the Xamarin.Forms renderer also follows the button's
            // colours, font, enabled state and more.
            if (e.PropertyName == Button.TextProperty.PropertyName) Text = Element.Text;
        }
    }
}
