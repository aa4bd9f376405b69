// Stand-in for the rest of Android.App: the application's lifecycle, the framework fragment base,
// notifications (shown as `notification:` lines), and what other apps do with an intent that names
// no class of this app (shown as `system:` lines; the image picker answers with the file the host's
// `pick` command names).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    public partial class Application
    {
        public virtual void OnCreate()
        {
        }

    }

    /// <summary>The framework's fragment (only its overridable members; nothing here adds one to an activity).</summary>
    public partial class Fragment : Java.Lang.Object
    {
        public Fragment()
        {
        }

        public virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;

    }

    public partial class Notification : Java.Lang.Object
    {
        public string Title { get; internal set; }
        public string Text { get; internal set; }

        public partial class Builder : Java.Lang.Object
        {
            readonly Notification notification = new Notification();

            public Builder(Context context, string channelId)
            {
            }

            public Builder SetContentTitle(string title)
            {
                notification.Title = title;
                return this;
            }

            public Builder SetContentText(string text)
            {
                notification.Text = text;
                return this;
            }

            public Builder SetSmallIcon(int icon) => this;

            public Builder SetOngoing(bool ongoing) => this;

            public Notification Build() => notification;
        }
    }

    public partial class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
        }

        public string Id { get; }
        public string Name { get; }
    }

    public enum NotificationImportance
    {
        None = 0,
        Min = 1,
        Low = 2,
        Default = 3,
        High = 4,
    }

    /// <summary>Each notification shown is a `notification: TITLE: TEXT` line on the next screen.</summary>
    public partial class NotificationManager : Java.Lang.Object
    {
        public void Notify(int id, Notification notification)
        {
            Overlays.Message($"notification: {notification.Title}: {notification.Text}");
        }

        public void CreateNotificationChannel(NotificationChannel channel)
        {
        }
    }

    /// <summary>
    /// The other apps of the phone: mail, share, browser, settings and the image picker. Each
    /// intent they get is printed as a `system:` line; the picker waits for the host's `pick`.
    /// </summary>
    public static partial class SystemIntents
    {
        static (Activity activity, Android.Support.V4.App.Fragment fragment, int requestCode)? picker;

        internal static void Handle(Intent intent, Activity from, Android.Support.V4.App.Fragment fragment, int requestCode)
        {
            var target = intent;
            if (intent.Action == Intent.ActionChooser && intent.ExtraValues.TryGetValue(Intent.ExtraIntent, out var inner) && inner is Intent chosen)
            {
                target = chosen;
            }
            Overlays.Message("system: " + Describe(target));
            bool picksImage = (target.Action == Intent.ActionGetContent || target.Action == Intent.ActionPick)
                && (target.Type ?? "").StartsWith("image");
            if (picksImage && requestCode >= 0)
            {
                picker = (from, fragment, requestCode);
            }
            else if (requestCode >= 0)
            {
                Looper.MainLooper.Enqueue(() => Activity.DeliverResult(from, fragment, requestCode, Result.Canceled, null));
            }
        }

        /// <summary>The picker's answer: the file, as the picked image (false when no picker is open).</summary>
        public static bool Pick(string path)
        {
            if (picker == null)
            {
                return false;
            }
            var (activity, fragment, requestCode) = picker.Value;
            picker = null;
            var data = new Intent { Data = Android.Net.Uri.Parse("file://" + System.IO.Path.GetFullPath(path)) };
            Looper.MainLooper.Enqueue(() => Activity.DeliverResult(activity, fragment, requestCode, Result.Ok, data));
            return true;
        }

        /// <summary>ACTION data=... type=... and the extras (their android.intent.extra. prefix dropped).</summary>
        public static string Describe(Intent intent)
        {
            var parts = new List<string> { intent.Action ?? "(no action)" };
            if (intent.Data != null)
            {
                parts.Add($"data={intent.Data}");
            }
            if (intent.Type != null)
            {
                parts.Add($"type={intent.Type}");
            }
            foreach (var extra in intent.ExtraValues)
            {
                var name = extra.Key.StartsWith("android.intent.extra.") ? extra.Key.Substring(21) : extra.Key;
                var value = extra.Value switch
                {
                    string[] texts => "[" + string.Join(", ", texts) + "]",
                    string text => $"\"{text.Replace("\n", "\\n")}\"",
                    _ => extra.Value?.ToString(),
                };
                parts.Add($"{name}={value}");
            }
            return string.Join(" ", parts);
        }
    }
}
