// Stand-in for the phone's screen, as the host prints it: the top activity's views that show and
// have an id (a turned one with its rotation), list rows indented under their list, then what
// shows over it (dialogs, popups, action modes), the options menu, and the messages since the
// last screen (toasts, snackbars, notifications, system).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content.Res;
using Android.Gms.Maps;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Webkit;
using Android.Widget;

namespace AndroidHost
{
    static class Screen
    {
        /// <summary>The views a user sees under the root: visible ones, the pager's current page only.</summary>
        public static IEnumerable<View> Shown(View root)
        {
            // A view counts as shown by its own Visibility and its parents' alone. Size, position
            // and overlap are not checked, so a view scrolled out of sight or covered by another
            // still counts, unlike on a real screen.
            if (root == null || root.Visibility != ViewStates.Visible)
            {
                yield break;
            }
            yield return root;
            if (!(root is ViewGroup group))
            {
                yield break;
            }
            IEnumerable<View> children = group.Children.ToList();
            if (group is ViewPager pager)
            {
                // Android keeps the neighbouring pages attached, but only the current page is
                // walked here. Ids on the other pages are neither printed nor found by FindView.
                children = children.Where(c => c == pager.CurrentPageView);
            }
            foreach (var child in children)
            {
                foreach (var view in Shown(child))
                {
                    yield return view;
                }
            }
        }

        /// <summary>The roots of what shows: the overlays' views (topmost first), then the activity's.</summary>
        public static IEnumerable<View> Roots()
        {
            var activity = Activity.Top;
            foreach (var overlay in Enumerable.Reverse(Overlays.Over(activity)))
            {
                if (overlay.ContentView != null)
                {
                    yield return overlay.ContentView;
                }
            }
            if (activity != null)
            {
                yield return activity.Window.DecorView;
            }
        }

        public static string Print()
        {
            var text = new StringBuilder();
            var activity = Activity.Top;
            text.AppendLine(activity == null ? "== (no activity) ==" : $"== {activity.GetType().Name} ==");
            if (activity != null)
            {
                if (activity.RequestedOrientation == Android.Content.PM.ScreenOrientation.Locked)
                {
                    text.AppendLine("orientation: locked");
                }
                Views(text, activity.Window.DecorView, "");
                foreach (var overlay in Overlays.Over(activity))
                {
                    foreach (var line in overlay.Describe())
                    {
                        text.AppendLine(line);
                    }
                    if (overlay.ContentView != null)
                    {
                        Views(text, overlay.ContentView, "  ");
                    }
                }
                var menu = OptionsMenu(activity);
                if (menu != null)
                {
                    text.AppendLine(menu);
                }
            }
            foreach (var message in Overlays.TakeMessages())
            {
                text.AppendLine(message);
            }
            return text.ToString();
        }

        /// <summary>The options menu line: the up button when the action bar shows it, and the visible items.</summary>
        static string OptionsMenu(Activity activity)
        {
            var items = new List<string>();
            if (activity is Android.Support.V7.App.AppCompatActivity compat && compat.SupportActionBar?.DisplayHomeAsUp == true)
            {
                items.Add("home");
            }
            var menu = activity.OptionsMenu;
            items.AddRange(menu.Items.Where(i => i.IsVisible).Select(Input.MenuItemLine));
            return items.Count == 0 ? null : "menu: " + string.Join(", ", items);
        }

        static void Views(StringBuilder text, View root, string indent)
        {
            if (root == null || root.Visibility != ViewStates.Visible)
            {
                return;
            }
            var line = Line(root);
            if (line != null)
            {
                text.AppendLine(indent + line);
            }
            switch (root)
            {
                case AbsListView list:
                    Rows(text, list.Children, indent);
                    return;
                case RecyclerView recycler:
                    Rows(text, recycler.Holders.Select(h => h.ItemView).ToList(), indent);
                    return;
                case ViewPager pager:
                    Views(text, pager.CurrentPageView, indent);
                    return;
                case Android.Support.Design.Internal.BottomNavigationItemView:
                    return;
                case ViewGroup group:
                    foreach (var child in group.Children.ToList())
                    {
                        Views(text, child, indent);
                    }
                    return;
            }
        }

        static void Rows(StringBuilder text, IReadOnlyList<View> rows, string indent)
        {
            for (int i = 0; i < rows.Count; i++)
            {
                var row = rows[i];
                if (row.Visibility != ViewStates.Visible)
                {
                    continue;
                }
                var rowLine = $"{indent}  [{i}]";
                if (row is TextView rowText && ResourceTable.IdName(row.Id) == null)
                {
                    rowLine += $" \"{rowText.Text}\"" + State(row);
                }
                text.AppendLine(rowLine);
                if (row is ViewGroup group)
                {
                    foreach (var child in group.Children.ToList())
                    {
                        Views(text, child, indent + "    ");
                    }
                }
                else if (ResourceTable.IdName(row.Id) != null)
                {
                    Views(text, row, indent + "    ");
                }
            }
        }

        /// <summary>`id Type "text"` and what the view shows; null for a view without a named id (a map shows anyway).</summary>
        static string Line(View view)
        {
            if (view is MapView map)
            {
                return "(map) " + Map(map.Map);
            }
            var name = ResourceTable.IdName(view.Id);
            if (name == null)
            {
                return null;
            }
            var line = $"{name} {view.GetType().Name}";
            switch (view)
            {
                case TextView textView:
                    line += $" \"{textView.Text}\"";
                    if (textView.Error != null)
                    {
                        line += $" [error \"{textView.Error}\"]";
                    }
                    break;
                case ImageView image when image.Source != null:
                    line += " " + image.Source;
                    break;
                case WebView web:
                    line += " " + (web.Url ?? "(blank)") + (web.Error != null ? $" ({web.Error})" : "");
                    break;
                case ProgressBar progress:
                    line += progress.Indeterminate ? " (busy)" : $" {progress.Progress}/{progress.Max}";
                    break;
                case DrawerLayout drawer:
                    line += drawer.IsOpen ? " [open]" : "";
                    break;
                case Android.Support.Design.Internal.BottomNavigationItemView item:
                    line += $" \"{item.Text}\"" + (item.Icon.Source != null ? " " + item.Icon.Source : "");
                    break;
                case View custom when custom.GetType().Assembly != typeof(View).Assembly && custom.DrawnText() is string drawn:
                    // An app's own view shows what it draws (the compass strip its heading).
                    line += $" \"{drawn}\"";
                    break;
            }
            if (view.Rotation != 0)
            {
                line += FormattableString.Invariant($" rotation {view.Rotation:0.#}");
            }
            return line + State(view);
        }

        static string State(View view)
        {
            var state = "";
            bool isChecked = view switch
            {
                Android.Support.Design.Widget.NavigationMenuItemView item => item.ItemData.IsChecked,
                Android.Support.Design.Internal.BottomNavigationItemView item => item.ItemData.IsChecked,
                _ => false,
            };
            if (isChecked)
            {
                state += " [checked]";
            }
            if (!view.Enabled)
            {
                state += " [disabled]";
            }
            return state;
        }

        static string Map(GoogleMap map)
        {
            string Point(Android.Gms.Maps.Model.LatLng p) => FormattableString.Invariant($"{p.Latitude:0.00000},{p.Longitude:0.00000}");
            var camera = map.CameraPosition;
            var markers = map.Markers.Select(m => Point(m.Position));
            var polylines = map.Polylines.Select(p => $"{p.Points.Count} points");
            return $"markers [{string.Join("; ", markers)}] polylines [{string.Join(", ", polylines)}] camera {Point(camera.Target)} zoom {camera.Zoom.ToString("0.#", CultureInfo.InvariantCulture)}";
        }
    }
}
