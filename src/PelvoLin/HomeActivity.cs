/*
 * Builds the launcher screen. It registers with the alarm receiver, picks a layout by Android
 * version and shows a "Please wait" placeholder. It then replaces the placeholder with one button
 * per newspaper, read from the saved settings JSON, with banner ads placed between them. The
 * parsed settings go into globals.apd, and LoadPageEpaper stores the chosen paper in
 * globals._epaper_glob before starting the activity that reads it. On a fresh start it can open a
 * paper straight from a shortcut intent extra. It starts the rate screen when the stored notice
 * time is over ten days old.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Net;

namespace PelvoLin
{
    [Activity(MainLauncher = true, Theme ="@style/AppTheme")]
    public class HomeActivity : Activity
    {
        /// <summary>
        /// Container that holds the placeholder, the paper buttons and the ads; loadPages clears it
        /// before refilling it.
        /// </summary>
        LinearLayout ll;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Kept in a shared static so code outside this activity can reach the current
            // instance.
            globals._homeActivity_this = this;
            MyAlarmReceiver.notifynewspaper(this);
            MyAlarmReceiver.startservice(this);

            // Both branches call AppFlavorClass.loadAppFlavor before loadPages runs, because
            // loadPages filters papers with AppFlavorClass values; on API 23+ the action bar title
            // and icon also come from it.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                SetContentView(Resource.Layout.activity_app_mainall);
                global::Android.Widget.Toolbar toolbar = FindViewById<global::Android.Widget.Toolbar>(Resource.Id.toolbar);
                SetActionBar(toolbar);
                AppFlavorClass.loadAppFlavor(this);
                ActionBar.Title = AppFlavorClass.actionBarTitle;
                ActionBar.SetIcon(GetDrawable(AppFlavorClass.actionBarIcon));
            }
            else
            {
                SetContentView(Resource.Layout.activity_app_mainm);
                AppFlavorClass.loadAppFlavor(this);
            }
            ll = FindViewById<LinearLayout>(Resource.Id.listllall);

            // The placeholder stays visible if loadPages throws before its own
            // RemoveAllViewsInLayout, for example when the saved settings fail to deserialize.
            ll.RemoveAllViewsInLayout();
            global::Android.Widget.TextView tvtemp = new TextView(this);
            LinearLayout.LayoutParams layoutParamso = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent);
            layoutParamso.SetMargins(20, 5, 20, 5);
            tvtemp.LayoutParameters = layoutParamso;
            tvtemp.Text = "\n\n\n"+"Please wait"+"\n" + "Loading paper list "+"... "; 
            tvtemp.TextSize = 30;
            tvtemp.Gravity = GravityFlags.Center;
            ll.AddView(tvtemp);
            loadPages();


            // savedInstanceState is null only on a fresh creation, so the web page load and the
            // shortcut handling are not repeated when the activity is recreated.
            if (savedInstanceState == null)
            {
                versionGlobals.loadWebPage(false,this);
                LoadShorcutPage();
            }
            else
            {
            }
            ISharedPreferences sp = Application.Context.GetSharedPreferences(AppFlavorClass.SharedPreferancesName, FileCreationMode.Private);
            DateTime LastTime;
            // With no stored value the default is 20 days ago, so the first run qualifies (20 days
            // ago + 10 is still in the past); a failed parse leaves LastTime at DateTime.MinValue,
            // which also qualifies. A value stored 5 days ago gives a time 5 days ahead, so
            // nothing is shown.
            DateTime.TryParse(sp.GetString("RATEUS_NOTIFIED", DateTime.Now.AddDays(-20).ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture, DateTimeStyles.None, out LastTime);
            if (LastTime.AddDays(10) < DateTime.Now)
            {
                StartActivity(typeof(RateUsActivity));
                // The current time is stored only after the rate screen is started, so the next
                // showing waits another ten days.
                var editor = sp.Edit();
                editor.PutString("RATEUS_NOTIFIED", DateTime.Now.ToString(CultureInfo.InvariantCulture));
                editor.Commit();
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {

            MenuInflater.Inflate(Resource.Menu.toolbar_menu, menu);
            return base.OnCreateOptionsMenu(menu);
        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {

            // Items are matched by their displayed title text, so renaming a title in the menu
            // resource sends it to the default toast instead; "No Ads for a day" does nothing
            // here.
            string option_title = item.TitleFormatted.ToString();

            switch (option_title)
            {

                case "Create Shortcut":
                    StartActivity(typeof(ShortcutAddActivity));
                    break;
                case "No Ads for a day":
                    break;

                case "Settings":
                    StartActivity(typeof(SettingsActivity));
                    break;

                case "Rate":
                    // The store page is addressed by this app's package name, so every build
                    // flavor links to its own listing.
                    Android.Net.Uri uri = Android.Net.Uri.Parse("https://play.google.com/store/apps/details?id=" + this.ApplicationContext.PackageName);
                    Intent intent = new Intent(Intent.ActionView, uri);
                    StartActivity(intent);
                    break;
                case "Share":
                    Intent shareIntent = new Intent(Intent.ActionSend);
                    shareIntent.SetType("text/plain");
                    // The app's display label and its store link are put into both the subject and
                    // the body of a plain-text share.
                    String shareBody = "Hey! check out this awesome newspaper app \n"+ ApplicationInfo.LoadLabel(PackageManager)+ " \nhttps://play.google.com/store/apps/details?id=" + this.ApplicationContext.PackageName;
                    shareIntent.PutExtra(Intent.ExtraSubject, ApplicationInfo.LoadLabel(PackageManager));
                    shareIntent.PutExtra(Intent.ExtraText, shareBody);
                    StartActivity(Intent.CreateChooser(shareIntent, "Share via"));
                    break;
                default:
                    Toast.MakeText(this, "Action selected: " + item.TitleFormatted, ToastLength.Short).Show();
                    break;
            }



            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Fills the list in two passes that share itemcount, so ad spacing carries over from the
        /// main paper into the rest. Returns false if settings loading or a view call throws;
        /// failures inside a single paper's checks only skip that paper.
        /// </summary>
        public bool loadPages() {
            try
            {
                globals.apd = Newtonsoft.Json.JsonConvert.DeserializeObject<AppData>(versionGlobals.getsaved_Settings());

                // The error page is cached globally because the onerror script built in
                // PaperActivity falls back to it.
                globals.glog_error_page = globals.apd.thisAppData.errorpage;

                ll.RemoveAllViewsInLayout();
                int itemcount = 1;

                int banneraddfreqof = globals.apd.thisAppData.main_page_banner_ad_frequecy;
                // A missing, zero or negative frequency falls back to 6, which also keeps the
                // modulo below from dividing by zero.
                if (banneraddfreqof <= 0) banneraddfreqof = 6;

                foreach (AppData.ePaper _epaper in globals.apd.epapers)
                {
                    if (!AppFlavorClass.AllowedEpaperTypes.Contains(_epaper.PaperType))
                    {
                        continue;
                    }
                    try
                    {
                        if (_epaper.paper_code == AppFlavorClass.mainEpaperCode && AppFlavorClass.mainEpaperCode != "")
                        {
                            // A banner goes before items 1, 1+f, 1+2f and so on; with f = 6 that
                            // is before items 1, 7 and 13. Only the very first banner gets the 50
                            // minimum height.
                            if (itemcount % banneraddfreqof == 1)
                            {
                                if (itemcount == 1)
                                {
                                    addBanenrAd(50);
                                }
                                else
                                {
                                    addBanenrAd();
                                }
                            }
                            itemcount++;
                            addPaperButton(_epaper);
                            // Only the first paper whose code matches the main code is added in
                            // this pass.
                            break;
                        }
                    }
                    catch
                    {
                        continue;
                    }
                }

                foreach (AppData.ePaper _epaper in globals.apd.epapers)
                {
                    if (!AppFlavorClass.AllowedEpaperTypes.Contains(_epaper.PaperType))
                    {
                        continue;
                    }
                    try
                    {
                        // The main paper was already placed first, so it is skipped here.
                        if ((_epaper.paper_code == AppFlavorClass.mainEpaperCode ) && AppFlavorClass.mainEpaperCode != "")
                        {
                            continue;
                        }
                    }
                    catch
                    {
                        continue;
                    }
                    try
                    {
                        // When a search state is set, a paper is kept only if its region contains
                        // it; a null region throws and the paper is skipped.
                        if (AppFlavorClass.searchState != "" && !_epaper.region.Contains(AppFlavorClass.searchState))
                        {
                            continue;
                        }
                    }
                    catch
                    {
                        continue;
                    }

                    try
                    {
                        // APP-ADS entries appear only in the app whose package name is listed in
                        // their region.
                        if (_epaper.PaperType == "APP-ADS" && !_epaper.region.Contains(Application.Context.PackageName.ToString()))
                        {
                            continue;
                        }
                    }
                    catch
                    {
                        continue;
                    }

                    if (itemcount % banneraddfreqof == 1)
                    {
                        if (itemcount == 1)
                        {
                            addBanenrAd(50);
                        }
                        else
                        {
                            addBanenrAd();
                        }
                    }
                    itemcount++;

                    addPaperButton(_epaper);
                }
                // itemcount starts at 1 and only grows, so this trailing 90-high banner is added
                // even when no paper was listed.
                if (itemcount > 0)
                {
                    addBanenrAd(90);
                }
                return true;
            }
            catch {
                return false;
            }
        }

        /// <summary>
        /// height is applied as a minimum height in pixels only when positive. The view is added to
        /// the list before the request is built, and AdListenerBanner receives this activity.
        /// </summary>
        public void addBanenrAd(int height = 0)
        {
            global::Android.Gms.Ads.AdView mAdView = new global::Android.Gms.Ads.AdView(this);
            LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);
            mAdView.AdUnitId = AppFlavorClass.BannerID;
            mAdView.AdSize = global::Android.Gms.Ads.AdSize.SmartBanner;
            
            if (height > 0)
            {
                mAdView.SetMinimumHeight(height);
            }

            ll.AddView(mAdView, layoutParams);

            global::Android.Gms.Ads.AdRequest.Builder adRequestr = new global::Android.Gms.Ads.AdRequest.Builder();
            mAdView.AdListener = new AdListenerBanner(this);
            mAdView.LoadAd(adRequestr.Build());
        }


        /// <summary>
        /// Uses paper_name on versions before Lollipop and paper_button_label_name from Lollipop
        /// on. Each "{" starts a new line, so "Name {City}" becomes "Name " over "{City}". The
        /// click handler captures this paper object, not its code.
        /// </summary>
        public void addPaperButton(AppData.ePaper _epaper)
        {
            global::Android.Widget.Button btn = new global::Android.Widget.Button(this);
            // The single-argument SetTextAppearance exists only from API 23, so older versions
            // pass a context.
            if (Build.VERSION.SdkInt < BuildVersionCodes.M)
            {
                btn.SetTextAppearance(this.ApplicationContext, Resource.Style.Base_TextAppearance_AppCompat_Widget_Button_Borderless_Colored);
            }
            else
            {
                btn.SetTextAppearance(Resource.Style.Base_TextAppearance_AppCompat_Widget_Button_Borderless_Colored);
            }
            LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
            layoutParams.SetMargins(20, 5, 20, 5);
            btn.LayoutParameters = layoutParams;
            btn.Text = _epaper.paper_name.Replace("{", "\n{");
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
            {
                btn.Background = GetDrawable(Resource.Drawable.mainbtncolor);
                btn.Text = _epaper.paper_button_label_name.Replace("{", "\n{");
            }
            else
            {

            }
            btn.Tag = _epaper.paper_code;
            btn.Click += delegate
            {
                LoadPageEpaper(_epaper);
            };
            ll.AddView(btn);
        }
        /// <summary>
        /// Any failure while reading the shortcut extra is swallowed, leaving the home screen as it
        /// is.
        /// </summary>
        public void LoadShorcutPage()
        {
            try
            {
                Intent intent = Intent;
                if (intent.HasExtra("normeria12345_code"))
                {
                    string paperid = intent.GetStringExtra("normeria12345_code");
                    LoadPageCode(paperid);
                }
            } catch (Exception)
            {
                
            }
        }
        /// <summary>
        /// Deserializes the settings only if loadPages has not already done so. Every paper with a
        /// matching code is opened, so duplicate codes start one activity each.
        /// </summary>
        public void LoadPageCode(string paperid)
        {
            if (globals.apd == null)
            {
                globals.apd = Newtonsoft.Json.JsonConvert.DeserializeObject<AppData>(versionGlobals.getsaved_Settings());
            }
            globals.glog_error_page = globals.apd.thisAppData.errorpage;
            foreach (AppData.ePaper _epaper in globals.apd.epapers)
            {
                if (_epaper.paper_code == paperid)
                {
                    LoadPageEpaper(_epaper);
                }
            }
        }

        /// <summary>
        /// The PaperType decides the target. EPAPER and WEBVIEW set the shared paper before
        /// starting activities that read it, the two link types open web_view_link in an external
        /// viewer, and any other type does nothing.
        /// </summary>
        public void LoadPageEpaper(AppData.ePaper _epaper)
        {
            if (_epaper.PaperType == "EPAPER")
            {
                globals._epaper_glob = _epaper;
                StartActivity(typeof(PaperActivity));
            }
            if (_epaper.PaperType == "WEBVIEW")
            {
                globals._epaper_glob = _epaper;
                StartActivity(typeof(WebPageActivity));
            }
            if (_epaper.PaperType == "LOADAD_LINK")
            {
                Android.Net.Uri uri = Android.Net.Uri.Parse(_epaper.web_view_link);
                Intent intent = new Intent(Intent.ActionView, uri);
                StartActivity(intent);
            }

            if (_epaper.PaperType == "APP-ADS")
            {
                Android.Net.Uri uri = Android.Net.Uri.Parse(_epaper.web_view_link);
                Intent intent = new Intent(Intent.ActionView, uri);
                StartActivity(intent);
            }
        }
        
    }
}
