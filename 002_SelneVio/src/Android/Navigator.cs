using System;
using SelneVio.Platform.Helpers;

namespace SelneVio.Android
{
    /// <summary>
    /// Maps view ids to navigation areas and converts between bottom-bar items and fragment ids in
    /// both directions.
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

        public event EventHandler NavagationStateChanged;

        public void UpdateNavigation()
        {
            NavagationStateChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Groups view, fragment and dialog ids into the navigation kind that decides toolbar and
        /// bottom-bar behaviour.
        /// </summary>
        public static NavigationType GetNavigationType(int viewId)
        {
            var resourceId = viewId;
            switch (resourceId)
            {
                case Resource.Id.navigation_captain_dashboard:
                case Resource.Id.navigation_captain_parameter_list:
                case Resource.Id.navigation_captain_diagnostics:
                case Resource.Id.navigation_captain_software_info:
                // The tablet dashboard id counts as part of Captain, like the phone captain pages.
                case Resource.Id.fragment:
                    return NavigationType.Captain;
                case Resource.Id.navigation_home:
                case Resource.Id.navigation_my_vessels:
                case Resource.Id.navigation_my_dealers:
                case Resource.Id.navigation_more:
                    return NavigationType.Home;
                case Resource.Id.fragment_vessel_list:
                    return NavigationType.MyVessels;
                // The device search and connect dialogs are popups, so they leave the current
                // bottom bar untouched.
                case Resource.Id.user_dialog_searching_for_devices_view:
                case Resource.Id.user_dialog_list_found_devices_view:
                case Resource.Id.user_dialog_connect_to_device_view:
                case Resource.Id.user_dialog_connection_ok_view:
                case Resource.Id.user_dialog_faulty_view:
                case Resource.Id.user_dialog_disconnect_view:
                    return NavigationType.PopUp;
                case Resource.Id.fragment_boat_details:
                    return NavigationType.BoatDetails;
                case Resource.Id.fragment_dealers:
                    return NavigationType.Dealer;
                // These ids belong to screens opened to return a result, such as crop, the dongle
                // list and the installation type list.
                case Resource.Id.add_edit_vessel:
                case Resource.Id.itemAddVessel:
                case Resource.Id.dongleList:
                case Resource.Id.signal_test_tab_linearlayout:
                case Resource.Id.crop:
                case Resource.Id.listview:
                    return NavigationType.ActivityWithResult;
                case Resource.Id.fragment_legal_info:
                    return NavigationType.LegalInfo;
                case Resource.Id.fragment_faq:
                    return NavigationType.Faq;
                case Resource.Id.NewUpdate:
                    return NavigationType.Activity;
            }

            // Any id not listed here throws, so a new screen must be added to this switch before
            // it is shown.
            throw new System.ComponentModel.InvalidEnumArgumentException();
        }

        /// <summary>
        /// Only Home and Captain have a bottom bar; any other type throws.
        /// </summary>
        public static int GetBottomBarNavItem(NavigationType navigationType, int fragmentId)
        {
            switch (navigationType)
            {
                case NavigationType.Home:
                    return GetHomeNavigationBottomBarNavItem(fragmentId);
                case NavigationType.Captain:
                    return GetCaptainNavigationBottomBarNavItem(fragmentId);
                default:
                    throw new System.ComponentModel.InvalidEnumArgumentException();
            }
        }

        /// <summary>
        /// Must stay the exact inverse of GetHomeFragmentId so selection and display agree.
        /// </summary>
        private static int GetHomeNavigationBottomBarNavItem(int fragmentId)
        {
            var resourceId = fragmentId;

            switch (resourceId)
            {
                case Resource.Id.navigation_home:
                    return Resource.Id.navbar_item_home;
                case Resource.Id.navigation_my_vessels:
                    return Resource.Id.navbar_item_my_vessels;
                case Resource.Id.navigation_my_dealers:
                    return Resource.Id.navbar_item_my_dealers;
                case Resource.Id.navigation_more:
                    return Resource.Id.navbar_item_more;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Must stay the exact inverse of GetCaptainFragmentId; both use the navbar_item_captian
        /// ids as spelled.
        /// </summary>
        private static int GetCaptainNavigationBottomBarNavItem(int fragmentId)
        {
            var resourceId = fragmentId;

            switch (resourceId)
            {
                case Resource.Id.fragment:
                    return Resource.Id.navbar_item_captain_tablet_dashboard;
                case Resource.Id.navigation_captain_dashboard:
                    return Resource.Id.navbar_item_captain_dashboard;
                case Resource.Id.navigation_captain_parameter_list:
                    return Resource.Id.navbar_item_captain_parameter_list;
                case Resource.Id.navigation_captain_software_info:
                    return Resource.Id.navbar_item_captian_software_info;
                case Resource.Id.navigation_captain_diagnostics:
                    return Resource.Id.navbar_item_captian_diagnostics;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Reverse of GetBottomBarNavItem: turns a tapped bar item into the fragment to show.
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

        private static int GetHomeFragmentId(int navigationBarId)
        {
            var resourceId = navigationBarId;
            switch (resourceId)
            {
                case Resource.Id.navbar_item_home:
                    return Resource.Id.navigation_home;
                case Resource.Id.navbar_item_my_vessels:
                    return Resource.Id.navigation_my_vessels;
                case Resource.Id.navbar_item_my_dealers:
                    return Resource.Id.navigation_my_dealers;
                case Resource.Id.navbar_item_more:
                    return Resource.Id.navigation_more;
                default:
                    throw new NotImplementedException();
            }
        }

        private static int GetCaptainFragmentId(int navigationBarId)
        {
            var resourceId = navigationBarId;
            switch (resourceId)
            {
                case Resource.Id.navbar_item_captain_tablet_dashboard:
                    return Resource.Id.fragment;
                case Resource.Id.navbar_item_captain_dashboard:
                    return Resource.Id.navigation_captain_dashboard;
                case Resource.Id.navbar_item_captain_parameter_list:
                    return Resource.Id.navigation_captain_parameter_list;
                case Resource.Id.navbar_item_captian_software_info:
                    return Resource.Id.navigation_captain_software_info;
                case Resource.Id.navbar_item_captian_diagnostics:
                    return Resource.Id.navigation_captain_diagnostics;
                default:
                    throw new NotImplementedException();
            }
        }
    }
}
