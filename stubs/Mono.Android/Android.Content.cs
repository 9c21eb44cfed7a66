// Stands in for Mono.Android's Android.Content and Android.Content.PM: contexts, intents,
// preferences kept in files of the device's data folder, receivers, shortcuts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Stubs;

namespace Android.Content
{
    public enum FileCreationMode { Private = 0 }

    [Flags]
    public enum ActivityFlags { NewTask = 0x10000000, ClearTop = 0x4000000, ClearTask = 0x8000 }

    public class ActivityNotFoundException : Exception { }

    public class Context
    {
        public const string AlarmService = "alarm";
        public const string NotificationService = "notification";
        public const string ShortcutService = "shortcut";

        public Context ApplicationContext => Android.App.Application.Context;
        public string PackageName => Phone.Package;

        /// <summary>
        /// The mode is ignored, and each name maps to a JSON file under the device's data folder,
        /// whereas Android keeps preferences as XML files.
        /// </summary>
        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => SharedPreferences.Open(name);

        public object GetSystemService(string name)
        {
            switch (name)
            {
                case AlarmService: return new Android.App.AlarmManager();
                case NotificationService: return new Android.App.NotificationManager();
                case ShortcutService: return new Android.Content.PM.ShortcutManager();
                default: return null;
            }
        }

        public virtual void StartActivity(Intent intent) => Phone.StartActivity(intent, null, 0);
        public void StartActivity(Type type) => StartActivity(new Intent(this, type));

        public void SendBroadcast(Intent intent) => Phone.Broadcast(intent);

        public Android.Graphics.Drawables.Drawable GetDrawable(int id) => new Android.Graphics.Drawables.Drawable(Phone.Drawable(id));
    }

    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionBootCompleted = "android.intent.action.BOOT_COMPLETED";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraShortcutIntent = "android.intent.extra.shortcut.INTENT";
        public const string ExtraShortcutName = "android.intent.extra.shortcut.NAME";
        public const string ExtraShortcutIconResource = "android.intent.extra.shortcut.ICON_RESOURCE";

        public string Action;
        public Android.Net.Uri Data;
        public string Type;
        public Type Component;
        public ActivityFlags Flags;
        public readonly Dictionary<string, object> Extras = new Dictionary<string, object>();

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        public Intent(Context context, Type type) { Component = type; }

        public static Intent CreateChooser(Intent target, string title)
        {
            return new Intent("android.intent.action.CHOOSER").PutExtra("android.intent.extra.INTENT", target).PutExtra("android.intent.extra.TITLE", title);
        }

        public Intent PutExtra(string name, object value) { Extras[name] = value; return this; }
        public bool HasExtra(string name) => Extras.ContainsKey(name);
        public string GetStringExtra(string name) => Extras.TryGetValue(name, out object value) ? value as string : null;
        public Intent SetType(string type) { Type = type; return this; }
        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetDataAndType(Android.Net.Uri data, string type) { Data = data; Type = type; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }

        public override string ToString()
        {
            var parts = new List<string>();
            if (Action != null) parts.Add(Action);
            if (Component != null) parts.Add("component=" + Component.Name);
            if (Data != null) parts.Add("data=" + Data);
            if (Type != null) parts.Add("type=" + Type);
            if (Flags != 0) parts.Add("flags=" + Flags);
            foreach (var extra in Extras)
                parts.Add(extra.Key + "=" + (extra.Value is Intent ? "{" + extra.Value + "}" : extra.Value));
            return string.Join(" ", parts).Replace("\n", "\\n");
        }

        public class ShortcutIconResource
        {
            public string ResourceName;
            public static ShortcutIconResource FromContext(Context context, int resourceId)
            {
                return new ShortcutIconResource { ResourceName = Phone.Drawable(resourceId) };
            }
            public override string ToString() => ResourceName;
        }
    }

    public abstract class BroadcastReceiver
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    public interface ISharedPreferences
    {
        string GetString(string key, string defValue);
        int GetInt(string key, int defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutInt(string key, int value);
        bool Commit();
    }

    /// <summary>
    /// Edit returns this same object, so values that are put can be read back before Commit,
    /// whereas Android makes an editor's changes visible only after commit or apply.
    /// </summary>
    class SharedPreferences : ISharedPreferences, ISharedPreferencesEditor
    {
        static readonly Dictionary<string, SharedPreferences> opened = new Dictionary<string, SharedPreferences>();
        readonly string path;
        readonly Dictionary<string, string> values;

        SharedPreferences(string path)
        {
            this.path = path;
            values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
        }

        // One instance a file, as on the phone, so no holder writes back values another has changed.
        public static SharedPreferences Open(string name)
        {
            string path = Path.Combine(Phone.DataFolder, "shared_prefs", name + ".json");
            if (!opened.TryGetValue(path, out SharedPreferences prefs)) opened[path] = prefs = new SharedPreferences(path);
            return prefs;
        }

        public string GetString(string key, string defValue) => values.TryGetValue(key, out string value) ? value : defValue;
        public int GetInt(string key, int defValue) => values.TryGetValue(key, out string value) ? int.Parse(value) : defValue;
        public ISharedPreferencesEditor Edit() => this;
        public ISharedPreferencesEditor PutString(string key, string value) { values[key] = value; return this; }
        public ISharedPreferencesEditor PutInt(string key, int value) { values[key] = value.ToString(); return this; }

        public bool Commit()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonSerializer.Serialize(values));
            return true;
        }
    }
}

namespace Android.Content.PM
{
    public class PackageManager { }

    public class ApplicationInfo
    {
        public string LoadLabel(PackageManager pm) => Phone.Label;
    }

    public class ShortcutManager
    {
        /// <summary>
        /// Pins at once and returns true without the user confirmation Android asks for, whereas
        /// Android returns false when the launcher cannot pin shortcuts.
        /// </summary>
        public bool RequestPinShortcut(ShortcutInfo shortcut, object resultIntent)
        {
            Phone.PinShortcut(shortcut.ShortLabel, shortcut.Intent, "pinned through ShortcutManager");
            return true;
        }
    }

    public class ShortcutInfo
    {
        public string ShortLabel;
        public Intent Intent;

        public class Builder
        {
            readonly ShortcutInfo info = new ShortcutInfo();
            /// <summary>
            /// The id is ignored; here shortcuts are told apart by label, whereas Android
            /// identifies a shortcut by this id.
            /// </summary>
            public Builder(Context context, string id) { }
            public Builder SetIntent(Intent intent) { info.Intent = intent; return this; }
            public Builder SetShortLabel(string label) { info.ShortLabel = label; return this; }
            /// <summary>
            /// The icon is dropped, unlike Android, which shows it on the pinned shortcut.
            /// </summary>
            public Builder SetIcon(Android.Graphics.Drawables.Icon icon) { return this; }
            public ShortcutInfo Build() => info;
        }
    }
}
