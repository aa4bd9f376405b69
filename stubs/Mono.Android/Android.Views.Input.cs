// Stand-in for the touch screen and keyboard: a tap is a press and a release aimed at a view,
// dispatched from the top of its window (activity or popup) down to it, so the app's
// DispatchTouchEvent, touch interceptors and click handlers all see it.
using System.Linq;

namespace Android.Views
{
    public static class Input
    {
        /// <summary>Presses and releases the view.</summary>
        public static void Tap(View view)
        {
            // A map fills the container it is put in, so a tap on that container lands on the map.
            if (view is ViewGroup group && group.ChildCount == 1 && group.GetChildAt(0) is Android.Gms.Maps.MapView map)
            {
                view = map;
            }
            Dispatch(new MotionEvent(MotionEventActions.Down, view.Left, view.Top) { Target = view });
            Dispatch(new MotionEvent(MotionEventActions.Up, view.Left, view.Top) { Target = view });
        }

        /// <summary>Holds the view pressed (its long-click handlers).</summary>
        public static bool LongTap(View view) => view.PerformLongClick();

        /// <summary>
        /// Drags a finger across the view: "down" pulls a SwipeRefreshLayout to refresh, "left" and
        /// "right" turn a ViewPager to the next or previous page. False when the view does not move.
        /// </summary>
        public static bool Swipe(View view, string direction)
        {
            switch (view)
            {
                case Android.Support.V4.Widget.SwipeRefreshLayout refresher when direction == "down":
                    refresher.Pull();
                    return true;
                case Android.Support.V4.View.ViewPager pager when direction == "left" || direction == "right":
                    pager.SetCurrentItem(pager.CurrentItem + (direction == "left" ? 1 : -1), true);
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>Gives the view the focus and puts the text in it, as typing would.</summary>
        public static void Type(Android.Widget.TextView view, string text)
        {
            view.RequestFocus();
            view.Text = text;
        }

        static void Dispatch(MotionEvent e)
        {
            var root = e.Target.RootView;
            switch (root.WindowOwner)
            {
                case Android.App.Activity activity:
                    activity.DispatchTouchEvent(e);
                    break;
                case Android.Widget.PopupWindow popup:
                    popup.DispatchTouchEvent(e);
                    break;
                default:
                    root.DispatchTouchEvent(e);
                    break;
            }
        }

        /// <summary>How the screen shows a menu item: id name, title, and its state.</summary>
        public static string MenuItemLine(IMenuItem item)
        {
            var name = Android.Content.Res.ResourceTable.IdName(item.ItemId) ?? item.ItemId.ToString();
            var line = $"{name} \"{item.Title}\"";
            if (item.IsChecked)
            {
                line += " [checked]";
            }
            if (!item.IsEnabled)
            {
                line += " [disabled]";
            }
            return line;
        }

        /// <summary>The visible items of a menu as screen lines.</summary>
        public static string MenuLine(string label, IMenu menu) =>
            $"{label}: " + string.Join(", ", Enumerable.Range(0, menu.Size()).Select(menu.GetItem).Where(i => i.IsVisible).Select(MenuItemLine));
    }
}
