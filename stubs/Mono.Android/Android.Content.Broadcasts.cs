// Stand-in for Android's intents and broadcasts: an Intent carries an action and extras; receivers
// registered on a context (or declared with [BroadcastReceiver] and [IntentFilter], which the host
// registers) get each broadcast whose action their filter names, highest priority first.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Runtime;

namespace Android.OS
{
    public partial interface IParcelable : IJavaObject
    {
    }
}

namespace Android.Content
{
    public partial class Intent : Java.Lang.Object
    {
        readonly Dictionary<string, object> extras = new Dictionary<string, object>();

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public string Action { get; set; }

        /// <summary>The extras by name, as the stand-in keeps them (the host prints them).</summary>
        public IReadOnlyDictionary<string, object> ExtraValues => extras;

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        Intent Put(string name, object value)
        {
            extras[name] = value;
            return this;
        }

        public Intent PutExtra(string name, string value) => Put(name, value);
        public Intent PutExtra(string name, int value) => Put(name, value);
        public Intent PutExtra(string name, bool value) => Put(name, value);
        public Intent PutExtra(string name, IParcelable value) => Put(name, value);

        T Get<T>(string name, T defaultValue) => extras.TryGetValue(name, out var value) && value is T typed ? typed : defaultValue;

        public string GetStringExtra(string name) => Get<string>(name, null);
        public int GetIntExtra(string name, int defaultValue) => Get(name, defaultValue);
        public bool GetBooleanExtra(string name, bool defaultValue) => Get(name, defaultValue);
        public Java.Lang.Object GetParcelableExtra(string name) => Get<object>(name, null) as Java.Lang.Object;
    }

    public partial class IntentFilter : Java.Lang.Object
    {
        readonly List<string> actions = new List<string>();

        public IntentFilter()
        {
        }

        public IntentFilter(string action)
        {
            AddAction(action);
        }

        public int Priority { get; set; }

        public void AddAction(string action) => actions.Add(action);

        public bool HasAction(string action) => actions.Contains(action);
    }

    public abstract partial class BroadcastReceiver : Java.Lang.Object
    {
        protected BroadcastReceiver()
        {
        }

        public abstract void OnReceive(Context context, Intent intent);

        /// <summary>Set by InvokeAbortBroadcast while an ordered broadcast is delivered.</summary>
        public bool AbortBroadcast { get; private set; }

        public void InvokeAbortBroadcast() => AbortBroadcast = true;

        internal void ClearAbort() => AbortBroadcast = false;
    }

    public abstract partial class Context
    {
        static readonly List<(BroadcastReceiver receiver, IntentFilter filter)> receivers = new List<(BroadcastReceiver, IntentFilter)>();

        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            lock (receivers)
            {
                receivers.Add((receiver, filter));
            }
            return null;
        }

        public virtual void SendBroadcast(Intent intent) => SendOrderedBroadcast(intent, null);

        /// <summary>
        /// Delivers the intent to each receiver whose filter has its action, highest priority
        /// first, on the calling thread; stops when a receiver aborts. Returns whether one aborted.
        /// </summary>
        public virtual bool SendOrderedBroadcast(Intent intent, string receiverPermission)
        {
            List<(BroadcastReceiver receiver, IntentFilter filter)> targets;
            lock (receivers)
            {
                targets = receivers.Where(r => r.filter.HasAction(intent.Action)).OrderByDescending(r => r.filter.Priority).ToList();
            }
            foreach (var (receiver, _) in targets)
            {
                receiver.ClearAbort();
                receiver.OnReceive(this, intent);
                if (receiver.AbortBroadcast)
                {
                    return true;
                }
            }
            return false;
        }
    }
}

namespace Android.App
{
    public partial class Application
    {
        /// <summary>The application context: the first Application object created.</summary>
        public static Android.Content.Context Context { get; private set; }

        internal void SetAsContext()
        {
            Context ??= this;
        }
    }
}
