/*
 * Checks the home screen: the rate-us dialog on first start, the paper list each package and an
 * older SDK show, when the configuration is fetched again, a restart after a culture change, and
 * the Play Store and share intents from both the dialog and the menu. Each test starts the app
 * through Device and asserts on the printed screen text.
 */
using System.Globalization;
using System.IO;
using Xunit;

namespace PelvoLin.Tests
{
    public class HomeTests
    {
        /// <summary>
        /// This is the default package's list: "Ad" marks a banner and the other entries are each
        /// paper's first line.
        /// </summary>
        const string WestBengalList = "Ad, Sangbad Pratidin, Samachar, Kolkata Times Online, Ad, Bartaman, Tripura Newspapers app, Ad";

        [Fact]
        public void FirstStartShowsRateUsThenTheFlavoursList()
        {
            string screen = Device.Start();
            Assert.StartsWith("== RateUsActivity", screen);
            // At the default SDK 28, the first start already schedules an exact alarm.
            Assert.Contains("alarm set: SetExactAndAllowWhileIdle", screen);

            screen = Device.Do("tap buttonLater");
            Assert.Contains("== HomeActivity \" West Bengal Newspaper's\" icon banner_westbengal", screen);
            Assert.Equal(WestBengalList, Device.List(screen));
        }

        [Fact]
        public void OtherFlavourAndOldPhonesFilterByTheirOwnRules()
        {
            // The tripura package shows its own papers and the West Bengal app entry instead.
            Assert.Equal("Ad, Dainik Tripura, Agartala Daily, West Bengal Newspapers app, Ad",
                Device.List(Device.Start("com.dorsalio.tripura.all.epapers") + Device.Do("tap buttonLater")));

            string screen = Device.Start(sdk: 22) + Device.Do("tap buttonLater");
            // At SDK 22 the title and layout differ, but the list stays the same.
            Assert.Contains("== HomeActivity \"ALL West Bengal Newspaper's\"\n  LinearLayout\n    LinearLayout #listllall", screen);
            Assert.Equal(WestBengalList, Device.List(screen));
        }

        [Fact]
        public void ConfigurationIsDownloadedAgainOnlyForANewVersion()
        {
            Device.Start();
            string config = File.ReadAllText(Path.Combine(Device.ServerData, "config.json"));
            // Only config.json changes here, while the version file stays as it was.
            Device.ServerFile("config.json", config.Replace("Bartaman {Bengali}", "Bartaman Weekly {Bengali}"));

            // The second start skips rate-us and still shows the old list, so the configuration
            // saved by the first run is reused.
            string screen = Device.Start(sameData: true);
            Assert.StartsWith("== HomeActivity", screen);
            Assert.Equal(WestBengalList, Device.List(screen));

            // After the version changes, the edited configuration is downloaded.
            Device.ServerFile("version", "2");
            Assert.Contains("Bartaman Weekly", Device.List(Device.Start(sameData: true)));

            Device.ServerFile("version", "3");
            // Version 3 with config.json deleted makes the download fail, and the saved
            // configuration from version 2 stays in use.
            Device.ServerFile("config.json", null);
            Assert.Contains("Bartaman Weekly", Device.List(Device.Start(sameData: true)));
        }

        [Fact]
        public void RateUsDateIsReadAfterTheLanguageChanges()
        {
            var culture = CultureInfo.CurrentCulture;
            try
            {
                CultureInfo.CurrentCulture = new CultureInfo("en-US");
                Device.Start();
                // The rate-us date is saved under en-US and read back under ar-SA, and the restart
                // must reach the home screen without a crash.
                CultureInfo.CurrentCulture = new CultureInfo("ar-SA");
                string screen = Device.Start(sameData: true);
                Assert.StartsWith("== HomeActivity", screen);
                Assert.DoesNotContain("app crashed", screen);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void RateAndShareHandOutThePlayStoreLinkAndTheShareText()
        {
            const string store = "https://play.google.com/store/apps/details?id=com.dorsalio.westbengal.all";
            const string share = "android.intent.action.CHOOSER android.intent.extra.INTENT={android.intent.action.SEND type=text/plain android.intent.extra.SUBJECT=ALL West Bengal Newspaper's android.intent.extra.TEXT=Hey! check out this awesome newspaper app \\nALL West Bengal Newspaper's \\n" + store + "} android.intent.extra.TITLE=Share via";
            // OK and Share on the rate-us dialog must produce the same two intents as the Rate and
            // Share menu items.
            string dialog = Device.Start() + Device.Do("tap buttonOK", "tap buttonShare");
            string menu = Device.Do("tap buttonLater", "menu Rate", "menu Share");
            foreach (string screen in new[] { dialog, menu })
            {
                Assert.Contains("intent handed to another app: android.intent.action.VIEW data=" + store + "\n", screen);
                Assert.Contains("intent handed to another app: " + share + "\n", screen);
            }
        }
    }
}
