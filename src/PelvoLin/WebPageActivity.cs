/*
 * Hosts a web view for the current epaper and manages the banner and interstitial ads that the
 * paper and web page screens share. WebPageActivity configures the web view and asks adsGlobals to
 * set up ads. It then loads the paper's link directly, or for paper code "0001" fetches the HTML
 * itself, rewrites relative view links and loads the result. adsGlobals keeps ad views and flags
 * in static fields, so whichever activity called LoadAds last owns them. The listener classes
 * respond to ad events by revealing the banner area, showing an interstitial, or finishing the
 * activity when an interstitial closes.
 */
using System;
using System.Net.Http;
using Android.App;
using Android.OS;
using Android.Webkit;
using Android.Widget;
using Android.Gms.Ads;

namespace PelvoLin
{
    [Activity(Label = "WebPageActivity")]
    public class WebPageActivity : Activity
    {
        WebView webView1;
        /// <summary>
        /// Banner container; public because adsGlobals fills it and AdListenerBanner makes it
        /// visible.
        /// </summary>
        public LinearLayout adviewll;
        /// <summary>
        /// AdListener.OnAdLoaded reads this and clears it; only while it is true is a loaded
        /// interstitial shown at once. It starts false and nothing in this class sets it to true.
        /// </summary>
        public bool isFirstLoad = false;
        /// <summary>
        /// Tells AdListener.OnAdClosed whether a closing interstitial should finish this activity
        /// (true) or request the next ad (false); OnBackPressed sets it before showing an ad.
        /// </summary>
        public bool isFinishActivity = true;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            RequestWindowFeature(Android.Views.WindowFeatures.NoTitle);
            SetContentView(Resource.Layout.webpage);
            webView1 = FindViewById<WebView>(Resource.Id.webView1);
            HelloWebViewClient webViewClient = new HelloWebViewClient();
            webViewClient.allowed_host = globals._epaper_glob.allowed_domains;
            webViewClient.allowed_host = "";
            webView1.SetWebViewClient(webViewClient);
            webView1.Settings.BuiltInZoomControls = true;
            webView1.Settings.DisplayZoomControls = false;
            webView1.Settings.SetSupportZoom(true);
            webView1.Settings.UseWideViewPort = true;

            webView1.Settings.JavaScriptEnabled = true;
            webView1.Settings.AllowFileAccessFromFileURLs = true;
            webView1.Settings.AllowUniversalAccessFromFileURLs = true;
            webView1.Settings.SetPluginState(WebSettings.PluginState.On);
            webView1.Settings.UserAgentString = "Mozilla/5.0 (Linux; Android 7.0; SM-G930V Build/NRD90M) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/59.0.3071.125 Mobile Safari/537.36";

            // The download interstitial is created here but not loaded. The banner area stays
            // hidden until AdListenerBanner reports a loaded banner.
            adsGlobals.LoadAds_Dowload(this);
            adviewll = FindViewById<LinearLayout>(Resource.Id.linearLayout1_Ad);
            adviewll.Visibility = Android.Views.ViewStates.Gone;
            adsGlobals.LoadAds(this);
            // Only this paper code is fetched and rewritten by loadWebPage; every other paper
            // loads its link directly in the web view.
            if (globals._epaper_glob.paper_code == "0001")
            {
                loadWebPage();
            }
            else
            {
                webView1.LoadUrl(globals._epaper_glob.web_view_link);
            }
        }
        /// <summary>
        /// Downloads the page HTML, turns each relative view link into an absolute one so it still
        /// resolves without a base URL, and hands the text to the web view. Only
        /// HttpRequestException is caught, so a failed request leaves the web view without content.
        /// </summary>
        private async void loadWebPage()
        {
            try
            {
                using (HttpClient httpClient = new HttpClient())
                {
                    string fullString = await httpClient.GetStringAsync(globals._epaper_glob.web_view_link);
                    if (globals._epaper_glob.paper_code == "0001")
                    {

                        fullString = fullString.Replace("../view?", "http://news-portal.example/news/view/?");

                    }
                    // With a null base URL, any other relative links in the page are not resolved
                    // against the paper's site.
                    webView1.LoadDataWithBaseURL(null, fullString, "text/html", "utf-8", null);
                }
            }
            catch (HttpRequestException e)
            { }
        }
        /// <summary>
        /// With interstitials enabled and web history available, a back press shows a loaded ad
        /// with isFinishActivity false and still goes back. At the start of history, it shows a
        /// loaded ad with isFinishActivity true so the activity finishes when the ad closes; with
        /// no ad ready, it falls back to normal back handling. Without interstitials, it only walks
        /// web history and then exits.
        /// </summary>
        public override void OnBackPressed()
        {
            if (adsGlobals.isAdLoaded)
            {
                if (webView1.CanGoBack())
                {
                    if (adsGlobals.mInterstitialAd.IsLoaded)
                    {
                        isFinishActivity = false;
                        adsGlobals.mInterstitialAd.Show();
                    }
                    webView1.GoBack();
                }
                else
                {
                    if (adsGlobals.mInterstitialAd.IsLoaded)
                    {
                        isFinishActivity = true;
                        adsGlobals.mInterstitialAd.Show();
                    }
                    else
                        base.OnBackPressed();
                }
            }
            else
            {
                if (webView1.CanGoBack())
                    webView1.GoBack();
                else
                    base.OnBackPressed();
            }

        }
        /// <summary>
        /// Called by AdListener when an interstitial closes while isFinishActivity is true.
        /// </summary>
        public void finishme()
        {
            Finish();
        }
    }
    /// <summary>
    /// Static ad state shared by PaperActivity and WebPageActivity. Each LoadAds call replaces the
    /// banner view and the interstitial instance, so listeners and flags refer to the most recent
    /// caller.
    /// </summary>
    public static class adsGlobals
    {
        public static string Glob_BannerID = "";
        public static string Glob_InterstitialID = "";


        public static AdView mAdView1;


        public static InterstitialAd mInterstitialAd;
        public static InterstitialAd mInterstitialAd_Download;
        /// <summary>
        /// True when the last LoadAds call set up interstitials, not when an ad has finished
        /// loading; RequestNewInterstitial relies on it to know mInterstitialAd exists.
        /// </summary>
        public static bool isAdLoaded = false;


        /// <summary>
        /// Line-separated keyword list; it is split on CRLF or LF and each entry is added to ad
        /// requests.
        /// </summary>
        public static string othrekeywords = "Free Stock\r\ninternet idea\r\nStock Photo\r\nOnline Rummy\r\nStock Photos\r\n10 min email\r\nTips For Successful\r\nsubmit site to alexa\r\n99 domain registration\r\nInsurance Plan\r\nChildren Stories\r\nKids Story\r\nStories For Kids\r\nDaily Healthy Tips\r\nHealthy Eating Tips\r\nChildren Stories\r\nHistorical Museum\r\ngoogle hindi search engine\r\nbest phone launcher\r\nwifi password checker\r\nBal Majduri\r\nBal Shram In Hindi\r\nLove Marriage Tips\r\nHistory\r\nHistory Articles\r\nHistorical\r\nKids Stories In English\r\nPeepal Tree Information\r\nMy Health Care In Hindi\r\nHealth Insurance\r\nHistory Of Web\r\nPeepal Information In Hindi\r\nWork from home\r\nFree Wifi\r\nLow cost mobile phones\r\nOnline dating partner";
        public static string[] keywords = new String[] { "Kolkata news" };

        /// <summary>
        /// Fills the activity's banner container with a new smart banner when the paper allows
        /// banners, or hides it otherwise. Then, if the paper allows interstitials, it creates the
        /// interstitial and requests the first ad; isAdLoaded records that choice. adviewll must
        /// already be assigned.
        /// </summary>
        public static void LoadAds(PaperActivity mee)
        {
            if (globals._epaper_glob.isBanners)
            {
                mAdView1 = new AdView(mee);
                mee.adviewll.RemoveAllViewsInLayout();
                LinearLayout.LayoutParams bannerParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);
                mAdView1.AdUnitId = AppFlavorClass.BannerID;
                mAdView1.AdSize = AdSize.SmartBanner;
                mee.adviewll.AddView(mAdView1, bannerParams);
                AdRequest.Builder builder = new AdRequest.Builder();
                foreach (string keyword in keywords)
                {
                    builder.AddKeyword(keyword);
                }
                // StringSplitOptions.None keeps empty entries, so a doubled or trailing line break
                // yields an empty keyword.
                foreach (string keyword in othrekeywords.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None))
                {
                    builder.AddKeyword(keyword);
                }
                mAdView1.AdListener = new AdListenerBanner(mee);
                mAdView1.LoadAd(builder.Build());
            }
            else
            {
                mee.adviewll.Visibility = Android.Views.ViewStates.Gone;
            }
            if (globals._epaper_glob.isIntertitials)
            {
                mInterstitialAd = new InterstitialAd(mee);
                mInterstitialAd.AdUnitId = AppFlavorClass.InterstitialID;
                mInterstitialAd.AdListener = new AdListener(mee);
                isAdLoaded = true;
                RequestNewInterstitial();
            }
            else
            {
                isAdLoaded = false;
            }
        }
        /// <summary>
        /// Creates the download interstitial and its listener without loading an ad.
        /// RequestNewInterstitial_Download fetches one later, and AdListener_download shows it.
        /// </summary>
        public static void LoadAds_Dowload(PaperActivity mee)
        {
            mInterstitialAd_Download = new InterstitialAd(mee);
            mInterstitialAd_Download.AdUnitId = AppFlavorClass.InterstitialID;
            mInterstitialAd_Download.AdListener = new AdListener_download(mee);
        }
        /// <summary>
        /// Same steps as the PaperActivity overload, with listeners bound to the web page activity.
        /// </summary>
        public static void LoadAds(WebPageActivity mee)
        {
            if (globals._epaper_glob.isBanners)
            {
                mAdView1 = new AdView(mee);
                mee.adviewll.RemoveAllViewsInLayout();
                LinearLayout.LayoutParams bannerParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);
                mAdView1.AdUnitId = AppFlavorClass.BannerID;
                mAdView1.AdSize = AdSize.SmartBanner;
                mee.adviewll.AddView(mAdView1, bannerParams);
                AdRequest.Builder builder = new AdRequest.Builder();
                foreach (string keyword in keywords)
                {
                    builder.AddKeyword(keyword);
                }
                foreach (string keyword in othrekeywords.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None))
                {
                    builder.AddKeyword(keyword);
                }
                mAdView1.AdListener = new AdListenerBanner(mee);
                mAdView1.LoadAd(builder.Build());
            }
            else
            {
                mee.adviewll.Visibility = Android.Views.ViewStates.Gone;
            }
            if (globals._epaper_glob.isIntertitials)
            {
                mInterstitialAd = new InterstitialAd(mee);
                mInterstitialAd.AdUnitId = AppFlavorClass.InterstitialID;
                mInterstitialAd.AdListener = new AdListener(mee);
                isAdLoaded = true;
                RequestNewInterstitial();
            }
            else
            {
                isAdLoaded = false;
            }
        }
        public static void LoadAds_Dowload(WebPageActivity mee)
        {
            mInterstitialAd_Download = new InterstitialAd(mee);
            mInterstitialAd_Download.AdUnitId = AppFlavorClass.InterstitialID;
            mInterstitialAd_Download.AdListener = new AdListener_download(mee);
        }
        /// <summary>
        /// Requests another interstitial only when interstitials are enabled and the current one is
        /// neither loaded nor loading, so repeated calls do not stack requests.
        /// </summary>
        public static void RequestNewInterstitial()
        {
            if (isAdLoaded)
            {
                if (!mInterstitialAd.IsLoaded && !mInterstitialAd.IsLoading)
                {
                    AdRequest.Builder builder = new AdRequest.Builder();
                    foreach (string keyword in othrekeywords.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None))
                    {
                        builder.AddKeyword(keyword);
                    }
                    foreach (string keyword in keywords)
                    {
                        builder.AddKeyword(keyword);
                    }
                    mInterstitialAd.LoadAd(builder.Build());
                }
            }
        }
        /// <summary>
        /// Has no isAdLoaded check, so LoadAds_Dowload must have run first because
        /// mInterstitialAd_Download is used directly.
        /// </summary>
        public static void RequestNewInterstitial_Download()
        {
            if (!mInterstitialAd_Download.IsLoaded && !mInterstitialAd_Download.IsLoading)
            {
                AdRequest.Builder builder = new AdRequest.Builder();
                foreach (string keyword in othrekeywords.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None))
                {
                    builder.AddKeyword(keyword);
                }
                foreach (string keyword in keywords)
                {
                    builder.AddKeyword(keyword);
                }
                mInterstitialAd_Download.LoadAd(builder.Build());
            }
        }
    }

    /// <summary>
    /// Interstitial listener bound to one activity; whichever constructor is used leaves the other
    /// field null. The handlers try paperActivity first and fall to webPageActivity in the catch
    /// when that access throws.
    /// </summary>
    public class AdListener : Android.Gms.Ads.AdListener
    {
        PaperActivity paperActivity;
        WebPageActivity webPageActivity;
        public AdListener(PaperActivity t)
        {
            paperActivity = t;
        }
        public AdListener(WebPageActivity t)
        {
            webPageActivity = t;
        }

        /// <summary>
        /// For a web page listener, paperActivity is null and the access throws. The catch then
        /// runs the same decision against webPageActivity: finish the activity or request a fresh
        /// ad.
        /// </summary>
        public override void OnAdClosed()
        {
            try
            {
                if (paperActivity.isFinishActivity)
                {
                    paperActivity.finishme();
                }
                else
                {
                    adsGlobals.RequestNewInterstitial();
                }
            }
            catch (Exception ee)
            {
                if (webPageActivity.isFinishActivity)
                {
                    webPageActivity.finishme();
                }
                else
                {
                    adsGlobals.RequestNewInterstitial();
                }
            }
        }
        /// <summary>
        /// Shows the ad immediately only while isFirstLoad is set and clears the flag, so later
        /// loads wait for a back press.
        /// </summary>
        public override void OnAdLoaded()
        {
            try
            {
                if (paperActivity.isFirstLoad)
                {
                    paperActivity.isFirstLoad = false;
                    adsGlobals.mInterstitialAd.Show();
                }
            }
            catch (Exception ee)
            {
                if (webPageActivity.isFirstLoad)
                {
                    webPageActivity.isFirstLoad = false;
                    adsGlobals.mInterstitialAd.Show();
                }
            }
        }
    }

    /// <summary>
    /// Download interstitial listener that shows the ad as soon as it loads.
    /// </summary>
    public class AdListener_download : Android.Gms.Ads.AdListener
    {
        PaperActivity paperActivity;
        WebPageActivity webPageActivity;
        public AdListener_download(PaperActivity t)
        {
            paperActivity = t;
        }
        public AdListener_download(WebPageActivity t)
        {
            webPageActivity = t;
        }
        public override void OnAdLoaded()
        {

            adsGlobals.mInterstitialAd_Download.Show();

        }
    }
    /// <summary>
    /// Makes the banner container visible once a banner loads by trying paperActivity, then
    /// webPageActivity. For a HomeActivity listener both attempts throw, the exception is swallowed
    /// and visibility stays unchanged.
    /// </summary>
    public class AdListenerBanner : Android.Gms.Ads.AdListener
    {
        PaperActivity paperActivity;
        WebPageActivity webPageActivity;
        HomeActivity homeActivity;
        public AdListenerBanner(PaperActivity t) { paperActivity = t; }
        public AdListenerBanner(WebPageActivity t) { webPageActivity = t; }
        public AdListenerBanner(HomeActivity t) { homeActivity = t; }
        public override void OnAdLoaded()
        {
            try
            {
                paperActivity.adviewll.Visibility = Android.Views.ViewStates.Visible;
            }
            catch (Exception ee)
            {
                try
                {
                    webPageActivity.adviewll.Visibility = Android.Views.ViewStates.Visible;
                }
                catch (Exception er)
                {


                }
            }

        }
    }
}
