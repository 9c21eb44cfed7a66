/*
 * Shared static state and helpers. The loaded AppData, the selected paper and city index, the
 * error page and the home activity instance are kept here for other classes to read. getUrl turns
 * a paper's URL template into a page URL, and hasPage checks with a HEAD request whether that page
 * exists. Zip and Unzip convert strings to and from gzip bytes.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Support.V4.App;
using Android.Webkit;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace PelvoLin
{
    public static class globals
    {
        public static AppData apd;
        /// <summary>
        /// The paper in use; the short getUrl overload and HelloWebViewClient read it, so it must
        /// be set before they run.
        /// </summary>
        public static AppData.ePaper _epaper_glob;
        public static int _epaper_glob_city_index;
        public static String glog_error_page;

        public static HomeActivity _homeActivity_this;

        public static String getUrl(int _pageNo, String _code, DateTime dt, String quality, string city)
        {
            return getUrl(_pageNo, _code, dt, quality, city, globals._epaper_glob.paper_link, globals._epaper_glob.stringreplace);
        }
        /// <summary>
        /// Applies the rules in list order, so a later rule sees the output of earlier ones. DATE
        /// formats dt shifted by the offset in days. CODE, PAGE_NUMBER, QUALITY and CITY insert the
        /// matching argument, and any other type inserts an empty string. Example: the rules
        /// {P}|PAGE_NUMBER and {D}|DATE|d|1, with page 3 and dt on the 9th, turn {D}_{P} into 10_3.
        /// </summary>
        public static String getUrl(int _pageNo, String _code, DateTime dt, String quality, string city, string url_string, List<String> stringreplace)
        {
            foreach (var replacement in stringreplace)
            {
                // A rule with fewer than two parts throws here; the format and offset parts are
                // optional and stay empty when absent.
                string placeholder = replacement.Split("|")[0], valueType = replacement.Split("|")[1], format = "", offsetText = "", val = "";
                try { format = replacement.Split("|")[2]; } catch { }
                try { offsetText = replacement.Split("|")[3]; } catch { }
                switch (valueType)
                {
                    case "DATE":
                        int ofset = 0;
                        // A missing or non-numeric offset leaves 0, so the date is used as given.
                        try { int.TryParse(offsetText, out ofset); } catch { }
                        switch (format)
                        {
                            // d and m give the day or month without a leading zero (5, not 05);
                            // any other format goes to DateTime.ToString unchanged.
                            case "d":
                                int dd = 0;
                                int.TryParse(dt.AddDays(ofset).ToString("dd"), out dd);
                                val = dd.ToString("0");
                                break;
                            case "m":
                                int mm = 0;
                                int.TryParse(dt.AddDays(ofset).ToString("MM"), out mm);
                                val = mm.ToString("0");
                                break;
                            default:
                                val = dt.AddDays(ofset).ToString(format);
                                break;

                        }
                        break;
                    case "CODE":
                        val = _code;
                        break;
                    case "PAGE_NUMBER":
                        val = _pageNo.ToString();
                        break;
                    case "QUALITY":
                        val = quality;
                        break;
                    case "CITY":
                        val = city;
                        break;
                }
                url_string = url_string.Replace(placeholder, val);
            }
            return url_string;
        }

        /// <summary>
        /// Returns true only when the HEAD request answers 200 OK. Any exception, such as a timeout
        /// or an error status raised as WebException, returns false.
        /// </summary>
        public static async Task<bool> hasPage(String image_url)
        {
            bool returnval = true;
            try
            {
                HttpWebRequest webrequest = (HttpWebRequest)HttpWebRequest.Create(image_url);
                webrequest.Method = "HEAD";
                webrequest.Timeout = 5000;
                webrequest.Credentials = CredentialCache.DefaultCredentials;
                using (var response = await webrequest.GetResponseAsync() as HttpWebResponse)
                {
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        returnval = true;
                    }
                    else
                    {
                        returnval = false;
                    }
                }
            }
            catch
            {
                returnval = false;
            }
            return returnval;
        }

        /// <summary>
        /// Copies in 4096-byte chunks until Read returns 0.
        /// </summary>
        public static void CopyTo(Stream src, Stream dest)
        {
            byte[] bytes = new byte[4096];

            int cnt;

            while ((cnt = src.Read(bytes, 0, bytes.Length)) != 0)
            {
                dest.Write(bytes, 0, cnt);
            }
        }
        private static byte[] SALT = new byte[]
{
        0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,

};

        public static byte[] Zip(string str)
        {
            var bytes = Encoding.UTF8.GetBytes(str);

            using (var inputStream = new MemoryStream(bytes))
            {
                using (var gZipBuffer = new MemoryStream())
                {
                    // The GZipStream must be disposed before ToArray so that its final block and
                    // footer are written to the buffer.
                    using (var compressionStream = new GZipStream(gZipBuffer, CompressionMode.Compress))
                    {
                        CopyTo(inputStream, compressionStream);
                    }

                    return gZipBuffer.ToArray();
                }
            }
        }
        /// <summary>
        /// Reverses Zip: decompresses the gzip bytes and decodes the result as UTF-8.
        /// </summary>
        public static string Unzip(byte[] bytes)
        {
            using (var gZipBuffer = new MemoryStream(bytes))
            {
                using (var outputStream = new MemoryStream())
                {
                    using (var decompressionStream = new GZipStream(gZipBuffer, CompressionMode.Decompress))
                    {
                        CopyTo(decompressionStream, outputStream);
                    }
                    return Encoding.UTF8.GetString(outputStream.ToArray());
                }
            }
        }
    }
}
