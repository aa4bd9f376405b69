/*
 * Hosts the home screen: a non-swipeable pager of four home pages, switched only from the bottom
 * bar, with the toolbar title set to the home view string when the view is created. Selecting a
 * bar item saves its fragment id, moves the pager to the matching HomeOption page, swaps the
 * active icon and updates the toolbar title. While resumed, the fragment listens for the shared
 * Navigator's state changes and reselects the saved item.
 */
using Android.Content.Res;
using Android.OS;
using Android.Support.Design.Internal;
using Android.Support.Design.Widget;
using Android.Views;
using Android.Widget;

using System;

using SelneVio.Android.LocationProvider;
using SelneVio.Platform.Helpers;

namespace SelneVio.Android.AppNavigation
{
    public class HomeViewNavigationFragment : BaseNavigationFragment
    {
		private CynerioViewPager _viewPager;

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{	
			var view = inflater.Inflate(Resource.Layout.frame_layout_dashboard_home, container, false);
			// The title view is looked up in the host activity's layout, not in this fragment's
			// view.
			var title = Activity.FindViewById<TextView>(Resource.Id.toolBarTitle);
			title.Text = GetString(Resource.String.home_view);

			var pagerAdapter = new NavigationPagerAdapter(ChildFragmentManager, Navigator.NavigationType.Home);
			_viewPager = view.FindViewById<CynerioViewPager>(Resource.Id.view_pager_frame_layout_dashboard_home);
			// The limit of 5 is larger than the four home pages, so every page stays alive.
			_viewPager.OffscreenPageLimit = 5;
			_viewPager.Adapter = pagerAdapter;

			BottomNavigationView = (BottomNavigationView)view.FindViewById(Resource.Id.navigation);
			BottomNavigationViewHelper.SetShiftMode(BottomNavigationView, false, false);
			BottomNavigationView.ItemIconTintList = null;//set Null to show original icon color

			var menuView = (BottomNavigationMenuView) BottomNavigationView.GetChildAt(0);
			SetupBottomMenuBar(menuView);

			BottomNavigationView.NavigationItemSelected += BottomNavigationView_NavigationItemSelected;

			// Runs after the handler is attached, so reselecting the saved item also moves the
			// pager.
			SetFragmentIdFromNavigationManager(Navigator.NavigationType.Home);

			return view;
		}

        public override void OnResume()
        {
            base.OnResume();
            Activity?.InvalidateOptionsMenu();
            // Added in OnResume and removed in OnPause, so only a visible fragment reacts.
            Singleton<Navigator>.Instance.NavagationStateChanged += Instance_NavagationStateChanged;
        }

        public override void OnPause()
        {
            base.OnPause();
            Singleton<Navigator>.Instance.NavagationStateChanged -= Instance_NavagationStateChanged;
        }

        private void BottomNavigationView_NavigationItemSelected(object sender, BottomNavigationView.NavigationItemSelectedEventArgs e)
        {
            var viewId = e.Item.ItemId;
            var fragmentId = Navigator.GetFragmentId(Navigator.NavigationType.Home, viewId);
            PersistentStoreHelper.SaveViewId(App.GetContext(), fragmentId);
            
            switch (viewId)
            {
				// Each HomeOption value is used directly as a page index, so the values must
				// follow the adapter's home order: dashboard, map, journey, status.
				case Resource.Id.navigation_actionbar_dashboard:
				{
					_viewPager.CurrentItem = (int)HomeOption.BoatDashboard;
					break;
				}
				case Resource.Id.navigation_actionbar_map:
				{
					_viewPager.CurrentItem = (int)HomeOption.Map;
					break;
				}
                case Resource.Id.navigation_actionbar_journey:
				{
					_viewPager.CurrentItem = (int)HomeOption.Trip;
					break;
				}
                case Resource.Id.navigation_actionbar_status:
				{
					_viewPager.CurrentItem = (int)HomeOption.VessleStatus;
					break;
				}
                default:
                    // Unknown item ids throw before the icon or the title changes.
                    throw new NotImplementedException();
            }
            
			SetBottomNavIconEnabled(viewId);
			((MainActivity)Activity).UpdateToolBarTitle(fragmentId);
        }

		void Instance_NavagationStateChanged(object sender, EventArgs e)
		{
			SetFragmentIdFromNavigationManager(Navigator.NavigationType.Home);
		}
	}
}
