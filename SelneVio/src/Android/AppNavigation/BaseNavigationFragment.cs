/*
 * Base for the bottom-bar navigation fragments. A subclass first assigns BottomNavigationView,
 * then calls SetupBottomMenuBar to size and center the icons, and
 * SetFragmentIdFromNavigationManager to select the item for the saved view id. Icons are swapped
 * by SetBottomNavIconEnabled, which remembers the checked item in LastCheckedItemId so the next
 * call can restore that item's idle drawable first. Every method here dereferences
 * BottomNavigationView, so it must be set before any of them runs.
 */
using Android.OS;
using Android.Support.Design.Internal;
using Android.Support.Design.Widget;
using Android.Support.V4.App;
using Android.Util;

namespace SelneVio.Android.AppNavigation
{
    public abstract class BaseNavigationFragment : Fragment
    {
		/// <summary>
		/// Assigned by the subclass from its inflated layout; it stays null until then.
		/// </summary>
		protected BottomNavigationView BottomNavigationView;
        /// <summary>
        /// Menu item id whose icon was last made active; null before the first selection, so the
        /// first call resets no icon.
        /// </summary>
        protected int? LastCheckedItemId;
        private Navigator.NavigationType _navigationType;

        /// <summary>
		/// Sets the fragment identifier from navigation manager.
		/// </summary>
		/// <param name="navigationType">Navigation type.</param>
        protected void SetFragmentIdFromNavigationManager(Navigator.NavigationType navigationType)
        {
            _navigationType = navigationType;
            // This is the view id the bar handlers store with SaveViewId. It can belong to a
            // different navigation type, and then the bar keeps its current selection.
            var fragmentId = PersistentStoreHelper.GetViewId(App.GetContext());

            if (Navigator.GetNavigationType(fragmentId) != _navigationType) return;
            
            // Setting SelectedItemId acts like tapping the item, so the subclass's
            // NavigationItemSelected handler, subscribed before this call, moves the pager and
            // swaps the icons.
            BottomNavigationView.SelectedItemId = Navigator.GetBottomBarNavItem(_navigationType, fragmentId);
        }

        /// <summary>
		/// Sizes the icons of the bottom icon bar and
		/// centers them with horizontal padding.
		/// </summary>
		/// <param name="menuView">The bottom bar menu view.</param>
		protected void SetupBottomMenuBar(BottomNavigationMenuView menuView)
		{
			var metrics = Resources.DisplayMetrics;
			// Sizes are given in dp and converted to pixels for this screen's density, e.g. 56 dp
			// becomes 112 px at density 2.0.
			var iconWidth = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 56, metrics);
			var iconMargin = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 24, metrics);

			//SET ICON SIZE
			for (int i = 0; i < menuView.ChildCount; i++)
			{
                // Each menu item view must contain a child with Resource.Id.icon, or the loop
                // fails.
                var childView = menuView.GetChildAt(i).FindViewById<global::Android.Views.View>(Resource.Id.icon);
				// LayoutParameters is read, changed and assigned back, because assigning it is
				// what makes the view lay out again at the new size.
				var layoutParams = childView.LayoutParameters;
				layoutParams.Height = iconWidth;
                layoutParams.Width = iconWidth;
				childView.LayoutParameters = layoutParams;
			}

			//CALCULATE PADDING
			var iconMarginWidth = ((menuView.ChildCount - 1) * iconMargin);
			var iconsTotalWidth = (menuView.ChildCount * iconWidth);
			var totalWidthWithIcons = metrics.WidthPixels;
			// Worked example at density 2.0 on a 1080 px wide screen with 4 items: icons take 448
			// px and gaps take 3 * 48 = 144 px, giving (1080 - 144 - 448) / 2 = 244 px per side.
			// Integer division drops an odd pixel, and the result is negative when the icons and
			// gaps are wider than the screen.
			var padding = (totalWidthWithIcons - iconMarginWidth - iconsTotalWidth) / 2;

			// Equal left and right padding centers the icon row, and vertical padding is set to
			// zero.
			BottomNavigationView.SetPadding(padding, 0, padding, 0);
		}

        /// <summary>
		/// Shows the active icon for the selected bottom bar item
		/// and the idle icon for the previously selected one.
		/// </summary>
		/// <param name="iconId">The selected menu item id.</param>
        protected void SetBottomNavIconEnabled(int iconId)
		{
			// The previous item gets its idle drawable first. Selecting the same item again sets
			// it idle and then straight back to active.
			if (LastCheckedItemId != null && LastCheckedItemId.HasValue)
			{
                SetBottomNavIconDisabled(LastCheckedItemId.Value);
			}

			// Stored before the switch, so an id with no case below still becomes the item reset
			// on the next call.
			LastCheckedItemId = iconId;

			var currentMenu = BottomNavigationView.Menu;
            // Captain my-view and captain dashboard share the dashboard drawable. An id with no
            // case leaves the icons unchanged, and each case needs the id to be present in this
            // bar's menu for FindItem to work.
            switch (iconId)
			{
                case Resource.Id.navigation_actionbar_dashboard:
			    {
			        currentMenu.FindItem(iconId).SetIcon(Resource.Drawable.dashboard_active);
			        break;
                }
                case Resource.Id.navigation_actionbar_map:
			    {
			        currentMenu.FindItem(iconId).SetIcon(Resource.Drawable.map_active);
			        break;
                }
                case Resource.Id.navigation_actionbar_journey:
			    {
			        currentMenu.FindItem(iconId).SetIcon(Resource.Drawable.trip_active);
			        break;
                }
                case Resource.Id.navigation_actionbar_status:
			    {
			        currentMenu.FindItem(iconId).SetIcon(Resource.Drawable.status_active);
			        break;
                }
                case Resource.Id.navigation_actionbar_captain_my_view:
                    {
                        currentMenu.FindItem(iconId).SetIcon(Resource.Drawable.dashboard_active);
                        break;
                    }
                case Resource.Id.navigation_actionbar_captain_dashboard:
                    {
                        currentMenu.FindItem(iconId).SetIcon(Resource.Drawable.dashboard_active);
                        break;
                    }
                case Resource.Id.navigation_actionbar_captain_map:
                    {
                        currentMenu.FindItem(iconId).SetIcon(Resource.Drawable.map_active);
                        break;
                    }
                case Resource.Id.navigation_actionbar_captain_trip:
                    {
                        currentMenu.FindItem(iconId).SetIcon(Resource.Drawable.trip_active);
                        break;
                    }
                case Resource.Id.navigation_actionbar_captain_status:
                    {
                        currentMenu.FindItem(iconId).SetIcon(Resource.Drawable.status_active);
                        break;
                    }
            }
		}

		/// <summary>
		/// Mirrors the active mapping: dashboard and map use _idle drawables, while trip and status
		/// use _inactive ones. Unknown ids are ignored.
		/// </summary>
		private void SetBottomNavIconDisabled(int iconId)
        {
			var currentMenu = BottomNavigationView.Menu;
            switch (iconId)
			{
                case Resource.Id.navigation_actionbar_dashboard:
			    {
			        currentMenu.FindItem(iconId).SetIcon(Resource.Drawable.dashboard_idle);
			        break;
                }
                case Resource.Id.navigation_actionbar_map:
			    {
			        currentMenu.FindItem(iconId).SetIcon(Resource.Drawable.map_idle);
			        break;
                }
                case Resource.Id.navigation_actionbar_journey:
			    {
			        currentMenu.FindItem(iconId).SetIcon(Resource.Drawable.trip_inactive);
			        break;
                }
                case Resource.Id.navigation_actionbar_status:
			    {
			        currentMenu.FindItem(iconId).SetIcon(Resource.Drawable.status_inactive);
			        break;
                }
                case Resource.Id.navigation_actionbar_captain_my_view:
                    {
                        currentMenu.FindItem(iconId).SetIcon(Resource.Drawable.dashboard_idle);
                        break;
                    }
                case Resource.Id.navigation_actionbar_captain_dashboard:
                    {
                        currentMenu.FindItem(iconId).SetIcon(Resource.Drawable.dashboard_idle);
                        break;
                    }
                case Resource.Id.navigation_actionbar_captain_map:
                    {
                        currentMenu.FindItem(iconId).SetIcon(Resource.Drawable.map_idle);
                        break;
                    }
                case Resource.Id.navigation_actionbar_captain_trip:
                    {
                        currentMenu.FindItem(iconId).SetIcon(Resource.Drawable.trip_inactive);
                        break;
                    }
                case Resource.Id.navigation_actionbar_captain_status:
                    {
                        currentMenu.FindItem(iconId).SetIcon(Resource.Drawable.status_inactive);
                        break;
                    }
            }
		}
    }
}
