/*
 * Polls a notification endpoint on a repeating alarm and posts the returned items as system
 * notifications. The receiver fires on its own alarm action and on boot. Each time, it runs
 * notifynewspaper and then startservice, which schedules the next alarm about ten minutes ahead
 * and so keeps the polling going. The highest notification ID seen is kept in the flavor's
 * preferences, and each poll sends that ID to the server.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using System.Net.Http;
using Android.Preferences;
using Android.Support.V4.App;
using Android.Graphics;
using Android.Support.V4.Content;
using System.Data;
using Newtonsoft.Json;

namespace PelvoLin
{
    /// <summary>
    /// Runs in a separate ":remote" process, so static state set in the app's main process is not
    /// shared; notifynewspaper loads the flavor itself.
    /// </summary>
    [BroadcastReceiver(Process = ":remote", Enabled = true, Name = "com.dorsalio.westbengal.all.MyAlarmReceiver")]
    [IntentFilter(new[] { "com.test.intent.action.ALARM", Intent.ActionBootCompleted })]
    public class MyAlarmReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            notifynewspaper(context);
            startservice(context);
        }
        // Returns the last ID stored by save_notified, or 0 if none was saved. It reads the
        // preferences file named by AppFlavorClass, so loadAppFlavor should run first.
        public static int getsaved_notified()
        {
            ISharedPreferences prefs = Application.Context.GetSharedPreferences(AppFlavorClass.SharedPreferancesName, FileCreationMode.Private);
            return prefs.GetInt("JSON_File_Notified", 0);
        }

        public static void save_notified(int notiid)
        {
            ISharedPreferences prefs = Application.Context.GetSharedPreferences
                (AppFlavorClass.SharedPreferancesName, FileCreationMode.Private);
            ISharedPreferencesEditor edit = prefs.Edit();
            edit.PutInt("JSON_File_Notified", notiid);
            edit.Commit();
        }


        // Acts only when the process is not in the foreground. It fetches a JSON table for the
        // saved ID and package, tracks the largest NotiID, posts one notification per row when
        // allowed, and then saves that largest ID. Example: with saved ID 5 and rows 6 and 7, it
        // posts two notifications and saves 7; with saved ID 0, the same rows post nothing but 7
        // is still saved.
        public static async void notifynewspaper(Context context)
        {
            ActivityManager.RunningAppProcessInfo myProcess = new ActivityManager.RunningAppProcessInfo();
            ActivityManager.GetMyMemoryState(myProcess);
            bool IsInBackground = myProcess.Importance != Importance.Foreground;
            if (IsInBackground)
            {

            // Fills the AppFlavorClass statics in this process; the channel, preferences file and
            // mySettings read below come from it.
            AppFlavorClass.loadAppFlavor(context);
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                // Android keeps an existing channel that has the same ID, so repeating this on
                // each poll is allowed.
                var channel = new NotificationChannel(AppFlavorClass.CHANNEL_ID, AppFlavorClass.notification_channelname, NotificationImportance.Default);
                channel.Description = AppFlavorClass.notification_description;
                NotificationManager notificationManager = context.GetSystemService(Context.NotificationService) as NotificationManager;
                notificationManager.CreateNotificationChannel(channel);
            }

            int notiid = getsaved_notified();

            // Notifications are posted only if an ID was saved before and the user setting allows
            // it; otherwise the poll still runs and the ID is still updated.
            bool notify = notiid > 0 ? true : false;
            if(!AppFlavorClass.mySettings.notification)
                    notify = false;
                {
                    String urll = "http://notifications.example/noti/getnoti.ashx?notiid=" + notiid.ToString()+"&pack="+ context.ApplicationContext.PackageName.ToString();

                    DataTable dt = null;
                    try
                    {
                        using (HttpClient httpClient = new HttpClient())
                        {
                            string fullString = await httpClient.GetStringAsync(urll);
                            // Rows are read below as NotiID, NotificationText and Details columns,
                            // which Json.NET maps into the DataTable.
                            dt =JsonConvert.DeserializeObject<DataTable>(fullString);
                        }
                        
                    
                    }
                    catch (Exception e)
                    {
                    }
                    try
                    {
                    foreach (DataRow dr in dt.Rows)
                    {
                        try
                        {
                            int rowNotiID = 0;
                            int.TryParse(dr["NotiID"].ToString(), out rowNotiID);
                            // Keeps the largest ID, so save_notified records the newest item
                            // returned.
                            if (rowNotiID > notiid)
                            {
                                notiid = rowNotiID;
                            }
                        }
                        catch (Exception e)
                        {
                            }

                            if (notify)
                        {
                            Intent homeIntent = new Intent(context, typeof(HomeActivity));
                            homeIntent.AddFlags(ActivityFlags.NewTask);
                            homeIntent.AddFlags(ActivityFlags.ClearTask);
                            PendingIntent pendingIntent = PendingIntent.GetActivity(context.ApplicationContext, 0, homeIntent, 0);
                            Notification notification = (Build.VERSION.SdkInt >= BuildVersionCodes.O ? new Notification.Builder(context, AppFlavorClass.CHANNEL_ID) : new Notification.Builder(context))
                                   .SetContentTitle(dr["NotificationText"].ToString())
                                   .SetContentText(dr["Details"].ToString())
                                   .SetSmallIcon(Resource.Drawable.icon_tripura)
                                   .SetContentIntent(pendingIntent)
                                   .SetAutoCancel(true)
                                   .Build();
                            NotificationManagerCompat notificationManagerCompat = NotificationManagerCompat.From(context);
                            // A random notification ID stops each post from replacing an earlier
                            // one.
                            Random generator = new Random();
                            notificationManagerCompat.Notify(generator.Next(), notification);
                        }
                    }
                    }
                    catch (Exception e) {
                    }
                    save_notified(notiid);
                }
            }
        }
        // Schedules one broadcast back to this receiver 10 * 60 * 1000 = 600000 ms from now. An
        // alarm with an equal PendingIntent replaces the previous one instead of adding another.
        public static void startservice(Context context)
        {
            AlarmManager alarmManager = (AlarmManager)context.ApplicationContext.GetSystemService(Service.AlarmService);
            Intent alarmIntent = new Intent(context, typeof(MyAlarmReceiver));
            PendingIntent pendingIntent = PendingIntent.GetBroadcast(context, 0, alarmIntent, 0);

            long triggerTime = Android.OS.SystemClock.ElapsedRealtime() + 10 * 60 * 1000L;
            // Android M and later use an exact alarm allowed while idle. Lollipop uses an
            // alarm-clock entry, which takes wall-clock UTC milliseconds. KitKat uses a plain
            // exact alarm, and below KitKat no alarm is set.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                alarmManager.SetExactAndAllowWhileIdle(AlarmType.ElapsedRealtimeWakeup, triggerTime, pendingIntent);
            }
            else if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
            {
                AlarmManager.AlarmClockInfo ac = new AlarmManager.AlarmClockInfo(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + 10 * 60 * 1000L, pendingIntent);
                alarmManager.SetAlarmClock(ac, pendingIntent);
            }
            else if (Build.VERSION.SdkInt >= BuildVersionCodes.Kitkat)
            {
                alarmManager.SetExact(AlarmType.ElapsedRealtimeWakeup, triggerTime, pendingIntent);
            }
        }
    }
}
