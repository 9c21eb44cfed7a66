// Stands in for Mono.Android's Android.Views, Android.Widget and Android.Webkit: views kept as a
// tree the device prints; a WebView records what it is asked to load, with a history, and renders nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using Stubs;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Gone = 8 }
    public enum GravityFlags { Center = 17 }
    public enum WindowFeatures { NoTitle = 1 }
    public enum MotionEventActions { Up = 1 }

    public class MotionEvent
    {
        public MotionEventActions Action;
    }

    public class View
    {
        internal readonly List<View> Children = new List<View>();

        public View(Context context) { Context = context; }

        public Context Context { get; }
        public int Id { get; set; }
        public ViewStates Visibility { get; set; }
        public bool Enabled { get; set; } = true;
        public object Tag { get; set; }
        public Android.Graphics.Drawables.Drawable Background { get; set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public event EventHandler Click;
        public event EventHandler<TouchEventArgs> Touch;

        /// <summary>
        /// Does nothing here, while Android stores the minimum height and uses it when measuring
        /// the view.
        /// </summary>
        public void SetMinimumHeight(int minHeight) { }
        internal void PerformClick() => Click?.Invoke(this, EventArgs.Empty);

        internal View Find(int id) => Id == id && id != 0 ? this : Children.Select(child => child.Find(id)).FirstOrDefault(found => found != null);

        public class TouchEventArgs : EventArgs
        {
            public MotionEvent Event;
        }
    }

    public class ViewGroup : View
    {
        public ViewGroup(Context context) : base(context) { }

        public void AddView(View child) => Children.Add(child);
        public void AddView(View child, LayoutParams layoutParams) { child.LayoutParameters = layoutParams; Children.Add(child); }
        public void RemoveAllViewsInLayout() => Children.Clear();

        public class LayoutParams
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;
            public LayoutParams(int width, int height) { }
        }
    }

    public interface IMenuItem
    {
        string TitleFormatted { get; }
    }

    public interface IMenu
    {
        IMenuItem Add(string title);
    }

    class Menu : IMenu
    {
        internal readonly List<IMenuItem> Items = new List<IMenuItem>();
        public IMenuItem Add(string title) { var item = new MenuItem { TitleFormatted = title }; Items.Add(item); return item; }
    }

    class MenuItem : IMenuItem
    {
        public string TitleFormatted { get; set; }
        public override string ToString() => TitleFormatted;
    }

    public class MenuInflater
    {
        public void Inflate(int menuRes, IMenu menu)
        {
            foreach (string title in Phone.MenuTitles(menuRes))
                menu.Add(title);
        }
    }
}

namespace Android.Widget
{
    public enum ToastLength { Short = 0 }

    public class Toast
    {
        string text;
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast { text = text };
        /// <summary>
        /// Records the text as a device event instead of drawing a toast on screen as Android does.
        /// </summary>
        public void Show() => Phone.Event("toast: " + text);
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }

        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public void SetMargins(int left, int top, int right, int bottom) { }
        }
    }

    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context) { }
    }

    public class TextView : View
    {
        public TextView(Context context) : base(context) { }
        public string Text { get; set; }
        public float TextSize { get; set; }
        public GravityFlags Gravity { get; set; }
        public void SetTextAppearance(int resId) { }
        public void SetTextAppearance(Context context, int resId) { }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
    }

    public class Switch : Button
    {
        public Switch(Context context) : base(context) { }
        public bool Checked { get; set; }
    }

    public class ImageButton : View
    {
        public ImageButton(Context context) : base(context) { }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context) { }
    }

    public class ArrayAdapter
    {
        readonly IList items;
        public ArrayAdapter(Context context, int textViewResourceId, IList objects) { items = objects; }
        public int Count => items.Count;
        public object GetItem(int position) => items[position];
        public void SetDropDownViewResource(int resource) { }
    }

    public class Spinner : View
    {
        ArrayAdapter adapter;
        public Spinner(Context context) : base(context) { }

        public event EventHandler ItemSelected;
        public int SelectedItemPosition { get; private set; } = -1;

        public ArrayAdapter Adapter
        {
            get => adapter;
            // A null adapter throws here because Count is read at once, while Android's Spinner
            // accepts a null adapter.
            set { adapter = value; SelectedItemPosition = value.Count > 0 ? 0 : -1; }
        }

        public void SetSelection(int position)
        {
            if (position == SelectedItemPosition || position < 0 || position >= adapter.Count) return;
            SelectedItemPosition = position;
            Phone.Post(() => ItemSelected?.Invoke(this, EventArgs.Empty));
        }
    }
}

namespace Android.Webkit
{
    public interface IWebResourceRequest
    {
        Android.Net.Uri Url { get; }
    }

    public class WebResourceError { }

    public class WebViewClient
    {
        public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request) => false;
        public virtual void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error) { }
        public virtual void OnPageFinished(WebView view, string url) { }
    }

    public class WebSettings
    {
        public enum PluginState { On = 0 }
        public bool BuiltInZoomControls { get; set; }
        public bool DisplayZoomControls { get; set; }
        public bool UseWideViewPort { get; set; }
        public bool JavaScriptEnabled { get; set; }
        public bool AllowFileAccessFromFileURLs { get; set; }
        public bool AllowUniversalAccessFromFileURLs { get; set; }
        public string UserAgentString { get; set; }
        public void SetSupportZoom(bool support) { }
        public void SetPluginState(PluginState state) { }
    }

    public class WebView : View
    {
        internal readonly List<string> History = new List<string>();
        internal int Index = -1;
        internal WebViewClient Client = new WebViewClient();

        public WebView(Context context) : base(context) { }

        public WebSettings Settings { get; } = new WebSettings();
        public void SetWebViewClient(WebViewClient client) { Client = client; }

        public void LoadUrl(string url) => Load(url, url);
        /// <summary>
        /// Stores the data itself as the history entry and reports about:blank as the finished URL,
        /// ignoring baseUrl, mimeType, encoding and historyUrl; Android uses historyUrl as the
        /// history entry.
        /// </summary>
        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl) => Load(data, "about:blank");

        void Load(string entry, string url)
        {
            History.RemoveRange(Index + 1, History.Count - Index - 1);
            History.Add(entry);
            Index = History.Count - 1;
            Phone.Post(() => Client.OnPageFinished(this, url));
        }

        public bool CanGoBack() => Index > 0;
        /// <summary>
        /// Only moves the history index, so nothing reloads and OnPageFinished is not posted,
        /// whereas Android's WebView loads the previous page again.
        /// </summary>
        public void GoBack() { if (CanGoBack()) Index--; }
        public void ClearHistory() { History.RemoveRange(0, Index); Index = 0; }
        public bool OnTouchEvent(MotionEvent e) => true;
        public void SaveState(Android.OS.Bundle outState) { }
        public void RestoreState(Android.OS.Bundle inState) { }
    }
}
