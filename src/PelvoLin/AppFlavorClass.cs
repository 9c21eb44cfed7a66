/*
 * Holds the per-build branding and ad configuration as static fields and fills them from the
 * running package name, so one code base can ship as several apps. loadAppFlavor must run before
 * other code reads these statics. It picks the labels, icons, notification channel, preferences
 * file and ad unit IDs for the package, then reads the user's saved Settings from that preferences
 * file. Any code that opens preferences by SharedPreferancesName before the call uses the initial
 * file name instead. A field that a switch branch does not assign keeps whatever value it already
 * had.
 */
using Android.App;
using Android.Content;
using Newtonsoft.Json;
using System;

namespace PelvoLin
{
    public static class AppFlavorClass
    {
        /// <summary>
        /// These start empty or zero; every branch of loadAppFlavor overwrites them, including the
        /// default branch for unknown packages.
        /// </summary>
        public static String applitionLabel = "";
        public static String applicationShortLabel = "";
        public static int mainIconID = 0;
        public static int actionBarIcon = 0;
        public static int notificationIcon = 0;
        /// <summary>
        /// Not assigned in loadAppFlavor, so every flavor uses this drawable.
        /// </summary>
        public static int mainButtonID = Resource.Drawable.mainbtncolor;

        /// <summary>
        /// Only some branches set this code; the first branch and the default branch leave it
        /// unchanged.
        /// </summary>
        public static String mainEpaperCode = "";
        public static String actionBarTitle = "";
        public static String searchState = "";
        /// <summary>
        /// Channel ID and names for notifications. On Android O and later, MyAlarmReceiver creates
        /// the channel from these values and posts to CHANNEL_ID.
        /// </summary>
        public static String CHANNEL_ID = "x99y98z97";
        public static String notification_channelname = "all_tripura_news";
        public static String notification_description = "all_tripura_news";

        /// <summary>
        /// Name of the private preferences file that holds the saved Settings (key SETTING) and the
        /// last notification ID that MyAlarmReceiver stores.
        /// </summary>
        public static String SharedPreferancesName = "KingsDaily";

        /// <summary>
        /// Comma-separated list of the paper types the app accepts.
        /// </summary>
        public static String AllowedEpaperTypes = "EPAPER,WEBVIEW,LOADAD_LINK,APP-ADS";

        /// <summary>
        /// Ad unit identifiers, set per package in loadAppFlavor.
        /// </summary>
        public static string AppAdID = "";
        public static string BannerID = "";
        public static string InterstitialID = "";
        /// <summary>
        /// Fixed download URLs; loadAppFlavor does not change them.
        /// </summary>
        public static String UrlVersionNumber = "https://drive.google.com/uc?export=download&id=VERSION_FILE_ID";
        public static String UrlJSON = "https://drive.google.com/uc?export=download&id=CONFIG_FILE_ID";
        /// <summary>
        /// User preferences, stored as JSON under the SETTING key. The notification flag decides
        /// whether MyAlarmReceiver posts notifications.
        /// </summary>
        public struct Settings
        {
            public bool notification;
        }
        public static Settings mySettings;

        /// <summary>
        /// Any Context of the app works here, because the switch uses the application's package
        /// name; an activity and a receiver in the same package get the same result.
        /// </summary>
        public static void loadAppFlavor(Context context)
        {
            String apppackage = context.ApplicationContext.PackageName.ToString();
            // Each case is a full package name. A name that matches no case falls to the default
            // branch, which sets the same short label, title, icons and preferences file as the
            // first case, with its own full label, channel ID and ad IDs.
            switch (apppackage)
            {
                // Each branch assigns the full set of labels, icons, channel values, preferences
                // name and ad IDs for one package.
                case "com.dorsalio.kingsdaily.epapers":
                    {
                        applitionLabel = "All Epapers - King's Daily";
                        applicationShortLabel = "King's Daily";
                        searchState = "";
                        actionBarTitle = " King's Daily";
                        actionBarIcon = Resource.Drawable.banner;
                        CHANNEL_ID = "ertertert";
                        notification_channelname = "all_news_kings_daily";
                        notification_description = "all_news_kings_daily";
                        notificationIcon = Resource.Drawable.icon;
                        SharedPreferancesName = "KingsDaily";
                        mainIconID = Resource.Drawable.app_icon;

                        AppAdID = "ca-app-pub-0000000000000001~0000000001";
                        BannerID = "ca-app-pub-0000000000000001/0000000002";
                        InterstitialID = "ca-app-pub-0000000000000001/0000000003";
                        break;
                    }
                // This case and the fourth case set the same labels, icons, paper code and
                // preferences file; they differ only in channel ID and ad IDs.
                case "com.dorsalio.tripura.all.epapers":
                    {
                        applitionLabel = "ALL Tripura Newspaper's";
                        applicationShortLabel = "Tripura Newspapers";
                        mainIconID = Resource.Drawable.app_icon_tripura;
                        actionBarIcon = Resource.Drawable.banner_tripura;
                        notificationIcon = Resource.Drawable.icon_tripura;

                        mainEpaperCode = "0002";
                        actionBarTitle = " Tripura Newspaper's";
                        searchState = "Tripura";
                        CHANNEL_ID = "4sdf45sdf4";
                        notification_channelname = "all_tripura_news";
                        notification_description = "all_tripura_news";
                        SharedPreferancesName = "all_tripura_news";
                        AppAdID = "ca-app-pub-0000000000000002~0000000004";
                        BannerID = "ca-app-pub-0000000000000002/0000000005";
                        InterstitialID = "ca-app-pub-0000000000000002/0000000006";
                        break;
                    }
                // This case and the last named case set identical values except for the ad IDs.
                case "com.dorsalio.westbengal.all":
                    {
                        applitionLabel = "ALL West Bengal Newspaper's";
                        applicationShortLabel = "West Bengal Newspapers";
                        searchState = "West Bengal";
                        actionBarTitle = " West Bengal Newspaper's";
                        actionBarIcon = Resource.Drawable.banner_westbengal;
                        CHANNEL_ID = "x99y9nthjv";
                        notification_channelname = "all_west_bengal_news";
                        notification_description = "all_west_bengal_news";
                        notificationIcon = Resource.Drawable.icon_syandan;
                        SharedPreferancesName = "all_west_bengal_news";
                        mainIconID = Resource.Drawable.app_icon_westbengal;
                        mainEpaperCode = "0001";
                        
                        AppAdID = "ca-app-pub-0000000000000002~0000000007";
                        BannerID = "ca-app-pub-0000000000000002/0000000008";
                        InterstitialID = "ca-app-pub-0000000000000002/0000000009";
                        break;
                    }
                case "com.brabemex.tripura.all.epapers":
                    {
                        applitionLabel = "ALL Tripura Newspaper's";
                        applicationShortLabel = "Tripura Newspapers";
                        mainIconID = Resource.Drawable.app_icon_tripura;
                        actionBarIcon = Resource.Drawable.banner_tripura;
                        notificationIcon = Resource.Drawable.icon_tripura;

                        mainEpaperCode = "0002";
                        actionBarTitle = " Tripura Newspaper's";
                        searchState = "Tripura";
                        CHANNEL_ID = "x99y98z97";
                        notification_channelname = "all_tripura_news";
                        notification_description = "all_tripura_news";
                        SharedPreferancesName = "all_tripura_news";
                        AppAdID = "ca-app-pub-0000000000000003~0000000010";
                        BannerID = "ca-app-pub-0000000000000003/0000000011";
                        InterstitialID = "ca-app-pub-0000000000000003/0000000012";
                        break;
                    }
                // Uses its own drawables, channel and preferences file, with paper code 0041 as
                // the main paper.
                case "com.brabemex.tripura.all.syandan":
                    {
                        applitionLabel = "ALL Tripura Newspaper's";
                        applicationShortLabel = "Tripura Newspapers";
                        searchState = "Tripura";
                        actionBarTitle = " Tripura Newspaper's";
                        actionBarIcon = Resource.Drawable.banner_syandan;
                        CHANNEL_ID = "x99y9erter";
                        notification_channelname = "all_tripura_news_syandan";
                        notification_description = "all_tripura_news_syandan";
                        notificationIcon = Resource.Drawable.icon_syandan;
                        SharedPreferancesName = "all_tripura_news_syandan";
                        mainIconID = Resource.Drawable.app_icon_syandan;
                        mainEpaperCode = "0041";

                        AppAdID = "ca-app-pub-0000000000000003~0000000013";
                        BannerID = "ca-app-pub-0000000000000003/0000000014";
                        InterstitialID = "ca-app-pub-0000000000000003/0000000015";
                        break;
                    }
                case "com.brabemex.westbengal.all":
                    {
                        applitionLabel = "ALL West Bengal Newspaper's";
                        applicationShortLabel = "West Bengal Newspapers";
                        searchState = "West Bengal";
                        actionBarTitle = " West Bengal Newspaper's";
                        actionBarIcon = Resource.Drawable.banner_westbengal;
                        CHANNEL_ID = "x99y9nthjv";
                        notification_channelname = "all_west_bengal_news";
                        notification_description = "all_west_bengal_news";
                        notificationIcon = Resource.Drawable.icon_syandan;
                        SharedPreferancesName = "all_west_bengal_news";
                        mainIconID = Resource.Drawable.app_icon_westbengal;
                        mainEpaperCode = "0001";

                        AppAdID = "ca-app-pub-0000000000000003~0000000016";
                        BannerID = "ca-app-pub-0000000000000003/0000000017";
                        InterstitialID = "ca-app-pub-0000000000000003/0000000018";
                        break;
                    }
                default:
                    {
                        applitionLabel = "King's Daily - All in one newspaper app";
                        applicationShortLabel = "King's Daily";
                        searchState = "";
                        actionBarTitle = " King's Daily";
                        actionBarIcon = Resource.Drawable.banner;
                        CHANNEL_ID = "x99tgdz97";
                        notification_channelname = "all_news_kings_daily";
                        notification_description = "all_news_kings_daily";
                        notificationIcon = Resource.Drawable.icon;
                        SharedPreferancesName = "KingsDaily";
                        mainIconID = Resource.Drawable.app_icon;

                        AppAdID = "ca-app-pub-0000000000000003~0000000019";
                        BannerID = "ca-app-pub-0000000000000003/0000000020";
                        InterstitialID = "ca-app-pub-0000000000000003/0000000021";
                        break;
                    }
            }

            // Reads the saved Settings JSON from the flavor's preferences file. This must come
            // after the switch so that the right file name is used.
            try
            {
                ISharedPreferences prefs = Application.Context.GetSharedPreferences
                (SharedPreferancesName, FileCreationMode.Private);
                String retreivedString = prefs.GetString("SETTING", "");
                mySettings = JsonConvert.DeserializeObject<Settings>(retreivedString);
                
            }
            catch(Exception e)
            {
                // If reading or parsing throws, fall back to Settings with notifications turned
                // on.
                mySettings = new Settings();
                mySettings.notification =true;

            }
        }
    }
}
