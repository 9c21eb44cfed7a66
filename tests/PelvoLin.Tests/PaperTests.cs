/*
 * Exercises the paper screens. For an epaper it checks the date and page spinners, the image URL
 * with its fallback chain and the Prev and Next bounds. It also covers a paper without
 * supplements, the URL placeholder filler and the fallback JavaScript builder called directly, and
 * a web paper's rewritten links and history. The rest checks link papers sent to the browser,
 * downloading and sharing a page under the app's sdcard folder, and two network helpers. Page
 * builds the expected URL for Samachar's Kolkata edition from a day name and a file name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Xunit;

namespace PelvoLin.Tests
{
    public class PaperTests
    {
        static string Page(int daysBack, string codeQualityPage) =>
            "http://papers.example/samachar/kol/" + DateTime.Today.AddDays(-daysBack).ToString("ddd") + "/" + codeQualityPage + ".jpg";

        static string OpenSamachar() => Device.Start() + Device.Do("tap buttonLater", "tap Samachar");

        [Fact]
        public void EpaperShowsThePageOfTheChosenDateAndPage()
        {
            string screen = OpenSamachar();
            // The date spinner holds 31 days starting with "Today", and the page spinner holds 5
            // entries.
            Assert.Contains("Spinner #sDate \"Today " + DateTime.Today.ToString("dd MMM yyyy") + " " + DateTime.Today.ToString("dddd") + "\" (1 of 31)", screen);
            Assert.Contains("Spinner #sPage \"Page 1\" (1 of 5)", screen);
            Assert.Contains("| <html><body>[ad one]\n", screen);
            // Each failed load steps to the next source: code ab before cd, hq before lq, and then
            // the error page.
            Assert.Contains("| <img src=\"" + Page(0, "ab_hq_1") + "\" onerror=\"if(this.src=='" + Page(0, "ab_hq_1") + "'){this.src='" + Page(0, "ab_lq_1") + "';}\n"
                + "      | else if(this.src=='" + Page(0, "ab_lq_1") + "'){this.src='" + Page(0, "cd_hq_1") + "';}\n"
                + "      | else if(this.src=='" + Page(0, "cd_hq_1") + "'){this.src='" + Page(0, "cd_lq_1") + "';}\n"
                + "      | else if(this.src=='" + Page(0, "cd_lq_1") + "'){this.src='http://papers.example/error.html';}\n"
                + "      | \n      | this.onerror=null;\" />\n      | [ad two] </body></html>\n", screen);

            screen = Device.Do("select sDate 1");
            Assert.Contains("\"Yesterday ", screen);
            Assert.Contains("<img src=\"" + Page(1, "ab_hq_1") + "\"", screen);

            screen = Device.Do("select sPage 3");
            // Index 3 is the fourth entry, "Magazine 1", whose page number is 101, and it has only
            // one link, so its chain goes straight to the error page.
            Assert.Contains("Spinner #sPage \"Magazine 1\" (4 of 5)", screen);
            Assert.Contains("<img src=\"" + Page(1, "mag_hq_101") + "\" onerror=\"if(this.src=='" + Page(1, "mag_hq_101") + "'){this.src='http://papers.example/error.html';}\n", screen);

            screen = Device.Do("back");
            // Leaving the paper shows an interstitial ad before the home screen.
            Assert.Contains("interstitial ad shown: ca-app-pub-0000000000000002/0000000009", screen);
            Assert.StartsWith("== HomeActivity", screen);
        }

        [Fact]
        public void NextAndPrevStopAtBothEnds()
        {
            Assert.Contains("Button #buttonPrev \"Prev\" [disabled]", OpenSamachar());
            string screen = Device.Do("tap buttonNext");
            Assert.Contains("Spinner #sPage \"Page 2\" (2 of 5)", screen);
            Assert.Contains("Button #buttonPrev \"Prev\"\n", screen);
            screen = Device.Do("tap buttonPrev");
            Assert.Contains("Spinner #sPage \"Page 1\" (1 of 5)", screen);
            Assert.Contains("Button #buttonPrev \"Prev\" [disabled]", screen);

            // After the restart the date is today again, and Next from "Magazine 1" reaches the
            // last entry and disables Next.
            screen = Device.Do("select sPage 3", "tap buttonNext");
            Assert.Contains("Spinner #sPage \"Magazine 2\" (5 of 5)", screen);
            Assert.Contains("<img src=\"" + Page(0, "mag_hq_102") + "\"", screen);
            Assert.Contains("Button #buttonNext \"Next\" [disabled]", screen);
        }

        [Fact]
        public void PaperWithoutSupplementsOffersPagesOnlyWithItsOffsets()
        {
            string screen = Device.Start() + Device.Do("tap buttonLater", "tap Bartaman");
            DateTime day = DateTime.Today.AddDays(-1);
            Assert.Contains("Spinner #sPage \"Page 1\" (1 of 2)", screen);
            // Bartaman's first page is served as page3 under yesterday's day number, with today's
            // year and month in the path.
            Assert.Contains("<img src=\"http://papers.example/bartaman/" + DateTime.Today.Year + "/" + DateTime.Today.Month + "/" + day.Day + "/bt-hd/page3.jpg\"", screen);
        }

        [Fact]
        public void GetUrl2FillsEachPlaceholder()
        {
            var replace = new List<string> { "{d}|DATE|d", "{m}|DATE|m|30", "{date}|DATE|yyyy-MM-dd|-5", "{code}|CODE", "{page}|PAGE_NUMBER", "{q}|QUALITY", "{city}|CITY" };
            // Traced with 2026-03-05: {d} gives 5, {m} adds 30 days to reach 2026-04-04 and gives
            // 4, and {date} goes back 5 days to 2026-02-28. Code, page, quality and city are then
            // put in as given.
            Assert.Equal("x/5/4/2026-02-28/ab/7/hq/kol.jpg",
                globals.getUrl(7, "ab", new DateTime(2026, 3, 5), "hq", "kol", "x/{d}/{m}/{date}/{code}/{page}/{q}/{city}.jpg", replace));
        }

        [Fact]
        public void FallbackJavascriptGoesStraightToTheErrorPageForOneLink()
        {
            // With a single link there is one if, and it goes straight to the error page.
            Assert.Equal("if(this.src=='@a-x'){this.src='err.html';}\n",
                new PaperActivity().getjavascript(new List<string> { "a" }, new List<string> { "x" }, "err.html"));
        }

        [Fact]
        public void WebPaperRewritesItsLinksAndBackWalksTheHistory()
        {
            string screen = Device.Start() + Device.Do("tap buttonLater", "tap Sangbad");
            Assert.Contains("| <a href=\"http://news-portal.example/news/view/?id=101\">Front page</a>", screen);

            // Following the rewritten link adds a second history entry.
            screen = Device.Do("link http://news-portal.example/news/view/?id=101");
            Assert.Contains("(history 2 of 2)\n      | http://news-portal.example/news/view/?id=101\n", screen);

            // Back steps through the history first, showing an interstitial ad; from the first
            // entry it returns home.
            screen = Device.Do("back");
            Assert.StartsWith("== WebPageActivity", screen);
            Assert.Contains("(history 1 of 2)", screen);
            Assert.Contains("interstitial ad shown", screen);

            Assert.StartsWith("== HomeActivity", Device.Do("back"));
        }

        [Fact]
        public void LinkPapersGoToTheBrowser()
        {
            string screen = Device.Start() + Device.Do("tap buttonLater", "tap Kolkata Times", "tap Tripura Newspapers app");
            // Both a link paper and the app entry leave the app as VIEW intents.
            Assert.Contains("intent handed to another app: android.intent.action.VIEW data=http://kolkatatimes.example/today\n", screen);
            Assert.Contains("intent handed to another app: android.intent.action.VIEW data=https://play.google.com/store/apps/details?id=com.dorsalio.tripura.all.epapers\n", screen);
        }

        [Fact]
        public void DownloadSavesTheFirstLinkThatDownloadsOrSaysItFailed()
        {
            OpenSamachar();
            string screen = Device.Do("tap buttonDownload");
            string folder = Path.Combine(Device.DataFolder, "sdcard", "West Bengal Newspapers Saved Epapers", "samachar");
            string saved = Path.Combine(folder, DateTime.Today.ToString("dd_MM_yyyy") + "_Page_1.jpg");
            Assert.Contains("TextView #textViewText1 \"Download complete. \\nSaved in internal storage. \\n" + saved + "\"", screen);
            Assert.Equal(new[] { saved }, Directory.GetFiles(folder));
            // The saved bytes equal the stub's ab_lq_1.jpg, the second link in the chain, and the
            // file is named dd_MM_yyyy_Page_1.jpg.
            Assert.Equal(File.ReadAllBytes(Path.Combine(Device.ServerData, "samachar", "kol", DateTime.Today.ToString("ddd"), "ab_lq_1.jpg")), File.ReadAllBytes(saved));

            screen = Device.Do("tap buttonClose", "back", "tap Bartaman", "tap buttonDownload");
            // When no Bartaman link downloads, the dialog reports failure and hides Share.
            Assert.Contains("TextView #textViewText1 \"Download failed.\"", screen);
            Assert.Contains("Button #buttonShare \"Share\" [hidden]", screen);
        }

        [Fact]
        public void NetworkHelpersRefuseAWrongCertificateNameAndSurviveAFailedDownload()
        {
            // Start runs first, so the helpers below run against a started app and stub.
            Device.Start();
            Assert.False(new PaperActivity().MyRemoteCertificateValidationCallback(null, null, new X509Chain(), SslPolicyErrors.RemoteCertificateNameMismatch));
            // A missing file on the stub gives null rather than an exception.
            Assert.Null(PaperActivity.downloadImage("http://papers.example/missing.jpg"));
        }

        [Fact]
        public void ShareAsksForACropThenSendsThePage()
        {
            OpenSamachar();
            string temp = "file://" + Path.Combine(Device.DataFolder, "sdcard", "West Bengal Newspapers temp_share", "samachar" + DateTime.Today.ToString("dd_MM_yyyy") + "_Page_1.jpg");
            // Share first asks another app to crop a temporary copy of the page and return the
            // data.
            Assert.Contains("intent handed to another app: com.android.camera.action.CROP data=" + temp + " type=image/* crop=true return-data=True\n", Device.Do("tap buttonShare"));

            // A successful crop result sends that same temporary file with the app name and store
            // link, and the paper stays open.
            string screen = Device.Do("result ok");
            Assert.Contains("intent handed to another app: android.intent.action.SEND type=image/* android.intent.extra.TEXT=ALL West Bengal Newspaper's\\n\\nhttps://play.google.com/store/apps/details?id=com.dorsalio.westbengal.all android.intent.extra.STREAM=" + temp + "\n", screen);
            Assert.StartsWith("== PaperActivity", screen);
        }
    }
}
