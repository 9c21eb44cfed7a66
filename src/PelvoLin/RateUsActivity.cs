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
        private Button button1;
        private Button button2;
        private Button button3;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.rate_us);

            button1 = FindViewById<Button>(Resource.Id.buttonOK);
            button2 = FindViewById<Button>(Resource.Id.buttonShare);
            button3 = FindViewById<Button>(Resource.Id.buttonLater);
            button1.Click += (e, t) =>
            {
                Android.Net.Uri uri = Android.Net.Uri.Parse("https://play.google.com/store/apps/details?id=" + ApplicationContext.PackageName);
                Intent intent = new Intent(Intent.ActionView, uri);
                StartActivity(intent);
            };
            button2.Click += (e, t) =>
            {
                Intent shareIntent = new Intent(Android.Content.Intent.ActionSend);
                shareIntent.SetType("text/plain");
                var str = "Hey! check out this awesome newspaper app \n" + ApplicationInfo.LoadLabel(PackageManager) + " \nhttps://play.google.com/store/apps/details?id=" + this.ApplicationContext.PackageName;
                shareIntent.PutExtra(Intent.ExtraSubject, ApplicationInfo.LoadLabel(PackageManager));
                shareIntent.PutExtra(Intent.ExtraText, str);
                StartActivity(Intent.CreateChooser(shareIntent, "Share via"));
            };
            button3.Click += (e, t) =>
            {
                Finish();
            };
        }
    }
}
