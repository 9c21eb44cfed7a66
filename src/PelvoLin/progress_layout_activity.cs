/*
 * Downloads the current epaper page image to external storage in a dialog that cannot be dismissed
 * by touch or back, and can hand a copy to a crop activity and then to the share sheet. OnCreate
 * wires the close and share buttons and starts download_current_page. That method tries each
 * candidate image link until one is saved or already present, then either shares the page or
 * reports the saved path. share_this copies the saved file into a temporary folder and launches
 * the crop intent; OnActivityResult turns the crop result into a send intent for that copy.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Nio.Channels;

namespace PelvoLin
{
    [Activity(Label = "Downloading", Theme = "@android:style/Theme.Holo.Dialog")]
    public class progress_layout_activity : Activity
    {
        private Button buttonShare;
        private Button buttonClose;
        LinearLayout linearLayout1;
        ProgressBar progressBar1;
        TextView textView1;
        /// <summary>
        /// Set by download_current_page and read by share_this and OnActivityResult: file is the
        /// saved page, file_temp its shareable copy inside dir_temp.
        /// </summary>
        Java.IO.File dir_temp = null;
        Java.IO.File file = null;
        Java.IO.File file_temp = null;

        private int PIC_CROP = 0;
        private int PIC_CROP2 = 0;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.progress_layout);
            // Together with the empty OnBackPressed, this keeps the dialog open until a button or
            // the share flow finishes it.
            SetFinishOnTouchOutside(false);
            buttonShare = FindViewById<Button>(Resource.Id.buttonShare);
            buttonClose = FindViewById<Button>(Resource.Id.buttonClose);
            linearLayout1 = FindViewById<LinearLayout>(Resource.Id.linearLayout1);
            progressBar1 = FindViewById<ProgressBar>(Resource.Id.progressBar1);
            textView1 = FindViewById<TextView>(Resource.Id.textViewText1);
            AppFlavorClass.loadAppFlavor(this);
            buttonClose.Click += delegate
            {
                this.Finish();
            };

            buttonShare.Click += delegate
            {
                share_this();

            };
            download_current_page();
        }

        public override void OnBackPressed()
        { }
        async void download_current_page()
        {

            // Stays 0 only if no link downloaded and no saved file already existed.
            int downloaded = 0;
            Java.IO.File sdCard = Android.OS.Environment.ExternalStorageDirectory;
            System.DateTime dt = DateTime.Today;

            try
            {

                // If the paper date cannot be read, today's date is kept.
                dt = globals_filedownload.paper_date;


            }
            catch { }

            // Saved pages go on external storage in a folder named from the flavor's short label
            // and the paper's variable name; Mkdirs creates any missing parents.
            Java.IO.File dir = new Java.IO.File(sdCard.AbsolutePath + "/" + AppFlavorClass.applicationShortLabel + " Saved Epapers/" + globals._epaper_glob.paper_variable_name + "/");
            dir.Mkdirs();
            file = null;
            dir_temp = new Java.IO.File(sdCard.AbsolutePath + "/" + AppFlavorClass.applicationShortLabel + " temp_share/");
            if (dir_temp.Exists())
            {
                dir_temp.Delete();
            }
            await Task.Delay(1000);



            file_temp = null;
            foreach (string imageurl_ in globals_filedownload.imagelinks)
            {
                // Every link maps to the same name apart from its extension: the date and page
                // text with dashes and spaces turned into underscores, plus the last four URL
                // characters. For page text "Page 3" and a link ending ".jpg", the name ends
                // "_Page_3.jpg", so the links act as alternatives for one page.
                file = new Java.IO.File(dir, ((dt.ToString("dd-MM-yyyy") + "_" + globals_filedownload.page_spinner_text).Replace("-", "_")).Replace(" ", "_") + (imageurl_.Substring(imageurl_.Length - 4, 4)));
                file_temp = new Java.IO.File(dir_temp, ((globals._epaper_glob.paper_variable_name + dt.ToString("dd-MM-yyyy") + "_" + globals_filedownload.page_spinner_text).Replace("-", "_")).Replace(" ", "_") + (imageurl_.Substring(imageurl_.Length - 4, 4)));
                // An existing file counts as done without downloading; a failed download deletes
                // the partial file and the loop tries the next link.
                if (!file.Exists())
                {
                    try
                    {
                        WebClient client = new WebClient();

                        await client.DownloadFileTaskAsync(imageurl_, file.AbsolutePath);
                        downloaded += 1;
                        break;
                    }
                    catch { file.Delete(); }
                }
                else
                {
                    downloaded = 1;
                    break;
                }
            }
            if (downloaded == 0)
            {
                textView1.Text = "Download failed.";
                buttonShare.Visibility = ViewStates.Gone;
                progressBar1.Visibility = ViewStates.Gone;
                linearLayout1.Visibility = ViewStates.Visible;
            }
            else
            {
                if (globals_filedownload.isShare)
                {
                    share_this();
                }
                else
                {
                    // The storage prefixes are stripped so the message shows the path from the
                    // storage root.
                    textView1.Text = "Download complete. \nSaved in internal storage. \n" + file.Path.Replace("/storage/emulated/0/", "").Replace("/storage/emulated/1/", "");
                    progressBar1.Visibility = ViewStates.Gone;
                    linearLayout1.Visibility = ViewStates.Visible;
                }
            }
        }
        /// <summary>
        /// Requires file to hold a saved page, since the copy runs outside the try. The crop action
        /// then works on the copy, and a toast is shown if no app handles the crop.
        /// </summary>
        public void share_this()
        {
            dir_temp.Mkdirs();
            copy(file, file_temp);
            try
            {
                Intent cropIntent = new Intent("com.android.camera.action.CROP");
                cropIntent.SetDataAndType(Android.Net.Uri.FromFile(file_temp), "image/*");
                cropIntent.PutExtra("crop", "true");
                cropIntent.PutExtra("return-data", true);
                StartActivityForResult(cropIntent, PIC_CROP);
            }
            catch (ActivityNotFoundException anfe)
            {
                string errorMessage = "Whoops - your device doesn't support the crop action!";
                Toast toast = Toast.MakeText(this, errorMessage, ToastLength.Short);
                toast.Show();
            }
        }
        /// <summary>
        /// Transfers the whole source into the destination through file channels, overwriting the
        /// destination; the streams are closed only if the transfer returns normally.
        /// </summary>
        public void copy(Java.IO.File src, Java.IO.File dst)
        {
            var inStream = new Java.IO.FileInputStream(src);
            var outStream = new Java.IO.FileOutputStream(dst);
            FileChannel inChannel = inStream.Channel;
            FileChannel outChannel = outStream.Channel;
            inChannel.TransferTo(0, inChannel.Size(), outChannel);
            inStream.Close();
            outStream.Close();
        }
        /// <summary>
        /// A crop result with data leads to a send intent carrying the app label, a store link and
        /// the cropped copy as an image stream; the PIC_CROP2 check finishes the activity.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (requestCode == PIC_CROP)
            {
                if (data != null)
                {

                    var send = new Intent(Intent.ActionSend);

                    send.PutExtra(Intent.ExtraText, AppFlavorClass.applitionLabel + "\n\nhttps://play.google.com/store/apps/details?id=" + this.ApplicationContext.PackageName);

                    // set it to accept all image types
                    send.SetType("image/*");

                    // set our image as URI to PutExtra as stream
                    send.PutExtra(Intent.ExtraStream, Android.Net.Uri.FromFile(file_temp));

                    this.StartActivityForResult(send, PIC_CROP2);
                }
            }
            if (requestCode == PIC_CROP2)
            {
                this.Finish();
            }
        }
    }
}
