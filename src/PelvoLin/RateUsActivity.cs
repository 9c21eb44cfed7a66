/*
 * Shows a dialog-style prompt with three buttons, all wired in OnCreate after the layout is set.
 * One opens the app's store page through a view intent, one shares a text message naming the app
 * and its store page through the system chooser, and one closes the dialog.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using System;

namespace PelvoLin
{
    [Activity(Label = "Rate Us", Theme = "@android:style/Theme.DeviceDefault.Dialog")]
    public class RateUsActivity : Activity
    {
        private Button buttonRate;
        private Button buttonShare;
        private Button buttonLater;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.rate_us);

            // The rate button is looked up under the buttonOK id, so the rate_us layout must keep
            // that id for it.
            buttonRate = FindViewById<Button>(Resource.Id.buttonOK);
            buttonShare = FindViewById<Button>(Resource.Id.buttonShare);
            buttonLater = FindViewById<Button>(Resource.Id.buttonLater);
            buttonRate.Click += (e, t) =>
            {
                Android.Net.Uri uri = Android.Net.Uri.Parse("https://play.google.com/store/apps/details?id=" + ApplicationContext.PackageName);
                Intent intent = new Intent(Intent.ActionView, uri);
                StartActivity(intent);
            };
            buttonShare.Click += (e, t) =>
            {
                Intent shareIntent = new Intent(Android.Content.Intent.ActionSend);
                shareIntent.SetType("text/plain");
                // The app label is read from the package manager at click time and used both in
                // the message body and as the subject.
                var str = "Hey! check out this awesome newspaper app \n" + ApplicationInfo.LoadLabel(PackageManager) + " \nhttps://play.google.com/store/apps/details?id=" + this.ApplicationContext.PackageName;
                shareIntent.PutExtra(Intent.ExtraSubject, ApplicationInfo.LoadLabel(PackageManager));
                shareIntent.PutExtra(Intent.ExtraText, str);
                StartActivity(Intent.CreateChooser(shareIntent, "Share via"));
            };
            buttonLater.Click += (e, t) =>
            {
                Finish();
            };
        }
    }
}
