// Stands in for Mono.Android's Android.OS, Android.Net, Android.Graphics and Android.Runtime,
// and for the namespaces the app only imports (one empty placeholder type each).
using System;
using System.Diagnostics;
using System.IO;
using Stubs;

namespace Android.OS
{
    public enum BuildVersionCodes { Kitkat = 19, Lollipop = 21, M = 23, O = 26 }

    public class Bundle { }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => (BuildVersionCodes)Phone.Sdk;
        }
    }

    public static class SystemClock
    {
        static readonly Stopwatch sinceBoot = Stopwatch.StartNew();
        public static long ElapsedRealtime() => sinceBoot.ElapsedMilliseconds;
    }

    public static class Environment
    {
        public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(Path.Combine(Phone.DataFolder, "sdcard"));
    }
}

namespace Android.Net
{
    public class Uri
    {
        readonly string text;
        Uri(string text) { this.text = text; }
        public static Uri Parse(string uriString) => new Uri(uriString);
        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + file.AbsolutePath);
        public override string ToString() => text;
    }
}

namespace Android.Graphics
{
    public class Bitmap
    {
        /// <summary>
        /// Returns the source bitmap unscaled, unlike Android, which gives a bitmap of the
        /// requested width and height.
        /// </summary>
        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) => src;
    }

    public static class BitmapFactory
    {
        public class Options
        {
            public int InSampleSize;
        }

        /// <summary>
        /// Ignores the stream and options and always gives an empty bitmap, while Android decodes
        /// the data and returns null on failure.
        /// </summary>
        public static Bitmap DecodeStream(Stream stream, object outPadding, Options opts) => new Bitmap();
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable
    {
        public readonly string Name;
        public Drawable(string name) { Name = name; }
    }

    public class Icon
    {
        public static Icon CreateWithResource(Android.Content.Context context, int resId) => new Icon();
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public class GeneratedEnumAttribute : Attribute { }
}

namespace Android.Animation { class Placeholder { } }
namespace Android.Util { class Placeholder { } }
namespace Android.Preferences { class Placeholder { } }
namespace Android.Support.V4.Content { class Placeholder { } }
namespace Android.Support.V4.Content.Res { class Placeholder { } }
namespace Xamarin.Essentials { class Placeholder { } }
