/*
 * Plain data containers for the app's configuration. AppData holds one AppDataAll, with app-wide
 * HTML, the error page, banner and interstitial switches and ad strings, plus the list of ePaper
 * entries. Each ePaper describes one paper: its page-URL template and replacement rules, city and
 * supplement editions, paging limits, ad switches and whether it is shown in the app. None of the
 * classes has behavior, and other code reads the fields directly; for example, globals.getUrl
 * reads paper_link and stringreplace.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace PelvoLin
{
    public class AppData
    {
        /// <summary>
        /// App-wide settings; ePaper repeats several of these fields (html, isBanners,
        /// isIntertitials, ads1 to pads2) at paper level.
        /// </summary>
        public AppDataAll thisAppData;
        public List<ePaper> epapers;

        public class AppDataAll
        {
            public String html;
            public bool isBanners;
            public bool isIntertitials;
            public bool isIntertitialOnPaperClose;
            public String ads1;
            public String ads2;
            public String ads3;
            public String pads1;
            public String pads2;
            public String errorpage;
            public int main_page_banner_ad_frequecy;
            public bool show_interstitial_onclose;
            public bool enable_notification;
        }


        public class ePaper
        {
            public String paper_code;
            public String paper_variable_name;
            public String paper_name;
            public String paper_button_label_name;
            public String paper_button_label_img;
            public String paper_link;
            public String language;
            public String region;
            public String city;
            public List<String> codes;
            public List<String> quality_codes;
            /// <summary>
            /// Rules that globals.getUrl applies to paper_link, each written as
            /// placeholder|type|format|dayOffset; getUrl documents how each type is filled.
            /// </summary>
            public List<String> stringreplace;
            /// <summary>
            /// One city edition of the paper, with its own code and its own paging limits next to
            /// the paper-level pageNumber_OffSet and maximumPagecount.
            /// </summary>
            public class Cities
            {
                public String paper_code;
                public String city_name;
                public String city_label;
                public String code;
                public int pageNumber_OffSet;
                public int maximumPagecount;
            }
            public String image_error_javascript;
            public List<Cities> cities;

            /// <summary>
            /// An extra edition, used by both suppliments and alternatelinks, with its own codes,
            /// quality codes, day list and paging limits.
            /// </summary>
            public class Supliments
            {
                public String suppliment_name;
                public String suppliment_label;
                public List<String> codes;
                public List<int> days;
                public List<String> quality_codes;
                public int pageNumber_OffSet;
                public int maximumPagecount;

            }

            public List<Supliments> suppliments;

            public String PaperType;
            public int pageNumber_OffSet;
            public int maximumPagecount;

            public String html;

            public bool isBanners;
            public bool isIntertitials;
            public bool isIntertitialOnPaperClose;
            public String ads1;
            public String ads2;
            public String ads3;
            public String pads1;
            public String pads2;
            public class AlternateStaticPageLinks
            {
                public DateTime dateOfLink;
                public List<String> stringreplace;
            }
            public List<Supliments> alternatelinks;
            public String web_view_link;
            public String allowed_domains;
            public bool hidePaperInApp;
            public int maxDaysToShow;
            public int paper_upload_hour;
            public int paper_upload_late_days;
            public string notification_type;
        }
    }
}
