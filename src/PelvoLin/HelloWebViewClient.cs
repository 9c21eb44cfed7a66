/*
 * Controls navigation inside the paper WebView. Links whose URL contains one of the allowed host
 * strings load in place. Other links are either fetched and shown in the same view or handed to
 * another app, depending on the current paper.
 */
using Android.Webkit;
using Android.Graphics;
using Android.Widget;
using Android.Content;

using System;
using Android.Net;

using System.Net.Http;
using System.Threading.Tasks;
using Android.Support.V4.Content.Res;
using Android.Views;

namespace PelvoLin
{
    public class HelloWebViewClient : WebViewClient
    {
        /// <summary>
        /// Comma-separated host fragments; an empty or blank value lets every link load in the
        /// WebView.
        /// </summary>
        public String allowed_host = "";
        bool clearHistory = false;
        /// <summary>
        /// Returning false lets the WebView load the URL itself; returning true means this method
        /// handled it. The match is a case-insensitive substring test on the whole URL: with
        /// allowed_host "abc,xyz", any URL containing "XYZ" counts as inside.
        /// </summary>
        public override bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request)
        {
            if (request.Url.ToString() != null)
            {
                bool isInSide = true;
                if (allowed_host.Trim() != "")
                {
                    string[] hostname = allowed_host.Split(",");
                    foreach (var host in hostname)
                    {
                        isInSide = (request.Url.ToString().ToLower().Contains(host.ToLower()) && host.Trim() != "");
                        if (isInSide)
                            break;
                    }
                }
                if (!isInSide)
                {
                    // For paper 0001 the outside page is downloaded and shown in this same view;
                    // for any other paper, an ACTION_VIEW intent opens it elsewhere.
                    if (globals._epaper_glob.paper_code == "0001")
                    {
                        loadWebPage(view, request.Url.ToString());
                        return true;
                    }
                    else
                    {
                        Android.Net.Uri uri = Android.Net.Uri.Parse(request.Url.ToString());
                        Intent launchIntent = new Intent(Intent.ActionView, uri);
                        view.Context.StartActivity(launchIntent);
                        return true;
                    }
                }
                else
                    return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Runs without the caller waiting. It fetches the page as a string and loads it as HTML
        /// with a null base URL, so relative links are not resolved against the fetched address. An
        /// HTTP failure leaves the view as it was.
        /// </summary>
        private async void loadWebPage(WebView webView1, string url)
        {
            try
            {
                using (HttpClient httpClient = new HttpClient())
                {
                    string fullString = await httpClient.GetStringAsync(url);
                    webView1.LoadDataWithBaseURL(null, fullString, "text/html", "utf-8", null);
                }
            }
            catch (HttpRequestException e)
            {
            }
        }

        public override void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error)
        {
        }

        public override void OnPageFinished(WebView view, string url)
        {
            if (clearHistory)
            {
                view.ClearHistory();
            }
        }
    }
}
