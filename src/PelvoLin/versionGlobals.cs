/*
 * Caches a JSON settings string and its version string in the app's shared preferences.
 * loadWebPage first fetches the remote version, and downloads the JSON only when forced, when
 * nothing is cached, or when the cached version differs. It then stores both strings and calls the
 * activity's loadPages. getsaved_Settings returns the cached JSON, or an empty string when none is
 * stored.
 */
using Android.App;
using Android.Content;
using System;
using System.Net.Http;

namespace PelvoLin
{
    public static class versionGlobals
    {
        public static String getsaved_Settings()
        {
            ISharedPreferences prefs = Application.Context.GetSharedPreferences(AppFlavorClass.SharedPreferancesName, FileCreationMode.Private);
            return prefs.GetString("JSON_File_Settings", "");
        }

        public static async void loadWebPage(bool isForced, HomeActivity homeActivity)
        {
            try
            {
                using (HttpClient httpClient = new HttpClient())
                {
                    String version = await httpClient.GetStringAsync(AppFlavorClass.UrlVersionNumber);
                    ISharedPreferences prefs = Application.Context.GetSharedPreferences(AppFlavorClass.SharedPreferancesName, FileCreationMode.Private);
                    // Example: with version "4" cached, "4" fetched, a non-empty cache and no
                    // forcing, nothing is downloaded and loadPages is not called.
                    if (isForced || getsaved_Settings() == "" || prefs.GetString("JSON_File_Version", "") != version)
                    {
                        String fullString = await httpClient.GetStringAsync(AppFlavorClass.UrlJSON);
                        ISharedPreferencesEditor edit = prefs.Edit();
                        edit.PutString("JSON_File_Settings", fullString);
                        edit.PutString("JSON_File_Version", version);
                        edit.Commit();
                        homeActivity.loadPages();
                    }
                }
            }
            catch (Exception e)
            {
            }
        }
    }
}
