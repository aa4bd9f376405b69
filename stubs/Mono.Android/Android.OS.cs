// Stand-in for Android.OS: bundles (named values), binders (the object a bound service hands to
// its connection), the build version (the stand-in plays Android 8.1, API 27).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;

namespace Android.OS
{
    public sealed partial class Bundle : IParcelable
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        internal void Put(string key, object value) => values[key] = value;

        public object Get(string key) => values.TryGetValue(key, out var value) ? value : null;

        T Get<T>(string key, T defaultValue) => values.TryGetValue(key, out var value) && value is T typed ? typed : defaultValue;

        /// <summary>
        /// Returns a snapshot of the keys, where Android's keySet is a live view of the bundle.
        /// </summary>
        public ICollection<string> KeySet() => values.Keys.ToList();

        public bool ContainsKey(string key) => values.ContainsKey(key);

        public void PutString(string key, string value) => Put(key, value);
        public void PutInt(string key, int value) => Put(key, value);
        public void PutBoolean(string key, bool value) => Put(key, value);
        public void PutParcelable(string key, IParcelable value) => Put(key, value);
        public string GetString(string key) => Get<string>(key, null);
        public int GetInt(string key) => Get(key, 0);
        public int GetInt(string key, int defaultValue) => Get(key, defaultValue);
        public bool GetBoolean(string key) => Get(key, false);
        public Java.Lang.Object GetParcelable(string key) => Get<object>(key, null) as Java.Lang.Object;
    }

    public partial interface IBinder : IJavaObject
    {
    }

    public partial class Binder : Java.Lang.Object, IBinder
    {
        public Binder()
        {
        }

    }

    public enum BuildVersionCodes
    {
        Kitkat = 19,
        Lollipop = 21,
        M = 23,
        N = 24,
        NMr1 = 25,
        O = 26,
        OMr1 = 27,
        P = 28,
        Q = 29,
    }

    public static partial class Build
    {
        /// <summary>
        /// A fixed string, not a device's build fingerprint.
        /// </summary>
        public static string Fingerprint => "stand-in/android/8.1.0";

        public static partial class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.OMr1;
        }
    }

}

namespace Android.Net
{
    /// <summary>A URI: file:, content:, mailto:, package:, http(s): as parsed text.</summary>
    public partial class Uri : Java.Lang.Object, Android.OS.IParcelable
    {
        readonly string text;

        Uri(string text)
        {
            this.text = text;
        }

        /// <summary>
        /// Null throws ArgumentNullException here, where Android's Uri.parse throws a
        /// NullPointerException.
        /// </summary>
        public static Uri Parse(string uriString) => uriString == null ? throw new ArgumentNullException(nameof(uriString)) : new Uri(uriString);

        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + file.AbsolutePath);

        public string Scheme
        {
            get
            {
                int colon = text.IndexOf(':');
                return colon > 0 ? text.Substring(0, colon) : null;
            }
        }

        public string Path
        {
            get
            {
                var rest = Scheme == null ? text : text.Substring(Scheme.Length + 1);
                if (rest.StartsWith("//"))
                {
                    int slash = rest.IndexOf('/', 2);
                    return slash < 0 ? "" : System.Uri.UnescapeDataString(rest.Substring(slash));
                }
                // An opaque URI such as a mailto: or package: one gives its decoded rest here,
                // where Android's getPath gives null.
                return System.Uri.UnescapeDataString(rest);
            }
        }

        /// <summary>The file the URI stands for (file: and content: both name files here).</summary>
        public string LocalPath => Scheme == null ? text : Path;

        public override string ToString() => text;

    }
}

namespace Android.Provider
{
    public static partial class Settings
    {
        public const string ActionApplicationDetailsSettings = "android.settings.APPLICATION_DETAILS_SETTINGS";
    }

    public static partial class MediaStore
    {
        public static partial class Images
        {
            public static partial class Media
            {
                /// <summary>The image file the URI names, as a bitmap of its size; Java's IOException when it can't be read.</summary>
                public static Android.Graphics.Bitmap GetBitmap(Android.Content.ContentResolver cr, Android.Net.Uri url)
                {
                    try
                    {
                        return Android.Graphics.BitmapFactory.DecodeFile(url.LocalPath);
                    }
                    catch (System.IO.IOException e)
                    {
                        throw new Java.IO.IOException(e.Message);
                    }
                }
            }
        }
    }
}
