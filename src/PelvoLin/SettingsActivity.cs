/*
 * Shows a dialog for the notification setting. OnCreate mirrors the shared settings object's
 * notification flag on a switch. The save button writes the switch state back into that object,
 * stores the whole object as JSON in shared preferences and closes the dialog.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Newtonsoft.Json;

namespace PelvoLin
{
    [Activity(Label = "Settings", Theme = "@android:style/Theme.DeviceDefault.Dialog")]
    public class SettingsActivity : Activity
    {
        private Button buttonClose;
        private Button buttonSave;
        private Switch switch1;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.settings);

            AppFlavorClass.loadAppFlavor(this);
            buttonClose = FindViewById<Button>(Resource.Id.buttonOK);
            buttonSave = FindViewById<Button>(Resource.Id.buttonShare);

            switch1 = FindViewById<Switch>(Resource.Id.switch1);

            switch1.Checked = AppFlavorClass.mySettings.notification;


            buttonClose.Click += (e, t) => this.Finish();
            buttonSave.Click += (e, t) =>
            {
                ISharedPreferences prefs = Application.Context.GetSharedPreferences(AppFlavorClass.SharedPreferancesName, FileCreationMode.Private);
                ISharedPreferencesEditor editor = prefs.Edit();

                AppFlavorClass.mySettings.notification = switch1.Checked;

                // The full settings object is serialized under the SETTING key, not just the flag,
                // so every other field of mySettings is saved as it stands in memory.
                editor.PutString("SETTING", JsonConvert.SerializeObject(AppFlavorClass.mySettings));

                // Commit writes synchronously, so the value is stored before Finish closes the
                // dialog.
                editor.Commit();
                this.Finish();
            };
        }
    }
}
