// Stand-in for Android.Content: the context's services (strings, resources, system services,
// services started and bound, shared preferences kept as files in the data folder), the rest of
// Intent (class, data, type, flags), the component attributes and the dialog interfaces.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;

namespace Android.Content
{
    [Flags]
    public enum Bind
    {
        None = 0,
        AutoCreate = 1,
    }

    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 1,
        GrantWriteUriPermission = 2,
        NoHistory = 0x40000000,
        SingleTop = 0x20000000,
        NewTask = 0x10000000,
        ClearTop = 0x04000000,
        ClearTask = 0x00008000,
    }

    public enum IntentFilterPriority
    {
        LowPriority = -1000,
        HighPriority = 1000,
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed partial class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; } = true;
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public sealed partial class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; }
        public int Priority { get; set; }
    }

    public partial class ComponentName : Java.Lang.Object
    {
        public ComponentName(Context context, Type type)
        {
            PackageName = context?.PackageName;
            ClassName = type.FullName;
        }

        public string PackageName { get; }
        public string ClassName { get; }
    }

    public partial interface IServiceConnection : IJavaObject
    {
        void OnServiceConnected(ComponentName name, IBinder service);
        void OnServiceDisconnected(ComponentName name);
    }

    public partial interface IDialogInterface : IJavaObject
    {
        void Dismiss();
    }

    public partial interface IDialogInterfaceOnShowListener : IJavaObject
    {
        void OnShow(IDialogInterface dialog);
    }

    public partial class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; }
    }

    public enum DialogButtonType
    {
        Positive = -1,
        Negative = -2,
        Neutral = -3,
    }

    public static partial class DialogInterface
    {
        public const int ButtonPositive = -1;
        public const int ButtonNegative = -2;
        public const int ButtonNeutral = -3;
    }

    public partial interface ISharedPreferences : IJavaObject
    {
        ISharedPreferencesEditor Edit();
        int GetInt(string key, int defValue);
    }

    public partial interface ISharedPreferencesEditor : IJavaObject
    {
        bool Commit();
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor Remove(string key);
    }

    /// <summary>Preferences kept in DATA/shared_prefs/NAME.xml, as Android keeps them.</summary>
    public partial class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        static readonly Dictionary<string, SharedPreferences> opened = new Dictionary<string, SharedPreferences>();
        readonly string file;
        readonly Dictionary<string, int> values = new Dictionary<string, int>();

        SharedPreferences(string file)
        {
            this.file = file;
            if (System.IO.File.Exists(file))
            {
                // Only <int> entries are read. A preference of another type in a file Android
                // wrote (string, boolean, long, float or string set) is dropped here. Because
                // Write serializes only these ints, the next commit rewrites the file without that
                // preference.
                foreach (var element in XDocument.Load(file).Root.Elements("int"))
                {
                    values[(string)element.Attribute("name")] = (int)element.Attribute("value");
                }
            }
        }

        public static SharedPreferences Open(string name)
        {
            lock (opened)
            {
                var file = System.IO.Path.Combine(Context.DataDirectory, "shared_prefs", name + ".xml");
                if (!opened.TryGetValue(file, out var preferences))
                {
                    opened[file] = preferences = new SharedPreferences(file);
                }
                return preferences;
            }
        }

        public int GetInt(string key, int defValue)
        {
            lock (values)
            {
                return values.TryGetValue(key, out var value) ? value : defValue;
            }
        }

        public ISharedPreferencesEditor Edit() => new Editor(this);

        void Write(Dictionary<string, int> changes, HashSet<string> removed)
        {
            lock (values)
            {
                foreach (var key in removed)
                {
                    values.Remove(key);
                }
                foreach (var change in changes)
                {
                    values[change.Key] = change.Value;
                }
                var root = new XElement("map", values.Select(v => new XElement("int", new XAttribute("name", v.Key), new XAttribute("value", v.Value))));
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(file));
                new XDocument(root).Save(file);
            }
        }

        class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly SharedPreferences preferences;
            readonly Dictionary<string, int> changes = new Dictionary<string, int>();
            readonly HashSet<string> removed = new HashSet<string>();

            public Editor(SharedPreferences preferences)
            {
                this.preferences = preferences;
            }

            public ISharedPreferencesEditor PutInt(string key, int value)
            {
                removed.Remove(key);
                changes[key] = value;
                return this;
            }

            public ISharedPreferencesEditor Remove(string key)
            {
                changes.Remove(key);
                removed.Add(key);
                return this;
            }

            public bool Commit()
            {
                preferences.Write(changes, removed);
                // Android's Commit returns false when the write to disk fails. Here it always
                // returns true, and a failing write throws out of Write instead.
                return true;
            }
        }
    }

    public abstract partial class Context
    {
        public const string InputMethodService = "input_method";
        public const string LayoutInflaterService = "layout_inflater";
        public const string LocationService = "location";
        public const string SensorService = "sensor";
        public const string NotificationService = "notification";

        /// <summary>The app's data folder (files, caches, databases, preferences); the host sets it.</summary>
        public static string DataDirectory { get; set; } =
            System.IO.Path.Combine(System.IO.Path.GetTempPath(), "android-data");

        static readonly Dictionary<string, object> systemServices = new Dictionary<string, object>();

        public virtual Resources Resources => Resources.Current;

        public virtual Context ApplicationContext => Android.App.Application.Context ?? this;

        public virtual string PackageName => PackageManager.Package;

        public virtual PackageManager PackageManager { get; } = new PackageManager();

        public virtual ContentResolver ContentResolver { get; } = new ContentResolver();

        public virtual Java.IO.File CacheDir => Dir("cache");

        static Java.IO.File Dir(string name)
        {
            var path = System.IO.Path.Combine(DataDirectory, name);
            Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }

        public string GetString(int resId) => Resources.GetString(resId);

        /// <summary>The system services the stand-in has; one object per name, shared by all contexts.</summary>
        public virtual Java.Lang.Object GetSystemService(string name)
        {
            lock (systemServices)
            {
                if (!systemServices.TryGetValue(name, out var service))
                {
                    service = name switch
                    {
                        InputMethodService => new Android.Views.InputMethods.InputMethodManager(),
                        LocationService => new Android.Locations.LocationManager(),
                        SensorService => new Android.Hardware.SensorManager(),
                        NotificationService => new NotificationManager(),
                        _ => null,
                    };
                    systemServices[name] = service;
                }
                if (name == LayoutInflaterService)
                {
                    return new Android.Views.LayoutInflater(this);
                }
                return (Java.Lang.Object)service;
            }
        }

        /// <summary>
        /// Every permission counts as granted in this stub, unlike Android, which returns Denied
        /// until the user grants it. Code that runs after a denial or a permission request never
        /// runs here.
        /// </summary>
        public virtual Permission CheckSelfPermission(string permission) => Permission.Granted;

        public virtual void StartActivity(Intent intent) => Activity.Start(intent, this as Activity, null, -1);

        public virtual ComponentName StartService(Intent service) => Service.Start(this, service);

        public virtual bool BindService(Intent service, IServiceConnection conn, Bind flags) => Service.BindTo(this, service, conn, flags);

        public virtual void UnbindService(IServiceConnection conn) => Service.Unbind(conn);

    }

    public partial class ContextWrapper
    {
    }

    public partial class ContentResolver : Java.Lang.Object
    {
    }

    public partial class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionSendto = "android.intent.action.SENDTO";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionPick = "android.intent.action.PICK";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraTitle = "android.intent.extra.TITLE";
        public Intent(Context packageContext, Type type)
        {
            ComponentType = type;
            Component = new ComponentName(packageContext, type);
        }

        public Intent(string action, Android.Net.Uri uri) : this(action)
        {
            Data = uri;
        }

        /// <summary>The activity or service class the intent names (null for an implicit intent).</summary>
        public Type ComponentType { get; private set; }

        public ComponentName Component { get; private set; }

        public Android.Net.Uri Data { get; set; }

        public string Type { get; set; }

        public ActivityFlags Flags { get; set; }

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent PutExtra(string name, string[] value) => Put(name, value);
        public Intent PutExtras(Bundle extras)
        {
            foreach (var key in extras.KeySet())
            {
                Put(key, extras.Get(key));
            }
            return this;
        }

        /// <summary>The extras as a bundle (null when there are none, as on Android).</summary>
        public Bundle Extras
        {
            get
            {
                if (extras.Count == 0)
                {
                    return null;
                }
                var bundle = new Bundle();
                foreach (var extra in extras)
                {
                    bundle.Put(extra.Key, extra.Value);
                }
                return bundle;
            }
        }

        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent(ActionChooser);
            chooser.Put(ExtraIntent, target);
            chooser.Put(ExtraTitle, title);
            return chooser;
        }

    }
}

namespace Android.App
{
    /// <summary>
    /// Services: started and bound by type on the UI queue; a bound connection gets OnBind's binder.
    /// One instance per service class, as on Android.
    /// </summary>
    public abstract partial class Service
    {
        static readonly Dictionary<Type, Service> running = new Dictionary<Type, Service>();
        static readonly List<(IServiceConnection connection, Service service)> bindings = new List<(IServiceConnection, Service)>();
        bool started;

        public virtual void OnCreate()
        {
        }

        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.Sticky;

        public abstract IBinder OnBind(Intent intent);

        public virtual void OnDestroy()
        {
        }

        public void StopSelf()
        {
            Looper.MainLooper.Enqueue(() =>
            {
                started = false;
                StopIfUnused(this);
            });
        }

        static Service Get(Intent intent)
        {
            if (!running.TryGetValue(intent.ComponentType, out var service))
            {
                service = (Service)Activity.CreateComponent(intent.ComponentType);
                running[intent.ComponentType] = service;
                service.OnCreate();
            }
            return service;
        }

        internal static ComponentName Start(Context context, Intent intent)
        {
            Looper.MainLooper.Enqueue(() =>
            {
                var service = Get(intent);
                service.started = true;
                // Android counts start requests 1, 2, 3 and so on for each service, and passes
                // flags for redelivery or retry. This stub passes start id 1 and no flags on every
                // start. It also ignores the StartCommandResult that OnStartCommand returns.
                service.OnStartCommand(intent, 0, 1);
            });
            return intent.Component;
        }

        internal static bool BindTo(Context context, Intent intent, IServiceConnection connection, Bind flags)
        {
            Looper.MainLooper.Enqueue(() =>
            {
                // On Android, a binding made without AutoCreate stays pending and connects once
                // the service is started later. Here the request is dropped when the service is
                // not running, and the connection never hears of it, although BindTo has already
                // returned true.
                if (!running.ContainsKey(intent.ComponentType) && (flags & Bind.AutoCreate) == 0)
                {
                    return;
                }
                var service = Get(intent);
                // Android calls OnBind once for each distinct intent and hands the cached binder
                // to later clients. Here OnBind runs again for every BindService call.
                var binder = service.OnBind(intent);
                bindings.Add((connection, service));
                if (binder != null)
                {
                    connection.OnServiceConnected(intent.Component, binder);
                }
            });
            return true;
        }

        internal static void Unbind(IServiceConnection connection)
        {
            Looper.MainLooper.Enqueue(() =>
            {
                var binding = bindings.FirstOrDefault(b => b.connection == connection);
                // Android's UnbindService throws IllegalArgumentException for a connection that is
                // not bound. Here an unknown or already unbound connection is silently ignored.
                if (binding.service == null)
                {
                    return;
                }
                bindings.Remove(binding);
                StopIfUnused(binding.service);
            });
        }

        static void StopIfUnused(Service service)
        {
            if (service.started || bindings.Any(b => b.service == service) || !running.ContainsValue(service))
            {
                return;
            }
            running.Remove(service.GetType());
            service.OnDestroy();
        }
    }

    public enum StartCommandResult
    {
        NotSticky = 2,
        Sticky = 1,
        RedeliverIntent = 3,
    }

    [Flags]
    public enum StartCommandFlags
    {
        Redelivery = 1,
        Retry = 2,
    }
}
