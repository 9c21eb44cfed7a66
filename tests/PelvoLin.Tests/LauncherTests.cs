/*
 * Covers features reached from outside the home list: pinned shortcuts, through ShortcutManager at
 * the default SDK 28 and through the install broadcast at SDK 22, and the paper each one opens;
 * the Settings notifications switch; and the alarm that polls the stub's notifications.json and
 * posts only new rows. The stub returns only rows whose NotiID is above the notiid the app sends,
 * and Rows writes that file.
 */
using Xunit;

namespace PelvoLin.Tests
{
    public class LauncherTests
    {
        /// <summary>
        /// For example, Rows(4) gives [{"NotiID":4,"NotificationText":"Paper 4","Details":"Edition
        /// 4"}].
        /// </summary>
        static string Rows(params int[] ids)
        {
            var rows = new System.Collections.Generic.List<string>();
            foreach (int id in ids) rows.Add("{\"NotiID\":" + id + ",\"NotificationText\":\"Paper " + id + "\",\"Details\":\"Edition " + id + "\"}");
            return "[" + string.Join(",", rows) + "]";
        }

        [Fact]
        public void ShortcutIsPinnedAndOpensItsPaper()
        {
            Device.Start();
            string screen = Device.Do("tap buttonLater", "menu Create Shortcut");
            Assert.Contains("== ShortcutAddActivity \" West Bengal Newspaper's\"", screen);
            Assert.Contains("Button \"Sangbad Pratidin \\n{Bengali}\"\n      Button \"Samachar", screen);

            screen = Device.Do("tap Samachar");
            Assert.Contains("toast: Creating shortcut. please wait for next message.\n", screen);
            // The shortcut intent carries the paper's code under normeria12345_code: 0003 for
            // Samachar here, and 0005 for Bartaman in the next test.
            Assert.Contains("shortcut \"Samachar {Bengali, Kolkata}\" pinned through ShortcutManager: android.intent.action.MAIN component=HomeActivity flags=ClearTop, NewTask normeria12345_code=0003\n", screen);
            Assert.Contains("toast: Shortcut Created. please check homescreen\n", screen);
            Assert.StartsWith("== HomeActivity", screen);

            // The pinned shortcut shows on the launcher's home screen, and "shortcut Samachar"
            // opens the epaper directly.
            Assert.Contains("shortcut \"Samachar {Bengali, Kolkata}\"", Device.Do("home"));
            screen = Device.Do("shortcut Samachar");
            Assert.StartsWith("== PaperActivity", screen);
            Assert.Contains("samachar/kol/", screen);
        }

        [Fact]
        public void OldPhonesPinThroughTheBroadcastSetAnAlarmClockAndNotify()
        {
            // At SDK 22 the first start uses SetAlarmClock for 10 minutes ahead instead of
            // SetExactAndAllowWhileIdle.
            Assert.Contains("alarm set: SetAlarmClock due in 10 min", Device.Start(sdk: 22));
            string screen = Device.Do("tap buttonLater", "menu Create Shortcut", "tap Bartaman");
            Assert.Contains("shortcut \"Bartaman {Bengali}\" installed through the INSTALL_SHORTCUT broadcast: android.intent.action.MAIN component=HomeActivity flags=ClearTop, NewTask normeria12345_code=0005\n", screen);
            Device.Do("home");
            Assert.StartsWith("== PaperActivity", Device.Do("shortcut Bartaman"));

            // The first alarm polls the default data, so the row added next is the only new one.
            Device.Do("home", "alarm");
            Device.ServerFile("notifications.json", Rows(4));
            Assert.Contains("notification 1: \"Paper 4\"", Device.Do("alarm"));
        }

        [Fact]
        public void SettingsAreSavedOnlyBySave()
        {
            Device.Start();
            // buttonOK leaves Settings without saving, so the switch shows on again. buttonShare
            // saves the change, and the restart with the same data shows it off.
            Assert.Contains("Switch #switch1 \"Notifications\" [on]", Device.Do("tap buttonLater", "menu Settings"));
            Assert.Contains("Switch #switch1 \"Notifications\" [off]", Device.Do("tap switch1"));
            Assert.StartsWith("== HomeActivity", Device.Do("tap buttonOK"));
            Assert.Contains("[on]", Device.Do("menu Settings"));
            Device.Do("tap switch1");
            Assert.StartsWith("== HomeActivity", Device.Do("tap buttonShare"));

            Device.Start(sameData: true);
            Assert.Contains("Switch #switch1 \"Notifications\" [off]", Device.Do("menu Settings"));
        }

        [Fact]
        public void AlarmPostsOnlyRowsNewerThanTheLastPoll()
        {
            Device.Start();
            string screen = Device.Do("tap buttonLater", "home", "alarm");
            // The first poll creates the notification channel and sets the next exact alarm, but
            // posts nothing from the default data.
            Assert.Contains("broadcast to MyAlarmReceiver\n  notification channel: x99y9nthjv \"all_west_bengal_news\"", screen);
            Assert.Contains("alarm set: SetExactAndAllowWhileIdle", screen);
            Assert.DoesNotContain("notification 1", screen);

            Device.ServerFile("notifications.json", Rows(2, 3, 4, 5));
            screen = Device.Do("alarm");
            // Rows 2 and 3 are not posted, while 4 and 5 are, numbered in order with the channel
            // and icon shown.
            Assert.Contains("  notification 1: \"Paper 4\" Edition 4 (channel x99y9nthjv, icon icon_tripura)\n  notification 2: \"Paper 5\" Edition 5", screen);
            Assert.DoesNotContain("notification 3", screen);
            // Polling again with the same file posts nothing, since 5 is now the last seen ID.
            Assert.DoesNotContain("(channel", Device.Do("alarm"));

            Assert.StartsWith("== HomeActivity", Device.Do("notification 2"));
            Device.ServerFile("notifications.json", Rows(6));
            // A boot broadcast doesn't post the new row 6 in its own output.
            Assert.DoesNotContain("Paper 6", Device.Do("boot"));
        }

        [Fact]
        public void SwitchedOffOrFailedPollsPostNothingAndKeepCount()
        {
            Device.Start();
            // The switch is turned off and saved with buttonShare before polling.
            Device.Do("tap buttonLater", "menu Settings", "tap switch1", "tap buttonShare", "home", "alarm");
            Device.ServerFile("notifications.json", Rows(4));
            // While off, a poll posts row 4 but still records it, which is why Paper 4 never
            // appears later.
            Assert.DoesNotContain("notification 1", Device.Do("alarm"));

            Device.Do("launch", "menu Settings", "tap switch1", "tap buttonShare", "home");
            // With notifications back on, the deleted file gives a 404, and the failed poll posts
            // nothing and keeps the last ID at 4.
            Device.ServerFile("notifications.json", null);
            Assert.DoesNotContain("notification 1", Device.Do("alarm"));

            Device.ServerFile("notifications.json", Rows(4, 5));
            string screen = Device.Do("alarm");
            // Only 5 is above the kept ID 4, so it alone is posted, as notification 1.
            Assert.Contains("notification 1: \"Paper 5\"", screen);
            Assert.DoesNotContain("Paper 4", screen);
        }
    }
}
