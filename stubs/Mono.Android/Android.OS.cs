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

        public Bundle(Bundle other)
        {
            foreach (var value in other.values)
            {
                values[value.Key] = value.Value;
            }
        }

        internal void Put(string key, object value) => values[key] = value;

        public object Get(string key) => values.TryGetValue(key, out var value) ? value : null;

        T Get<T>(string key, T defaultValue) => values.TryGetValue(key, out var value) && value is T typed ? typed : defaultValue;

        public ICollection<string> KeySet() => values.Keys.ToList();

        public bool ContainsKey(string key) => values.ContainsKey(key);

        public bool IsEmpty => values.Count == 0;

        public int Size() => values.Count;

        public void Remove(string key) => values.Remove(key);

        public void Clear() => values.Clear();

        public void PutString(string key, string value) => Put(key, value);
        public void PutInt(string key, int value) => Put(key, value);
        public void PutLong(string key, long value) => Put(key, value);
        public void PutBoolean(string key, bool value) => Put(key, value);
        public void PutDouble(string key, double value) => Put(key, value);
        public void PutFloat(string key, float value) => Put(key, value);
        public void PutStringArray(string key, string[] value) => Put(key, value);
        public void PutParcelable(string key, IParcelable value) => Put(key, value);
        public void PutBundle(string key, Bundle value) => Put(key, value);

        public string GetString(string key) => Get<string>(key, null);
        public string GetString(string key, string defaultValue) => Get(key, defaultValue);
        public int GetInt(string key) => Get(key, 0);
        public int GetInt(string key, int defaultValue) => Get(key, defaultValue);
        public long GetLong(string key) => Get(key, 0L);
        public long GetLong(string key, long defaultValue) => Get(key, defaultValue);
        public bool GetBoolean(string key) => Get(key, false);
        public bool GetBoolean(string key, bool defaultValue) => Get(key, defaultValue);
        public double GetDouble(string key) => Get(key, 0d);
        public double GetDouble(string key, double defaultValue) => Get(key, defaultValue);
        public float GetFloat(string key) => Get(key, 0f);
        public float GetFloat(string key, float defaultValue) => Get(key, defaultValue);
        public string[] GetStringArray(string key) => Get<string[]>(key, null);
        public Java.Lang.Object GetParcelable(string key) => Get<object>(key, null) as Java.Lang.Object;
        public Bundle GetBundle(string key) => Get<Bundle>(key, null);
    }

    public partial interface IBinder : IJavaObject
    {
    }

    public partial class Binder : Java.Lang.Object, IBinder
    {
        public Binder()
        {
        }

        protected Binder(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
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
        public static string Manufacturer => "stand-in";
        public static string Model => "stand-in";
        public static string Fingerprint => "stand-in/android/8.1.0";

        public static partial class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.OMr1;
            public static string Release => "8.1.0";
        }
    }

    public static partial class Environment
    {
        public static string DirectoryPictures => "Pictures";
        public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(System.IO.Path.Combine(Android.Content.Context.DataDirectory, "external"));
    }

    public static partial class SystemClock
    {
        public static long ElapsedRealtime() => System.Environment.TickCount64;

        public static long UptimeMillis() => System.Environment.TickCount64;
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
                return System.Uri.UnescapeDataString(rest);
            }
        }

        /// <summary>The file the URI stands for (file: and content: both name files here).</summary>
        public string LocalPath => Scheme == null ? text : Path;

        public string LastPathSegment => Path?.Split('/').LastOrDefault(s => s.Length > 0);

        public override string ToString() => text;

        public override bool Equals(object obj) => obj is Uri other && other.text == text;

        public override int GetHashCode() => text.GetHashCode();
    }
}

namespace Android.Provider
{
    public static partial class Settings
    {
        public const string ActionApplicationDetailsSettings = "android.settings.APPLICATION_DETAILS_SETTINGS";
        public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";
        public const string ActionBluetoothSettings = "android.settings.BLUETOOTH_SETTINGS";
    }

    public static partial class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";

        public static partial class Images
        {
            public static partial class Media
            {
                public static Android.Net.Uri ExternalContentUri => Android.Net.Uri.Parse("content://media/external/images/media");

                /// <summary>The image file the URI names, as a bitmap of its size.</summary>
                public static Android.Graphics.Bitmap GetBitmap(Android.Content.ContentResolver cr, Android.Net.Uri url) =>
                    Android.Graphics.BitmapFactory.DecodeFile(url.LocalPath);
            }
        }
    }

    public static partial class Telephony
    {
    }
}
