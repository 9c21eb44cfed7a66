/*
 * Holds shared static state with no initial values, so the list is null until some code assigns
 * one.
 */
using System;
using System.Collections.Generic;

namespace PelvoLin
{
    public static class globals_filedownload
    {
        public static List<string> imagelinks;
        public static DateTime paper_date;
        public static bool isShare;
        public static string page_spinner_text;
    }
}
