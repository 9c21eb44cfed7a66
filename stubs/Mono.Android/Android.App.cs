// Stands in for Mono.Android's Android.App: activities run by the device's activity stack,
// the application, alarms, notifications and pending intents recorded by the device.
using System;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Stubs;

namespace Android.App
{
    public enum Result { Canceled = 0, Ok = -1 }
    public enum Importance { Foreground = 100, Background = 400 }
    public enum NotificationImportance { Default = 3 }
    public enum AlarmType { ElapsedRealtimeWakeup = 2 }

    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public bool MainLauncher { get; set; }
        public string Theme { get; set; }
        public string Label { get; set; }
        public string Icon { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class BroadcastReceiverAttribute : Attribute
    {
        public string Process { get; set; }
        public bool Enabled { get; set; }
        public string Name { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class IntentFilterAttribute : Attribute
    {
        public readonly string[] Actions;
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
    }

    public class Application : Context
    {
        public static new Context Context { get; } = new Application();
    }

    public class Service : Context { }

    public class ActionBar
    {
        public string Title { get; set; }
        public string Icon;
        public void SetIcon(Android.Graphics.Drawables.Drawable icon) { Icon = icon.Name; }
    }

    public class Activity : Context
    {
        internal View Content;
        internal bool NoTitle;
        internal bool Finishing;

        public Intent Intent { get; set; }
        public ActionBar ActionBar { get; private set; }
        public MenuInflater MenuInflater => new MenuInflater();
        public Android.Content.PM.ApplicationInfo ApplicationInfo => new Android.Content.PM.ApplicationInfo();
        public Android.Content.PM.PackageManager PackageManager => new Android.Content.PM.PackageManager();

        /// <summary>
        /// OnCreate always gets a null bundle here and OnResume follows at once, whereas Android
        /// calls OnStart in between and passes the saved state when it recreates an activity.
        /// </summary>
        internal void Create() { OnCreate(null); OnResume(); }
        internal void Result(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnResume() { }
        protected virtual void OnSaveInstanceState(Bundle outState) { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public virtual void OnBackPressed() => Finish();

        public void Finish() => Phone.Finish(this);

        public void SetContentView(int layoutResID) { Content = Phone.Inflate(layoutResID, this); }
        public T FindViewById<T>(int id) where T : View => Content?.Find(id) as T;
        /// <summary>
        /// Any feature marks the window as having no title here, whereas Android turns on only the
        /// feature requested.
        /// </summary>
        public bool RequestWindowFeature(WindowFeatures feature) { NoTitle = true; return true; }
        public void SetActionBar(Toolbar toolbar) { ActionBar = new ActionBar(); }
        public void SetFinishOnTouchOutside(bool finish) { }
        /// <summary>
        /// Runs the action at once on the calling thread, whereas Android posts it to the UI thread
        /// when it is called from another thread.
        /// </summary>
        public void RunOnUiThread(Action action) => action();

        public void StartActivityForResult(Intent intent, int requestCode) => Phone.StartActivity(intent, this, requestCode);
    }

    public class ActivityManager
    {
        public class RunningAppProcessInfo
        {
            public Importance Importance;
        }

        public static void GetMyMemoryState(RunningAppProcessInfo info)
        {
            info.Importance = Phone.InFront ? Importance.Foreground : Importance.Background;
        }
    }

    public class PendingIntent
    {
        internal Intent Intent;

        /// <summary>
        /// The request code and flags are ignored here, whereas Android uses the request code,
        /// together with the intent, to tell pending intents apart.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, int flags) => new PendingIntent { Intent = intent };
        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, int flags) => new PendingIntent { Intent = intent };
    }

    public class AlarmManager
    {
        public class AlarmClockInfo
        {
            internal long TriggerTime;
            public AlarmClockInfo(long triggerTime, PendingIntent showIntent) { TriggerTime = triggerTime; }
        }

        /// <summary>
        /// Alarms never fire by time in this stub; they wait for the phone's alarm command.
        /// </summary>
        public void SetExactAndAllowWhileIdle(AlarmType type, long triggerAtMillis, PendingIntent operation) => Phone.SetAlarm(operation, "SetExactAndAllowWhileIdle " + type, triggerAtMillis);
        public void SetAlarmClock(AlarmClockInfo info, PendingIntent operation) => Phone.SetAlarm(operation, "SetAlarmClock", info.TriggerTime - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + SystemClock.ElapsedRealtime());
        public void SetExact(AlarmType type, long triggerAtMillis, PendingIntent operation) => Phone.SetAlarm(operation, "SetExact " + type, triggerAtMillis);
    }

    public class NotificationChannel
    {
        public string Id, Name;
        public string Description { get; set; }
        public NotificationChannel(string id, string name, NotificationImportance importance) { Id = id; Name = name; }
    }

    public class NotificationManager
    {
        public void CreateNotificationChannel(NotificationChannel channel) => Phone.Event("notification channel: " + channel.Id + " \"" + channel.Name + "\" (" + channel.Description + ")");
    }

    public class Notification
    {
        public string Channel, Title, Text, Icon;
        public PendingIntent ContentIntent;
        public bool AutoCancel;

        public class Builder
        {
            readonly Notification notification = new Notification();
            public Builder(Context context) { }
            public Builder(Context context, string channelId)
            {
                if (Phone.Sdk < 26) throw new MissingMethodException("Notification.Builder(Context, String) needs API 26");
                notification.Channel = channelId;
            }
            public Builder SetContentTitle(string title) { notification.Title = title; return this; }
            public Builder SetContentText(string text) { notification.Text = text; return this; }
            public Builder SetSmallIcon(int icon) { notification.Icon = Phone.Drawable(icon); return this; }
            public Builder SetContentIntent(PendingIntent intent) { notification.ContentIntent = intent; return this; }
            public Builder SetAutoCancel(bool autoCancel) { notification.AutoCancel = autoCancel; return this; }
            public Notification Build() => notification;
        }
    }
}
