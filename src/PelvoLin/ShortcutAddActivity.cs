/*
 * Lists the available epapers as buttons and lets the user pin a home-screen shortcut for one of
 * them. OnCreate picks a layout by OS version. loadPages then fills the linear layout, putting the
 * main epaper first and the rest after it, filtered by type and region. A button click stores its
 * paper in globals._epaper_glob and calls addShortcut. addShortcut builds a launch intent for
 * HomeActivity carrying the paper code, installs it by broadcast before Android O or through
 * ShortcutManager from O on, and then closes the activity.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;

namespace PelvoLin
{
    [Activity(Theme = "@style/AppTheme", Icon = "@drawable/Icon")]
    public class ShortcutAddActivity : Activity
    {
        /// <summary>
        /// Container that loadPages clears and addPaperButton appends to; both layouts must provide
        /// the linELayout1_Home id.
        /// </summary>
        LinearLayout ll;
        AppData apd;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Only Marshmallow and later get the toolbar layout with the flavor title and icon;
            // older versions use a plain layout with no action bar setup.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                SetContentView(Resource.Layout.activity_shortcut);
                Toolbar toolbar = FindViewById<Toolbar>(Resource.Id.toolbar_hone);
                SetActionBar(toolbar);
                AppFlavorClass.loadAppFlavor(this);
                ActionBar.Title = AppFlavorClass.actionBarTitle;
                ActionBar.SetIcon(GetDrawable(AppFlavorClass.actionBarIcon));
            }
            else
            {
                SetContentView(Resource.Layout.activity_shortcut_old);
            }
            ll = FindViewById<LinearLayout>(Resource.Id.linELayout1_Home);

            loadPages();
        }
        /// <summary>
        /// Rebuilds the button list from scratch; the outer catch swallows any exception, so a
        /// failure while reading or parsing leaves the list empty or partly filled.
        /// </summary>
        public void loadPages()
        {
            try
            {
                ll.RemoveAllViewsInLayout();
                apd = JsonConvert.DeserializeObject<AppData>(versionGlobals.getsaved_Settings());

                globals.glog_error_page = apd.thisAppData.errorpage;



                // First pass adds only the allowed paper whose code equals mainEpaperCode, so it
                // sits at the top; with an empty mainEpaperCode this pass adds nothing.
                foreach (AppData.ePaper _epaper in globals.apd.epapers)
                {
                    if (!AppFlavorClass.AllowedEpaperTypes.Contains(_epaper.PaperType))
                    {
                        continue;
                    }
                    try
                    {
                        if ((_epaper.paper_code == AppFlavorClass.mainEpaperCode) && AppFlavorClass.mainEpaperCode != "")
                        {

                            addPaperButton(_epaper);
                            break;
                        }
                    }
                    catch { }
                }
                // Second pass adds every other allowed paper and skips the main one so it is not
                // listed twice. When searchState is non-empty, only papers whose region contains
                // it are kept; a paper whose check throws, such as one with a null region, is
                // skipped.
                foreach (AppData.ePaper _epaper in globals.apd.epapers)
                {

                    if (!AppFlavorClass.AllowedEpaperTypes.Contains(_epaper.PaperType))
                    {
                        continue;
                    }
                    if (AppFlavorClass.mainEpaperCode != "")
                    {
                        try
                        {
                            if (_epaper.paper_code == AppFlavorClass.mainEpaperCode)
                            { continue; }
                        }
                        catch { continue; }
                    }
                    if (AppFlavorClass.searchState != "")
                    {

                        try
                        {
                            if (!_epaper.region.Contains(AppFlavorClass.searchState))
                            {
                                continue;
                            }
                        }
                        catch { continue; }
                    }
                    addPaperButton(_epaper);
                }
            }
            catch { }
        }
        /// <summary>
        /// Creates one full-width button with margins of 20 and 5 for a paper and appends it to ll;
        /// the tag holds the paper code.
        /// </summary>
        public void addPaperButton(AppData.ePaper _epaper)
        {
            Button button = new Button(this);
            // The SetTextAppearance overload that takes a context is the one available before
            // Marshmallow.
            if (Build.VERSION.SdkInt < BuildVersionCodes.M)
            {
                button.SetTextAppearance(this.ApplicationContext, Resource.Style.btnLink);
            }
            else
            {
                button.SetTextAppearance(Resource.Style.btnLink);
            }
            LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
            layoutParams.SetMargins(20, 5, 20, 5);
            button.LayoutParameters = layoutParams;

            button.Text = _epaper.paper_name.Replace("{", "\n{");


            // From Lollipop on, the button gets the flavor background and the button label instead
            // of paper_name. A '{' in either text starts a new line, so "Daily {Edition}" shows as
            // two lines.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
            {
                button.Background = GetDrawable(AppFlavorClass.mainButtonID);
                button.Text = _epaper.paper_button_label_name.Replace("{", "\n{");
            }


            button.Tag = _epaper.paper_code;

            // The click uses the same label rule as the displayed text, so the shortcut name
            // matches the button the user tapped.
            button.Click += (e, t) =>
            {
                globals._epaper_glob = _epaper;
                if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
                {
                    addShortcut(this, _epaper.paper_button_label_name, _epaper.paper_code);
                }
                else
                {
                    addShortcut(this, _epaper.paper_name, _epaper.paper_code);
                }

            };
            ll.AddView(button);
        }
        /// <summary>
        /// Async void method: the short await lets the click handler return before the shortcut is
        /// built. The final toast and Finish run whether or not the launcher accepts the request.
        /// </summary>
        private static async void addShortcut(Activity _this, string name, string paper_code)
        {

            _this.RunOnUiThread(() => Toast.MakeText(_this, "Creating shortcut. please wait for next message.", ToastLength.Short).Show());
            await Task.Delay(1);
            Intent shortcutIntent = new Intent(_this.ApplicationContext, typeof(HomeActivity));
            // ClearTop clears activities above an existing HomeActivity instance when the shortcut
            // is used; the paper code travels as an extra under the key set below.
            shortcutIntent.AddFlags(ActivityFlags.NewTask);
            shortcutIntent.AddFlags(ActivityFlags.ClearTop);
            shortcutIntent.SetAction(Intent.ActionMain);
            shortcutIntent.PutExtra("normeria12345_code", paper_code);

            int icon_id = AppFlavorClass.mainIconID;

            if (Build.VERSION.SdkInt < BuildVersionCodes.O)
            {
                Intent addIntent = new Intent();
                addIntent.PutExtra(Intent.ExtraShortcutIntent, shortcutIntent);
                addIntent.PutExtra(Intent.ExtraShortcutName, name);
                addIntent.PutExtra(Intent.ExtraShortcutIconResource, Intent.ShortcutIconResource.FromContext(_this.ApplicationContext, icon_id));
                // Asks the legacy launcher broadcast not to create a second shortcut with the same
                // name and intent.
                addIntent.PutExtra("duplicate", false);
                addIntent.SetAction("com.android.launcher.action.INSTALL_SHORTCUT");
                _this.ApplicationContext.SendBroadcast(addIntent);
            }
            else
            {
                Android.Content.PM.ShortcutManager mShortcutManager = (Android.Content.PM.ShortcutManager)_this.GetSystemService(Context.ShortcutService);
                // The shortcut id is a fixed prefix plus the paper code, so pinning the same paper
                // again reuses the same id.
                Android.Content.PM.ShortcutInfo.Builder mShortcutInfo = new Android.Content.PM.ShortcutInfo.Builder(_this, "kings-" + paper_code);
                mShortcutInfo.SetIntent(shortcutIntent);
                mShortcutInfo.SetShortLabel(name);
                Android.Graphics.Drawables.Icon icon = Android.Graphics.Drawables.Icon.CreateWithResource(_this.ApplicationContext, icon_id);
                mShortcutInfo.SetIcon(icon);
                mShortcutManager.RequestPinShortcut(mShortcutInfo.Build(), null);
            }
            _this.RunOnUiThread(() => Toast.MakeText(_this, "Shortcut Created. please check homescreen", ToastLength.Short).Show());
            _this.Finish();

        }
    }
}
