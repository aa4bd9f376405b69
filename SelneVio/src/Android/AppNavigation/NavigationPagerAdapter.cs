/*
 * Supplies the pages for the navigation pagers from a fragment list built once in the constructor.
 * Home gets four home pages; any other type gets five captain pages on tablets, or four without
 * the dashboard on phones. The order of each list is the page index that the navigation fragments
 * compute from HomeOption and CaptainOption.
 */
using System;
using System.Collections.Generic;

using Android.Runtime;
using Android.Support.V4.App;

using SelneVio.Android.CaptainView.CaptainDashboard;
using SelneVio.Android.CaptainView.CaptainMap;
using SelneVio.Android.CaptainView.CaptainMyView;
using SelneVio.Android.CaptainView.CaptainStatus;
using SelneVio.Android.CaptainView.CaptainTrip;
using SelneVio.Android.CompassView;
using SelneVio.Android.HomeView.HomeDashboard;
using SelneVio.Android.HomeView.HomeJourney;
using SelneVio.Android.HomeView.HomeMap;
using SelneVio.Android.HomeView.HomeStatus;

namespace SelneVio.Android.AppNavigation
{
    internal class NavigationPagerAdapter : FragmentPagerAdapter
    {
        /// <summary>
        /// Filled only by the navigation-type constructor.
        /// </summary>
        private readonly List<Fragment> _fragments;

        public NavigationPagerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public NavigationPagerAdapter(FragmentManager fm, Navigator.NavigationType navigationType) : base(fm)
        {
            // Any navigation type other than Home gets the captain pages.
            if (navigationType == Navigator.NavigationType.Home)
                _fragments = new List<Fragment>
                {
					new DashboardHomeFragment(),
					new MapHomeFragment(),
					new JourneyHomeFragment(),
					new StatusHomeFragment(),
                };
            else
                _fragments = App.IsTablet 
                            ? new List<Fragment>
                                {
                                    new DashboardCaptainFragment(),
                                    new MyViewCaptainFragment(),
                                    new MapCaptainFragment(),
                                    new TripCaptainFragment(),
                                    new StatusCaptainFragment(),
                                }
                            : new List<Fragment>
                                {
                                    new MyViewCaptainFragment(),
                                    new MapCaptainFragment(),
                                    new TripCaptainFragment(),
                                    new StatusCaptainFragment(),
                                };
        }

        public override int Count => _fragments.Count;

        /// <summary>
        /// Returns the prebuilt instance rather than creating a new one. A position outside the
        /// list throws.
        /// </summary>
        public override Fragment GetItem(int position)
        {
            return _fragments[position];
        }
    }
}
