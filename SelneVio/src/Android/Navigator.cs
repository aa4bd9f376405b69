/*
 * Maps Android view and menu ids to navigation targets. It also translates between drawer items,
 * bottom bar items and page ids for the two bottom-bar sections, Home and Captain.
 * GetNavigationType classifies an id. For Home and Captain, GetBottomBarNavItem picks the bar item
 * to highlight and GetFragmentId picks the page to show; in both sections a page id equals its bar
 * item id. The drawer entries itemHome and itemCaptain resolve to the section's first page. Ids
 * outside the listed cases throw, so every new drawer or bar item must be added here.
 */
using System;
using SelneVio.Platform.Helpers;

namespace SelneVio.Android
{
    /// <summary>
    /// The instance holds only the state-change event; all mapping methods are static.
    /// </summary>
    public class Navigator : Singleton<Navigator>
    {
        public enum NavigationType
        {
            Home,
            Captain,
            MyVessels,
            BoatDetails,
            Dealer,
            LegalInfo,
            Faq,
            Activity,
            ActivityWithResult,
            PopUp
        }

        /// <summary>
        /// Raised with EventArgs.Empty, and only from UpdateNavigation.
        /// </summary>
        public event EventHandler NavagationStateChanged;

        public void UpdateNavigation()
        {
            NavagationStateChanged?.Invoke(this, EventArgs.Empty);
        }

        public static NavigationType GetNavigationType(int viewId)
        {
            // Example: navigation_actionbar_map returns Home, itemDistanceMeasurementSystem
            // returns PopUp and an unlisted id throws InvalidEnumArgumentException.
            switch (viewId)
            {
                // The drawer item and the pages of its bottom bar; a page is named by its bar item.
                case Resource.Id.itemCaptain:
                case Resource.Id.navigation_actionbar_captain_my_view:
                case Resource.Id.navigation_actionbar_captain_map:
                case Resource.Id.navigation_actionbar_captain_status:
                case Resource.Id.navigation_actionbar_captain_trip:
                case Resource.Id.navigation_actionbar_captain_dashboard:
                    return NavigationType.Captain;
                case Resource.Id.itemHome:
                case Resource.Id.navigation_actionbar_dashboard:
                case Resource.Id.navigation_actionbar_map:
                case Resource.Id.navigation_actionbar_journey:
                case Resource.Id.navigation_actionbar_status:
                    return NavigationType.Home;
                case Resource.Id.itemMyVessels:
                    return NavigationType.MyVessels;
                // The drawer's settings popups, so they leave the current bottom bar untouched.
                case Resource.Id.itemDistanceMeasurementSystem:
                case Resource.Id.itemOverallMeasurementSystem:
                case Resource.Id.itemSpeedMeasurementSystem:
                case Resource.Id.itemCompassVsGpsHeading:
                case Resource.Id.itemNMEAGatewayEnabled:
                case Resource.Id.itemEVCGatewayEnabled:
                    return NavigationType.PopUp;
                // Drawer items without a bottom bar map one-to-one to their own navigation type.
                case Resource.Id.itemBoatDetails:
                    return NavigationType.BoatDetails;
                case Resource.Id.itemDealer:
                    return NavigationType.Dealer;
                case Resource.Id.itemAddVessel:
                case Resource.Id.itemAddAnotherVessel:
                case Resource.Id.boardAndVersionFragmentPort:
                case Resource.Id.signal_test_tab_linearlayout:
                case Resource.Id.crop:
                case Resource.Id.installationTypeFragment:
                case Resource.Id.boatImage:
                    return NavigationType.ActivityWithResult;
                case Resource.Id.itemLegalInfo:
                    return NavigationType.LegalInfo;
                case Resource.Id.fragment_faq:
                    return NavigationType.Faq;
                // itemDebugger is the only id classed as a plain Activity.
                case Resource.Id.itemDebugger:
                    return NavigationType.Activity;
            }

            // Reached for any id not listed above, including ids from other menus.
            throw new System.ComponentModel.InvalidEnumArgumentException();
        }

        public static int GetBottomBarNavItem(NavigationType navigationType, int fragmentId)
        {
            // Only Home and Captain have bottom bars; any other type throws.
            switch (navigationType)
            {
                case NavigationType.Home:
                    return GetHomeNavigationBottomBarNavItem(fragmentId);
                // Example: Captain with itemCaptain gives navigation_actionbar_captain_my_view on
                // a phone.
                case NavigationType.Captain:
                    return GetCaptainNavigationBottomBarNavItem(fragmentId);
                default:
                    throw new System.ComponentModel.InvalidEnumArgumentException();
            }
        }

        /// <summary>
        /// Example: itemHome gives navigation_actionbar_dashboard, navigation_actionbar_map gives
        /// itself, and a Captain id throws NotImplementedException.
        /// </summary>
        private static int GetHomeNavigationBottomBarNavItem(int fragmentId)
        {
            switch (fragmentId)
            {
                // The drawer item opens the first page.
                case Resource.Id.itemHome:
                    return Resource.Id.navigation_actionbar_dashboard;
                // A page is named by its bar item.
                case Resource.Id.navigation_actionbar_dashboard:
                case Resource.Id.navigation_actionbar_map:
                case Resource.Id.navigation_actionbar_journey:
                case Resource.Id.navigation_actionbar_status:
                    // Bar items return themselves because the bar item id doubles as the page id.
                    return fragmentId;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Must stay the exact inverse of GetCaptainFragmentId.
        /// </summary>
        private static int GetCaptainNavigationBottomBarNavItem(int fragmentId)
        {
            switch (fragmentId)
            {
                // The drawer item opens the first page: the dashboard on a tablet, My view on a phone.
                case Resource.Id.itemCaptain:
                    // App.IsTablet is set in App.OnCreate; before that it is false, so this case
                    // would pick My view.
                    return App.IsTablet ? Resource.Id.navigation_actionbar_captain_dashboard : Resource.Id.navigation_actionbar_captain_my_view;
                case Resource.Id.navigation_actionbar_captain_dashboard:
                case Resource.Id.navigation_actionbar_captain_my_view:
                case Resource.Id.navigation_actionbar_captain_map:
                case Resource.Id.navigation_actionbar_captain_trip:
                case Resource.Id.navigation_actionbar_captain_status:
                    return fragmentId;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Unlike GetBottomBarNavItem, this method rejects drawer item ids: passing itemHome or
        /// itemCaptain throws.
        /// </summary>
        public static int GetFragmentId(NavigationType navigationType, int navigationBarId)
        {
            switch (navigationType)
            {
                case NavigationType.Home:
                    return GetHomeFragmentId(navigationBarId);
                case NavigationType.Captain:
                    return GetCaptainFragmentId(navigationBarId);
                default:
                    throw new System.ComponentModel.InvalidEnumArgumentException();
            }
        }

        /// <summary>
        /// Identity mapping over the four Home bar items; it and GetHomeNavigationBottomBarNavItem
        /// must list the same pages.
        /// </summary>
        private static int GetHomeFragmentId(int navigationBarId)
        {
            switch (navigationBarId)
            {
                case Resource.Id.navigation_actionbar_dashboard:
                case Resource.Id.navigation_actionbar_map:
                case Resource.Id.navigation_actionbar_journey:
                case Resource.Id.navigation_actionbar_status:
                    return navigationBarId;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Identity mapping over the five Captain bar items, matching the page cases of
        /// GetCaptainNavigationBottomBarNavItem.
        /// </summary>
        private static int GetCaptainFragmentId(int navigationBarId)
        {
            switch (navigationBarId)
            {
                case Resource.Id.navigation_actionbar_captain_dashboard:
                case Resource.Id.navigation_actionbar_captain_my_view:
                case Resource.Id.navigation_actionbar_captain_map:
                case Resource.Id.navigation_actionbar_captain_trip:
                case Resource.Id.navigation_actionbar_captain_status:
                    return navigationBarId;
                default:
                    throw new NotImplementedException();
            }
        }
    }
}
