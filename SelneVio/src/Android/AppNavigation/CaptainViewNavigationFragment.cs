/*
 * Hosts the captain screen: a compass fragment above a non-swipeable pager of captain pages,
 * switched only from the bottom bar. Selecting a bar item saves its fragment id, maps the item to
 * a pager page, swaps the active icon and updates the toolbar title. While resumed, the fragment
 * listens for the shared Navigator's state changes to reselect the saved item, and it calls the
 * location manager on both resume and pause.
 */
using Android.OS;
using Android.Support.Design.Internal;
using Android.Support.Design.Widget;
using Android.Support.V4.App;
using Android.Views;

using System;

using SelneVio.Android.CompassView;
using SelneVio.Android.LocationProvider;
using SelneVio.Platform.Helpers;

namespace SelneVio.Android.AppNavigation
{
	public class CaptainViewNavigationFragment : BaseNavigationFragment
	{
		private CynerioViewPager _viewPager;

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{	
			var view = inflater.Inflate(Resource.Layout.frame_layout_compass_captain, container, false);

            var transaction = ChildFragmentManager.BeginTransaction();
            // The compass goes into a child container, so it belongs to this fragment and is
            // replaced each time the view is created.
            transaction.Replace(Resource.Id.compass_container, new CompassViewFragment());
            transaction.Commit();

			var pagerAdapter = new NavigationPagerAdapter(ChildFragmentManager, Navigator.NavigationType.Captain);
			_viewPager = view.FindViewById<CynerioViewPager>(Resource.Id.view_pager_frame_layout_compass_captain);
			// A limit of 5 covers every page either captain list can have (four or five), so
			// switching never destroys a page.
			_viewPager.OffscreenPageLimit = 5;
			_viewPager.Adapter = pagerAdapter;

			BottomNavigationView = (BottomNavigationView)view.FindViewById(Resource.Id.captain_navigation);
			BottomNavigationViewHelper.SetShiftMode(BottomNavigationView, false, false);
			BottomNavigationView.ItemIconTintList = null;//set Null to show original icon color

			var menuView = (BottomNavigationMenuView) BottomNavigationView.GetChildAt(0);
			SetupBottomMenuBar(menuView);

			// Subscribed before the next call, so the selection made there also runs this handler.
			BottomNavigationView.NavigationItemSelected += BottomNavigationView_NavigationItemSelected;

			SetFragmentIdFromNavigationManager(Navigator.NavigationType.Captain);

			return view;
		}

        public override void OnResume()
        {
            base.OnResume();
            Activity?.InvalidateOptionsMenu();
            // Added here and removed in OnPause, so only a resumed fragment reacts and the handler
            // is never attached twice.
            Singleton<Navigator>.Instance.NavagationStateChanged += Instance_NavagationStateChanged;
            AndroidLocationManager.Current.RemoveHeadingListenerIfNotInCaptainView(false);
        }

        public override void OnPause()
        {
            base.OnPause();
            Singleton<Navigator>.Instance.NavagationStateChanged -= Instance_NavagationStateChanged;
            AndroidLocationManager.Current.RemoveHeadingListenerIfNotInCaptainView(true);
        }

	    private void BottomNavigationView_NavigationItemSelected(object sender, BottomNavigationView.NavigationItemSelectedEventArgs e)
	    {
	        var viewId = e.Item.ItemId;
            var fragmentId = Navigator.GetFragmentId(Navigator.NavigationType.Captain, viewId);
            PersistentStoreHelper.SaveViewId(App.GetContext(), fragmentId);

            // The phone page list has no dashboard page, so every captain option after the
            // dashboard is shifted down by one. For example, on a phone the map item selects page
            // (int)CaptainOption.Map - 1, while on a tablet it uses the option value as is.
            var indexMinusDashboard = App.IsTablet ? 0 : 1;

            switch (viewId)
            {
                case Resource.Id.navigation_actionbar_captain_dashboard:
                {
                    // This value is not shifted, because it matches the tablet list, which starts
                    // with the dashboard page.
                    _viewPager.CurrentItem = (int)CaptainOption.Dashboard;
                    break;
                }
                case Resource.Id.navigation_actionbar_captain_my_view:
                {
                    _viewPager.CurrentItem = (int)CaptainOption.Custom - indexMinusDashboard;
                    break;
                }
                case Resource.Id.navigation_actionbar_captain_map:
                {
                    _viewPager.CurrentItem = (int)CaptainOption.Map - indexMinusDashboard;
                    break;
                }
                case Resource.Id.navigation_actionbar_captain_trip:
                {
                    _viewPager.CurrentItem = (int)CaptainOption.Trip - indexMinusDashboard;
                    break;
                }
                case Resource.Id.navigation_actionbar_captain_status:
                {
                    _viewPager.CurrentItem = (int)CaptainOption.VesselStatus - indexMinusDashboard;
                    break;
                }
                default:
                    // Any item id without a case throws, so every item in the captain menu needs a
                    // branch here.
                    throw new NotImplementedException();
            }
			
			// The icon and title change only after the pager has moved.
			SetBottomNavIconEnabled(viewId);
			((MainActivity)Activity).UpdateToolBarTitle(fragmentId);
	    }

		private void Instance_NavagationStateChanged(object sender, EventArgs e)
		{
			// Re-reads the saved view id. If the id belongs to another navigation type, the bar is
			// left as it is.
			SetFragmentIdFromNavigationManager(Navigator.NavigationType.Captain);
		}
	}
}
