// Stand-in for the windows that show over an activity (dialogs, popup windows, popup menus, action
// modes) and the short messages (toasts, snackbars, notifications, what other apps were asked to
// do): the host prints them with the screen and acts on them.
using System.Collections.Generic;
using System.Linq;

namespace Android.Views
{
    public interface IOverlay
    {
        /// <summary>The activity it shows over (null: whatever activity is on top).</summary>
        Android.App.Activity Owner { get; }

        /// <summary>Its views (printed and tapped like the activity's), or null.</summary>
        View ContentView { get; }

        /// <summary>The lines the screen shows for it (title, message, buttons, items).</summary>
        IEnumerable<string> Describe();

        /// <summary>Presses the button or item with that text; false when it has none.</summary>
        bool Press(string text);

        /// <summary>Its menu (popup menu, action mode), or null.</summary>
        IMenu Menu { get; }

        /// <summary>Chooses an item of its menu.</summary>
        void Select(IMenuItem item);

        /// <summary>The Back key: closes it when it takes the key; false lets the key go on to the activity.</summary>
        bool Cancel();
    }

    public static class Overlays
    {
        static readonly List<IOverlay> shown = new List<IOverlay>();
        static readonly List<string> messages = new List<string>();

        /// <summary>The overlays showing, oldest first.</summary>
        public static List<IOverlay> Shown => shown;

        public static void Show(IOverlay overlay)
        {
            lock (shown)
            {
                if (!shown.Contains(overlay))
                {
                    shown.Add(overlay);
                }
            }
        }

        public static void Hide(IOverlay overlay)
        {
            lock (shown)
            {
                shown.Remove(overlay);
            }
        }

        /// <summary>The overlays over the given activity, oldest first.</summary>
        public static List<IOverlay> Over(Android.App.Activity activity)
        {
            lock (shown)
            {
                return shown.Where(o => o.Owner == null || o.Owner == activity).ToList();
            }
        }

        /// <summary>Adds a line (toast, snackbar, notification, system) for the host to print once.</summary>
        public static void Message(string line)
        {
            lock (messages)
            {
                messages.Add(line);
            }
        }

        /// <summary>The lines added since the last call.</summary>
        public static List<string> TakeMessages()
        {
            lock (messages)
            {
                var taken = messages.ToList();
                messages.Clear();
                return taken;
            }
        }
    }
}
