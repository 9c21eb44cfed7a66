/*
 * Shows one page of the paper held in globals._epaper_glob in a WebView. The date spinner picks
 * how many days back from today, and the page spinner lists main pages followed by supplement
 * pages. BuildPageHtml fills the paper's HTML template with image URLs from globals.getUrl, plus
 * an onerror script that steps through alternative codes and qualities. The next and previous
 * buttons only move the page spinner, whose ItemSelected handler reloads the page. The image URLs
 * gathered for the current page pass through globals_filedownload to progress_layout_activity for
 * download or share.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using System.IO;
using Android.Net;
using Android.Animation;
using System.Net;
using Android.Webkit;
using System.Net.Http;

namespace PelvoLin
{
    [Activity(Label = "PaperActivity")]
    public class PaperActivity : Activity
    {
        public bool isFirstLoad = false;
        WebView webView1;
        Spinner spage;
        Spinner sdate;
        global::Android.Widget.Button buttonNext;
        global::Android.Widget.Button buttonPrev;
        global::Android.Widget.ImageButton buttonwDownload;
        global::Android.Widget.ImageButton buttonwShare;
        public LinearLayout adviewll;
        /// <summary>
        /// Set to true just before the interstitial is shown on back press.
        /// </summary>
        public bool isFinishActivity = true;
        /// <summary>
        /// Rebuilt on every BuildPageHtml call, so it always holds the links of the page last
        /// rendered; the download and share handlers pass it on.
        /// </summary>
        List<string> imagelinks;
        /// <summary>
        /// True only while LoadSpinnerPage swaps the page adapter, so the page spinner's handler
        /// does not reload during that swap.
        /// </summary>
        private bool isSpinnerLoading = false;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);


                // Window features must be requested before SetContentView, so this has to stay
                // above it.
                RequestWindowFeature(WindowFeatures.NoTitle);


            SetContentView(Resource.Layout.activity_paper);
            webView1 = FindViewById<WebView>(Resource.Id.webView1);

            buttonNext = FindViewById<global::Android.Widget.Button>(Resource.Id.buttonNext);
            buttonPrev = FindViewById<global::Android.Widget.Button>(Resource.Id.buttonPrev);
            sdate = FindViewById<Spinner>(Resource.Id.sDate);
            spage = FindViewById<Spinner>(Resource.Id.sPage);

            buttonwDownload = FindViewById<global::Android.Widget.ImageButton>(Resource.Id.buttonDownload);
            buttonwShare = FindViewById<global::Android.Widget.ImageButton>(Resource.Id.buttonShare);

            adsGlobals.LoadAds_Dowload(this);

            buttonwDownload.Visibility = Android.Views.ViewStates.Gone;
            buttonwShare.Visibility = Android.Views.ViewStates.Gone;

            adviewll = FindViewById<LinearLayout>(Resource.Id.adMoBfCardView1);
            adviewll.Visibility = Android.Views.ViewStates.Gone;

            adsGlobals.LoadAds(this);

            spage.ItemSelected += delegate
            {
                if (!isSpinnerLoading)
                {
                    LoadPage();
                    HideNavOnMe();
                }
            };
            // JavaScript is enabled so the onerror fallback chain in the generated HTML can run.
            // Zoom is enabled with the on-screen controls hidden, and file URL access is turned
            // off.
            webView1.SetWebViewClient(new HelloWebViewClient());
            webView1.Settings.BuiltInZoomControls = true;
            webView1.Settings.DisplayZoomControls = false;
            webView1.Settings.SetSupportZoom(true);
            webView1.Settings.UseWideViewPort = true;
            webView1.Settings.JavaScriptEnabled = true;
            webView1.Settings.AllowFileAccessFromFileURLs = false;
            webView1.Settings.AllowUniversalAccessFromFileURLs = false;


            webView1.Click += delegate
            {
                HideNavOnMe();
            };

            // The handler forwards each touch to the WebView's own OnTouchEvent, which keeps
            // scrolling and zooming working.
            webView1.Touch += onMYTouch;

            buttonPrev.Enabled = false;

            buttonNext.Click += delegate
            {
                // index is a 1-based page number. With 10 entries at position 3, index goes 4 then
                // 5, and position 4 is selected. At position 8, index reaches 10, which is not
                // below the count, so the last entry (9) is selected and Next is disabled.
                int index = 0;
                try
                {
                    index = 1 + spage.SelectedItemPosition;
                }
                catch { }
                index = index + 1;
                if (index >= spage.Adapter.Count)
                {
                    index = spage.Adapter.Count;
                    buttonNext.Enabled = false;

                    if (index == spage.Adapter.Count)
                    {
                        spage.SetSelection(index - 1);
                    }
                }
                else
                {
                    spage.SetSelection(index - 1);
                }
                buttonPrev.Enabled = true;
            };
            buttonPrev.Click += delegate
            {
                // At position 3, index goes 4 then 3, and position 2 is selected. At position 1,
                // index drops to 1, so position 0 is selected and Prev is disabled.
                int index = 0;
                try
                {
                    index = 1 + spage.SelectedItemPosition;
                }
                catch { }
                index = index - 1;
                if (index <= 1)
                {
                    index = 1;
                    buttonPrev.Enabled = false;
                    if (index == 1)
                    {
                        spage.SetSelection(index - 1);
                    }
                }
                else
                {
                    spage.SetSelection(index - 1);
                }
                buttonNext.Enabled = true;
            };
            // Both spinners are filled before the first LoadPage, because BuildPageHtml reads both
            // selections and returns an empty page while no page is selected.
            LoadSpinnerDate();
            LoadSpinnerPage();
            // On recreation the WebView's saved state is restored instead of rebuilding the HTML.
            if (savedInstanceState != null)
            {
                webView1.RestoreState(savedInstanceState);
            }
            else {
                LoadPage();
            }
            buttonwDownload.Click += delegate
            {
                globals_filedownload.imagelinks = imagelinks;
                // The date is derived as in BuildPageHtml: spinner position n means today minus n
                // days.
                globals_filedownload.paper_date = DateTime.Today.AddDays(-sdate.SelectedItemPosition);
                globals_filedownload.isShare = false;
                globals_filedownload.page_spinner_text = spage.Adapter.GetItem(spage.SelectedItemPosition).ToString();
                StartActivity(typeof(progress_layout_activity));
            };
            buttonwShare.Click += delegate
            {
                globals_filedownload.imagelinks = imagelinks;
                globals_filedownload.paper_date = DateTime.Today.AddDays(-sdate.SelectedItemPosition);
                globals_filedownload.isShare = true;
                globals_filedownload.page_spinner_text = spage.Adapter.GetItem(spage.SelectedItemPosition).ToString();
                StartActivity(typeof(progress_layout_activity));
            };
        }

        /// <summary>
        /// Downloads synchronously, decodes at full size (sample size 1) and scales to 256x256
        /// without keeping the aspect ratio. Any exception gives null.
        /// </summary>
        public static Bitmap downloadThumbnail(string url)
        {
            WebClient client = new WebClient();
            Bitmap bitmap = null;
            global::Android.Graphics.BitmapFactory.Options bmOptions = new global::Android.Graphics.BitmapFactory.Options();
            bmOptions.InSampleSize = 1;
            try
            {
                byte[] downloadData = client.DownloadData(url);
                Stream stream = new MemoryStream(downloadData);
                bitmap = global::Android.Graphics.BitmapFactory.DecodeStream(stream, null, bmOptions);
                bitmap = Bitmap.CreateScaledBitmap(bitmap, 256, 256, false);
                stream.Close();
            }
            catch
            {
            }
            return bitmap;
        }





        /// <summary>
        /// Returns true when there are no policy errors. A missing certificate or a name mismatch
        /// returns false. With chain errors, each status listed in chain.ChainStatus leads to
        /// false, so only an empty status list keeps true.
        /// </summary>
        private static bool RemoteCertificateValidationCallback(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            if (sslPolicyErrors == System.Net.Security.SslPolicyErrors.None)
                return true;

            bool retVal = true;
            string message = "The server could not be validated for the following reason(s):\r\n";
            if ((sslPolicyErrors & System.Net.Security.SslPolicyErrors.RemoteCertificateNotAvailable) == System.Net.Security.SslPolicyErrors.RemoteCertificateNotAvailable)
            {
                message += "\r\n    -The server did not present a certificate.\r\n";
                retVal = false;
            }
            else
            {
                if ((sslPolicyErrors & System.Net.Security.SslPolicyErrors.RemoteCertificateNameMismatch) == System.Net.Security.SslPolicyErrors.RemoteCertificateNameMismatch)
                {
                    message += "\r\n    -The certificate name does not match the authenticated name.\r\n";
                    retVal = false;
                }
                if ((sslPolicyErrors & System.Net.Security.SslPolicyErrors.RemoteCertificateChainErrors) == System.Net.Security.SslPolicyErrors.RemoteCertificateChainErrors)
                {
                    foreach (System.Security.Cryptography.X509Certificates.X509ChainStatus status in chain.ChainStatus)
                    {
                        if (status.Status != System.Security.Cryptography.X509Certificates.X509ChainStatusFlags.RevocationStatusUnknown && status.Status != System.Security.Cryptography.X509Certificates.X509ChainStatusFlags.OfflineRevocation)
                        {
                            retVal = false;
                            break;
                        }
                        if (status.Status != System.Security.Cryptography.X509Certificates.X509ChainStatusFlags.NoError)
                        {
                            message = message + "\r\n    -" + status.StatusInformation;
                            retVal = false;
                        }
                    }
                }
            }
            if (!retVal)
            {
                message += "\r\nDo you wish to override the security check?";
            }
            return retVal;
        }

        /// <summary>
        /// isOk starts true only when chain errors are the sole problem. For each chain status
        /// other than RevocationStatusUnknown, the chain is rebuilt with online revocation checks
        /// over the whole chain and a one-minute retrieval timeout, and a failed build makes the
        /// result false. Errors = chain errors with only RevocationStatusUnknown entries therefore
        /// returns true.
        /// </summary>
        public bool MyRemoteCertificateValidationCallback(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            bool isOk = (sslPolicyErrors & ~System.Net.Security.SslPolicyErrors.RemoteCertificateChainErrors) == System.Net.Security.SslPolicyErrors.None;
            if (sslPolicyErrors != System.Net.Security.SslPolicyErrors.None)
            {
                for (int i = 0; i < chain.ChainStatus.Length; i++)
                {
                    if (chain.ChainStatus[i].Status == System.Security.Cryptography.X509Certificates.X509ChainStatusFlags.RevocationStatusUnknown)
                    {
                        continue;
                    }

                    chain.ChainPolicy.RevocationFlag = System.Security.Cryptography.X509Certificates.X509RevocationFlag.EntireChain;
                    chain.ChainPolicy.RevocationMode = System.Security.Cryptography.X509Certificates.X509RevocationMode.Online;
                    chain.ChainPolicy.UrlRetrievalTimeout = new TimeSpan(0, 1, 0);
                    chain.ChainPolicy.VerificationFlags = System.Security.Cryptography.X509Certificates.X509VerificationFlags.NoFlag;
                    bool chainIsValid = chain.Build((System.Security.Cryptography.X509Certificates.X509Certificate2)certificate);
                    if (!chainIsValid)
                    {
                        isOk = false;
                        break;
                    }
                }
            }
            return isOk;
        }

        /// <summary>
        /// Downloads and decodes at full resolution. Java IO and web errors yield null, while other
        /// exceptions reach the caller.
        /// </summary>
        public static Bitmap downloadImage(string url)
        {
            WebClient client = new WebClient();
            Bitmap bitmap = null;
            global::Android.Graphics.BitmapFactory.Options bmOptions = new global::Android.Graphics.BitmapFactory.Options();
            bmOptions.InSampleSize = 1;
            try
            {
                byte[] downloadData = client.DownloadData(url);
                Stream stream = new MemoryStream(downloadData);
                bitmap = global::Android.Graphics.BitmapFactory.DecodeStream(stream, null, bmOptions);
                stream.Close();
            }
            catch (Java.IO.IOException e)
            {
                e.PrintStackTrace();
            }
            catch (WebException e)
            {
            }
            return bitmap;
        }
        /// <summary>
        /// An Up action counts as the end of a tap, and the event is always passed on to the
        /// WebView.
        /// </summary>
        public void onMYTouch(object sender, View.TouchEventArgs e)
        {

            if (e.Event.Action == MotionEventActions.Up) HideNavOnMe();
            ((WebView)sender).OnTouchEvent(e.Event);

        }

        /// <summary>
        /// When an interstitial is loaded it is shown instead of leaving, so this method does not
        /// finish the activity in that case.
        /// </summary>
        public override void OnBackPressed()
        {
            if (adsGlobals.isAdLoaded)
            {
                if (adsGlobals.mInterstitialAd.IsLoaded)
                {
                    this.isFinishActivity = true;
                    adsGlobals.mInterstitialAd.Show();
                }
                else base.OnBackPressed();
            }
            else base.OnBackPressed();
        }
        public void finishme()
        {
            this.Finish();
        }
        /// <summary>
        /// An empty result, meaning no page is selected, leaves the WebView unchanged.
        /// </summary>
        public void LoadPage()
        {
            string data_tmp = BuildPageHtml(globals._epaper_glob.html);
            if (data_tmp != "")
            {
                webView1.LoadDataWithBaseURL(null, data_tmp, "text/html", "utf-8", null);
            }
        }
        public string BuildPageHtml(string html)
        {
            imagelinks = new List<string>();

            int Pagecount=1;
            int pageindex = 1;
            string defaultPads1 = "";
            string defaultPads2 = "";
            DateTime rdate = DateTime.Today;
            // Date spinner position 2 means today minus two days.
            rdate = rdate.AddDays(-sdate.SelectedItemPosition);
            pageindex = spage.SelectedItemPosition;
            if (pageindex == -1 )
            {
               return "";
            }
            Pagecount = pageindex + 1;

 /////// Main Newspaper check for image bodies 

            string pagename = spage.Adapter.GetItem(pageindex).ToString();
            // "Page 3" parses to 3; a failed parse sets Pagecount to 0. The page number plus the
            // paper's offset goes to getUrl.
            if (pagename.StartsWith("Page") )
            {
                int.TryParse(pagename.Replace("Page", "").Trim(), out Pagecount);
                 
                html = html.Replace("@javascript", getjavascript(globals._epaper_glob.codes, globals._epaper_glob.quality_codes ,globals.glog_error_page) + "\n" + globals._epaper_glob.image_error_javascript);

                foreach (string _code in globals._epaper_glob.codes)
                {
                    foreach (string _qulity in globals._epaper_glob.quality_codes)
                    {

                        string selected_city_code = "";
                        try
                        {
                            // A null city list or an out-of-range city index leaves the city code
                            // empty.
                            if (globals._epaper_glob.cities.Count > 0)
                            {
                                selected_city_code = globals._epaper_glob.cities[globals._epaper_glob_city_index].code;
                            }
                        }
                        catch { }

                        string imagelink = globals.getUrl(Pagecount + globals._epaper_glob.pageNumber_OffSet, _code, rdate, _qulity, selected_city_code);
                        imagelinks.Add(imagelink);
                        html = html.Replace("@PPPPPPPP", imagelink);
                        html = html.Replace("@" + _code + "-" + _qulity, imagelink);
                    }
                }

            }
            else
            {
/////// Suppliments  check for image bodies 
                if(globals._epaper_glob.suppliments != null)
                foreach (AppData.ePaper.Supliments _suppliment in globals._epaper_glob.suppliments)
                {
                    // Supplement entries are matched by name prefix, and "Name 2" parses to page 2
                    // once the name is removed.
                    if (pagename.StartsWith(_suppliment.suppliment_name))
                    {
                        html = html.Replace("@javascript", getjavascript( _suppliment.codes, _suppliment.quality_codes, globals.glog_error_page) + "\n" + globals._epaper_glob.image_error_javascript);

                        int.TryParse(pagename.Replace(_suppliment.suppliment_name, "").Trim(), out Pagecount);



                        foreach (string _code in _suppliment.codes)
                        {
                            foreach (string _qulity in _suppliment.quality_codes)
                            {
                                string selected_city_code = "";
                                if (globals._epaper_glob.cities.Count > 0)
                                {
                                    selected_city_code = globals._epaper_glob.cities[globals._epaper_glob_city_index].code;
                                }

                                string imagelink = globals.getUrl(Pagecount + _suppliment.pageNumber_OffSet, _code, rdate, _qulity, selected_city_code);
                                imagelinks.Add(imagelink);
                                html = html.Replace("@PPPPPPPP", imagelink);
                                html = html.Replace("@" + _code + "-" + _qulity, imagelink);
                            }

                        }
                    }
                }

            }
            // The page-level ad tokens always become empty strings.
            html = html.Replace("@ads1", globals._epaper_glob.ads1);
            html = html.Replace("@ads2", globals._epaper_glob.ads2);
            html = html.Replace("@ads3", globals._epaper_glob.ads3);
            html = html.Replace("@pads1", defaultPads1);
            html = html.Replace("@pads2", defaultPads2);
            return html;
        }

        public string getjavascript(List<string> codes, List<string>quality,string error_page)
        {
            string firstitem = "@" + codes[0] + "-" + quality[0];

            string javasrciptcode = "";
            string previous_item = firstitem;
            foreach (string _code in codes)
            {
                foreach (string _qulity in quality)
                {
                    string item = "@" + _code + "-" + _qulity;
                    if (firstitem != item)
                    {
                        if (javasrciptcode == "")
                        {
                            javasrciptcode = javasrciptcode + "if(this.src=='" + previous_item + "'){this.src='" + item + "';}\n";
                            previous_item = item;
                        }
                        else
                        {
                            javasrciptcode = javasrciptcode + "else if(this.src=='" + previous_item + "'){this.src='" + item + "';}\n";
                            previous_item = item;
                        }
                    }
                }
            }
            if (javasrciptcode == "")
            {
                javasrciptcode = javasrciptcode + "if(this.src=='" + previous_item + "'){this.src='" + error_page + "';}\n";

            }
            else
            {
                javasrciptcode = javasrciptcode + "else if(this.src=='" + previous_item + "'){this.src='" + error_page + "';}\n";
            }
            return javasrciptcode;
        }

        /// <summary>
        /// Builds 31 entries for 0 to 30 days back, so the position equals the day offset that
        /// BuildPageHtml and the download handlers subtract. Its handler reloads without the
        /// isSpinnerLoading check.
        /// </summary>
        public void LoadSpinnerDate()
        {
            ArrayList spinnerItems = new ArrayList();
            int chooseInt = 1;
            for (chooseInt = 0; chooseInt <= 30; chooseInt++)
            {
                switch (chooseInt)
                {
                    case 0:
                        spinnerItems.Add("Today " + DateTime.Today.AddDays(-chooseInt).ToString("dd MMM yyyy ddddd"));
                        break;
                    case 1:
                        spinnerItems.Add("Yesterday " + DateTime.Today.AddDays(-chooseInt).ToString("dd MMM yyyy ddddd"));
                        break;

                    default:
                        spinnerItems.Add(DateTime.Today.AddDays(-chooseInt).ToString("dd MMM yyyy ddddd"));
                        break;
                }
            }

            ArrayAdapter arrayAdapter = new ArrayAdapter(this, Resource.Layout.myspinnerlayout_small, spinnerItems);
            arrayAdapter.SetDropDownViewResource(Resource.Layout.myspinnerlayout_small_drop);
            sdate.Adapter = arrayAdapter;
            sdate.ItemSelected += delegate
            {
                LoadPage();
                HideNavOnMe();
            };
        }
        protected override void OnSaveInstanceState(Bundle outState)
        {
            // Saves the WebView state into the bundle that OnCreate restores from.
            webView1.SaveState(outState);
            base.OnSaveInstanceState(outState);
        }

        protected override void OnResume()
        {
            base.OnResume();
            HideNavOnMe();
        }

        public void HideNavOnMe()
        {
            try
            {
            }
            catch
            {

            }
        }
        /// <summary>
        /// Lists "Page 1" to maximumPagecount, then "name 1" to "name n" for each supplement;
        /// maximum 2 plus supplement "Mag" with 1 page gives Page 1, Page 2, Mag 1. The previous
        /// position is kept when it is still in range, and a negative position becomes 0.
        /// </summary>
        public void LoadSpinnerPage()
        {
            int paperpage = 0;
            try
            {
                paperpage = spage.SelectedItemPosition;
            }
            catch
            { }
            if (paperpage < 0)
            {
                paperpage = 0;
            } 
            ArrayList spinnerPageItems = new ArrayList();
            int value = 1;
            for (value = 1; value <= globals._epaper_glob.maximumPagecount; value++)
            {
                spinnerPageItems.Add("Page " + value.ToString());
            }

            if (globals._epaper_glob.suppliments != null)
            {
                foreach (AppData.ePaper.Supliments epsuppliments in globals._epaper_glob.suppliments)
                {
                    for (value = 1; value <= epsuppliments.maximumPagecount; value++)
                    {
                        spinnerPageItems.Add(epsuppliments.suppliment_name + " " + value.ToString());
                    }
                }
            }

            ArrayAdapter arrayAdapterPage = new ArrayAdapter(this, Resource.Layout.myspinnerlayout_small, spinnerPageItems);
            arrayAdapterPage.SetDropDownViewResource(Resource.Layout.myspinnerlayout_small_drop);
            isSpinnerLoading = true;
            spage.Adapter = arrayAdapterPage;
            try
            {
                if (spinnerPageItems.Count > paperpage)
                    spage.SetSelection(paperpage);

            }
            catch { }
            isSpinnerLoading = false;
        }
    }


}
