// Stands in for the phone itself: the main-thread looper, the activity stack, resources read from the
// app's own Resources/ folder, the launcher (shortcuts, notifications, alarms) and a text screen driven
// by commands, one a line.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Webkit;
using Android.Widget;

namespace Stubs
{
    public static class Phone
    {
        static readonly XNamespace android = "http://schemas.android.com/apk/res/android";
        static readonly Looper looper = new Looper();
        static readonly List<Activity> stack = new List<Activity>();
        static readonly List<string> events = new List<string>();
        static readonly Dictionary<string, PendingIntent> alarms = new Dictionary<string, PendingIntent>();
        static readonly List<(string Label, Intent Intent)> shortcuts = new List<(string, Intent)>();
        static readonly List<Notification> notifications = new List<Notification>();
        static Dictionary<string, Dictionary<int, string>> resources;
        static Assembly app;
        static string appFolder;
        static (Activity Who, int RequestCode)? waitingForResult;

        public static string DataFolder { get; private set; }
        public static string Package { get; private set; }
        public static string Label { get; private set; }
        public static int Sdk { get; private set; }
        public static bool InFront { get; private set; }
        public static TimeSpan IdleTimeout = TimeSpan.FromSeconds(20);

        // A new device: the app's assembly (its Resource class and activities), its folder (Resources/ and
        // Properties/AndroidManifest.xml), the device's data folder, and the settings a device has.
        public static void Start(Assembly appAssembly, string dataFolder, string package = null, int sdk = 28, string folder = null)
        {
            app = appAssembly;
            appFolder = folder ?? AppContext.BaseDirectory;
            DataFolder = Path.GetFullPath(dataFolder);
            Directory.CreateDirectory(DataFolder);
            XElement manifest = XElement.Load(Path.Combine(appFolder, "Properties", "AndroidManifest.xml"));
            Package = package ?? (string)manifest.Attribute("package");
            Label = (string)manifest.Element("application").Attribute(android + "label");
            Sdk = sdk;
            resources = app.GetTypes().Single(t => t.Name == "Resource").GetNestedTypes().ToDictionary(
                t => t.Name, t => t.GetFields().ToDictionary(f => (int)f.GetValue(null), f => f.Name));
            stack.Clear(); events.Clear(); alarms.Clear(); shortcuts.Clear(); notifications.Clear();
            waitingForResult = null;
            InFront = false;
            SynchronizationContext.SetSynchronizationContext(looper);
        }

        // Launches the app as the launcher does, then runs the commands of the input until it ends or says quit.
        public static void Run(TextReader input, TextWriter output)
        {
            output.Write(Command("launch"));
            string line;
            while ((line = input.ReadLine()) != null && line.Trim() != "quit")
            {
                output.WriteLine("> " + line);
                output.Write(Command(line));
            }
        }

        // Runs one command, waits until the app is idle, and returns the screen.
        public static string Command(string line)
        {
            SynchronizationContext.SetSynchronizationContext(looper);
            string[] words = line.Trim().Split(' ', 2);
            string arg = words.Length > 1 ? words[1].Trim() : "";
            Activity top = InFront ? stack.LastOrDefault() : null;
            try
            {
                switch (words[0])
                {
                    case "launch":
                        InFront = true;
                        if (stack.Count == 0)
                        {
                            Type main = app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
                            StartActivity(new Intent(Application.Context, main).SetAction(Intent.ActionMain).AddFlags(ActivityFlags.NewTask), null, 0);
                        }
                        break;
                    case "home": InFront = false; break;
                    case "back": if (Need(top)) top.OnBackPressed(); break;
                    case "tap": if (Need(top)) Tap(top, arg); break;
                    case "select":
                        if (!Need(top)) break;
                        string[] idAndPosition = arg.Split(' ');
                        if (idAndPosition.Length < 2 || !int.TryParse(idAndPosition[1], out int position)) Event("usage: select <id> <position>");
                        else if (top.Content.Find(Id(idAndPosition[0])) is Spinner spinner) spinner.SetSelection(position);
                        else Event("no spinner " + idAndPosition[0]);
                        break;
                    case "menu":
                        if (!Need(top)) break;
                        var menu = new Menu();
                        top.OnCreateOptionsMenu(menu);
                        IMenuItem item = menu.Items.FirstOrDefault(i => i.TitleFormatted == arg);
                        if (item == null) Event("no menu item " + arg); else top.OnOptionsItemSelected(item);
                        break;
                    case "link":
                        WebView webView = Need(top) ? All(top.Content).OfType<WebView>().FirstOrDefault() : null;
                        if (webView == null) Event("no WebView on the screen");
                        else if (!webView.Client.ShouldOverrideUrlLoading(webView, new Request(arg))) webView.LoadUrl(arg);
                        break;
                    case "result":
                        if (waitingForResult is var (who, code) && !who.Finishing)
                        {
                            waitingForResult = null;
                            who.Result(code, arg == "ok" ? Result.Ok : Result.Canceled, arg == "ok" ? new Intent() : null);
                        }
                        else Event("no activity waits for a result");
                        break;
                    case "alarm":
                        var due = alarms.Values.ToList();
                        alarms.Clear();
                        if (due.Count == 0) Event("no alarm is set");
                        // Every alarm that is set fires at once, whatever its due time, and goes
                        // to the intent's component as a broadcast receiver even if it came from
                        // GetActivity, whereas Android fires each alarm when it is due and starts
                        // an activity for an activity pending intent.
                        foreach (PendingIntent alarm in due) Receive(alarm.Intent.Component, alarm.Intent);
                        break;
                    case "boot":
                        // No permission is checked here, whereas Android delivers the boot
                        // broadcast only to apps that hold RECEIVE_BOOT_COMPLETED.
                        foreach (Type receiver in app.GetTypes().Where(t => t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(Intent.ActionBootCompleted))))
                            Receive(receiver, new Intent(Intent.ActionBootCompleted));
                        break;
                    case "shortcut":
                        var shortcut = shortcuts.FirstOrDefault(s => s.Label.StartsWith(arg));
                        if (shortcut.Intent == null) { Event("no shortcut " + arg); break; }
                        InFront = true;
                        StartActivity(shortcut.Intent, null, 0);
                        break;
                    case "notification":
                        if (!int.TryParse(arg, out int n) || n < 1 || n > notifications.Count) { Event("no notification " + arg); break; }
                        Notification notification = notifications[n - 1];
                        if (notification.AutoCancel) notifications.RemoveAt(n - 1);
                        InFront = true;
                        // The pending intent's intent is started as an activity even when it came
                        // from GetBroadcast, whereas Android sends a broadcast for such a
                        // notification.
                        StartActivity(notification.ContentIntent.Intent, null, 0);
                        break;
                    case "screen": break;
                    default: Event("unknown command: " + line); break;
                }
            }
            catch (Exception e)
            {
                Event("app crashed: " + e);
            }
            looper.RunUntilIdle(IdleTimeout);
            return Screen();
        }

        static bool Need(Activity top)
        {
            if (top == null) Event("the app is not on the screen");
            return top != null;
        }

        static void Tap(Activity top, string target)
        {
            View view = top.Content.Find(Id(target)) ?? All(top.Content, true).OfType<TextView>().FirstOrDefault(v => Flat(v.Text) == target)
                ?? All(top.Content, true).OfType<TextView>().FirstOrDefault(v => Flat(v.Text).StartsWith(target));
            if (view == null) Event("no view " + target);
            else if (!view.Enabled) Event(target + " is disabled");
            else
            {
                if (view is Switch s) s.Checked = !s.Checked;
                view.PerformClick();
            }
        }

        static int Id(string name) => resources["Id"].FirstOrDefault(r => r.Value == name).Key;
        static string Flat(string text) => (text ?? "").Replace("\n", " ").Replace("  ", " ").Trim();

        static IEnumerable<View> All(View view, bool visibleOnly = false)
        {
            if (view == null || (visibleOnly && view.Visibility != ViewStates.Visible)) yield break;
            yield return view;
            foreach (View child in view.Children.ToList())
                foreach (View v in All(child, visibleOnly)) yield return v;
        }

        public static void Post(Action action) => looper.Post(_ => action(), null);
        public static void Event(string text) => events.Add(text);

        internal static string Drawable(int id)
        {
            string name = resources["Drawable"].TryGetValue(id, out string n) ? n : null;
            // A missing drawable throws InvalidOperationException carrying Android's message here,
            // whereas Android throws Resources.NotFoundException.
            if (name == null || !Directory.EnumerateFiles(Path.Combine(appFolder, "Resources", "drawable"), name + ".*").Any())
                throw new InvalidOperationException("Resources$NotFoundException: drawable resource ID #0x" + id.ToString("x"));
            return name;
        }

        internal static IEnumerable<string> MenuTitles(int id)
        {
            return XElement.Load(Path.Combine(appFolder, "Resources", "menu", resources["Menu"][id] + ".xml"))
                .Elements("item").Select(i => (string)i.Attribute(android + "title"));
        }

        internal static View Inflate(int layoutId, Context context)
        {
            return Inflate(XElement.Load(Path.Combine(appFolder, "Resources", "layout", resources["Layout"][layoutId] + ".xml")), context);
        }

        static View Inflate(XElement element, Context context)
        {
            Type type = typeof(View).Assembly.GetTypes().Single(t => t.Name == element.Name.LocalName && typeof(View).IsAssignableFrom(t));
            var view = (View)Activator.CreateInstance(type, context);
            string id = (string)element.Attribute(android + "id");
            if (id != null) view.Id = Id(id.Substring(id.IndexOf('/') + 1));
            if (view is TextView textView) textView.Text = (string)element.Attribute(android + "text");
            // Only gone hides a view here; invisible and other attributes such as layout sizes are
            // ignored, unlike Android.
            if ((string)element.Attribute(android + "visibility") == "gone") view.Visibility = ViewStates.Gone;
            foreach (XElement child in element.Elements())
                view.Children.Add(Inflate(child, context));
            return view;
        }

        internal static void StartActivity(Intent intent, Activity forResult, int requestCode)
        {
            // Only one request waits at a time, and its result comes only from the result command,
            // whereas Android delivers each request's result when the started activity finishes.
            if (forResult != null) waitingForResult = (forResult, requestCode);
            // Intents without an activity class are only logged here, whereas Android resolves
            // implicit intents to another app or throws ActivityNotFoundException.
            if (intent.Component == null || !typeof(Activity).IsAssignableFrom(intent.Component))
            {
                Event("intent handed to another app: " + intent);
                return;
            }
            Post(() =>
            {
                // ClearTask takes effect here even without NewTask, which Android requires
                // alongside it.
                int from = intent.Flags.HasFlag(ActivityFlags.ClearTask) ? 0
                    : intent.Flags.HasFlag(ActivityFlags.ClearTop) ? stack.FindIndex(a => a.GetType() == intent.Component) : -1;
                if (from >= 0)
                    foreach (Activity old in stack.Skip(from).ToList()) Finish(old);
                var activity = (Activity)Activator.CreateInstance(intent.Component);
                activity.Intent = intent;
                stack.Add(activity);
                activity.Create();
            });
        }

        internal static void Finish(Activity activity)
        {
            // Finishing only marks and removes the activity; no pause, stop or destroy callback
            // runs as on Android.
            activity.Finishing = true;
            stack.Remove(activity);
        }

        static void Receive(Type receiverType, Intent intent)
        {
            Event("broadcast" + (intent.Action == null ? "" : " " + intent.Action) + " to " + receiverType.Name);
            ((BroadcastReceiver)Activator.CreateInstance(receiverType)).OnReceive(Application.Context, intent);
        }

        internal static void Broadcast(Intent intent)
        {
            if (intent.Action == "com.android.launcher.action.INSTALL_SHORTCUT")
                PinShortcut(intent.GetStringExtra(Intent.ExtraShortcutName), (Intent)intent.Extras[Intent.ExtraShortcutIntent], "installed through the INSTALL_SHORTCUT broadcast");
            else
                Event("broadcast sent: " + intent);
        }

        internal static void PinShortcut(string label, Intent intent, string how)
        {
            shortcuts.RemoveAll(s => s.Label == label);
            shortcuts.Add((label, intent));
            Event("shortcut \"" + label + "\" " + how + ": " + intent);
        }

        internal static void SetAlarm(PendingIntent operation, string how, long triggerAt)
        {
            // Alarms are keyed by the intent's text with extras included, whereas Android replaces
            // an alarm whose pending intent matches by request code and intent, ignoring extras.
            alarms[operation.Intent.ToString()] = operation;
            Event("alarm set: " + how + " due in " + Math.Round((triggerAt - Android.OS.SystemClock.ElapsedRealtime()) / 60000.0) + " min -> " + operation.Intent.Component?.Name);
        }

        internal static void Notify(Notification notification)
        {
            notifications.Add(notification);
            Event("notification " + notifications.Count + ": \"" + notification.Title + "\" " + notification.Text + " (channel " + notification.Channel + ", icon " + notification.Icon + ")");
        }

        static string Screen()
        {
            var screen = new StringBuilder();
            Activity top = stack.LastOrDefault();
            if (!InFront || top == null)
            {
                screen.AppendLine("== launcher (the app is " + (top == null ? "closed" : "in the background") + ")");
                foreach (var s in shortcuts) screen.AppendLine("  shortcut \"" + s.Label + "\"");
                for (int i = 0; i < notifications.Count; i++) screen.AppendLine("  notification " + (i + 1) + ": \"" + notifications[i].Title + "\" " + notifications[i].Text);
            }
            else
            {
                string label = top.GetType().GetCustomAttribute<ActivityAttribute>()?.Label ?? Label;
                screen.AppendLine("== " + top.GetType().Name + (top.NoTitle ? " (no title)" : top.ActionBar != null ? " \"" + top.ActionBar.Title + "\" icon " + top.ActionBar.Icon : " \"" + label + "\""));
                Print(top.Content, "  ", screen);
            }
            if (events.Count > 0) screen.AppendLine("-- since the last command:");
            foreach (string e in events) screen.AppendLine("  " + e);
            events.Clear();
            return screen.ToString();
        }

        static void Print(View view, string indent, StringBuilder screen)
        {
            if (view == null) return;
            var line = new StringBuilder(indent + view.GetType().Name);
            if (view.Id != 0) line.Append(" #" + resources["Id"][view.Id]);
            if (view is TextView tv && tv.Text != null) line.Append(" \"" + tv.Text.Replace("\n", "\\n") + "\"");
            if (view is Switch sw) line.Append(sw.Checked ? " [on]" : " [off]");
            if (view is Spinner sp && sp.Adapter != null) line.Append(" \"" + sp.Adapter.GetItem(sp.SelectedItemPosition) + "\" (" + (sp.SelectedItemPosition + 1) + " of " + sp.Adapter.Count + ")");
            if (view is Android.Gms.Ads.AdView ad) line.Append(" banner " + ad.AdUnitId + (ad.Loaded ? " (loaded)" : ""));
            if (view.Visibility != ViewStates.Visible) line.Append(" [hidden]");
            if (!view.Enabled) line.Append(" [disabled]");
            screen.AppendLine(line.ToString());
            if (view is WebView web && web.Index >= 0)
            {
                screen.AppendLine(indent + "  (history " + (web.Index + 1) + " of " + web.History.Count + ")");
                foreach (string l in web.History[web.Index].Split('\n')) screen.AppendLine(indent + "  | " + l.TrimEnd());
            }
            foreach (View child in view.Children) Print(child, indent + "  ", screen);
        }

        class Request : IWebResourceRequest
        {
            public Request(string url) { Url = Android.Net.Uri.Parse(url); }
            public Android.Net.Uri Url { get; }
        }

        class Looper : SynchronizationContext
        {
            readonly BlockingCollection<(SendOrPostCallback, object)> queue = new BlockingCollection<(SendOrPostCallback, object)>();
            int busy;

            /// <summary>
            /// Posted callbacks are only queued and run later, on the thread that calls
            /// RunUntilIdle after each command, whereas Android's main looper runs them
            /// continuously.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state) => queue.Add((d, state));
            public override void Send(SendOrPostCallback d, object state) => d(state);
            public override SynchronizationContext CreateCopy() => this;
            public override void OperationStarted() => Interlocked.Increment(ref busy);
            public override void OperationCompleted() => Interlocked.Decrement(ref busy);

            // Runs the queue until it is empty and no async work of the app is pending, or the time is up.
            public void RunUntilIdle(TimeSpan timeout)
            {
                SetSynchronizationContext(this);
                DateTime end = DateTime.Now + timeout;
                while (DateTime.Now < end)
                {
                    if (queue.TryTake(out var item, Volatile.Read(ref busy) > 0 ? 50 : 0))
                    {
                        try { item.Item1(item.Item2); }
                        catch (Exception e) { Event("app crashed: " + e); }
                    }
                    else if (Volatile.Read(ref busy) == 0) return;
                }
                Event("the app was still busy after " + timeout.TotalSeconds + " s");
            }
        }
    }
}
