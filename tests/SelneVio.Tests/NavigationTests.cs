/*
 * Tests navigation in two ways. The first feeds the item ids from the Android menu XML resources
 * through Navigator's lookups. The second drives a phone host run and a tablet host run with
 * scripted taps, menu picks, dialog choices and back presses, and then searches the screen text
 * printed after chosen commands. The lookup test shows that each Home and Captain bottom-bar item
 * leads to a page and back to the same item, and that GetNavigationType accepts every drawer item
 * without throwing. The host runs check toolbar titles, the checked bottom-bar item, and a marker
 * view for each screen.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using SelneVio.Android;
using Xunit;

namespace SelneVio.Tests
{
    public class NavigationTests
    {
        /// <summary>
        /// Reads the generated Resource.Id field of that name through reflection. For an unknown
        /// name GetField returns null, so the call throws and the test fails.
        /// </summary>
        static int Id(string name) => (int)typeof(Resource.Id).GetField(name).GetValue(null);

        /// <summary>
        /// Loads name.xml from the menu folder under HostRun.Resources.
        /// </summary>
        static XDocument Menu(string name)
        {
            return XDocument.Load(Path.Combine(HostRun.Resources, "menu", name + ".xml"));
        }

        /// <summary>
        /// Reads each item's android:id attribute, at any depth, and removes the '@+id/' prefix;
        /// for example '@+id/itemHome' becomes 'itemHome'.
        /// </summary>
        static string[] ItemIds(XDocument menu) =>
            menu.Descendants("item").Select(i => ((string)i.Attribute(XName.Get("id", "http://schemas.android.com/apk/res/android"))).Substring("@+id/".Length)).ToArray();

        [Fact]
        public void EveryBarItemMapsToAPageAndBackAndEveryDrawerItemToAScreen()
        {
            // Each bottom-bar menu is paired with the navigation type its pages must report.
            foreach (var (menu, type) in new[] { ("bottom_navigation_home_view", Navigator.NavigationType.Home), ("bottom_navigation_captain_view", Navigator.NavigationType.Captain) })
            {
                foreach (var item in ItemIds(Menu(menu)).Select(Id))
                {
                    // Round trip: item to page, then page back to the same type and to the same
                    // bar item. A page shared between bars, or an item leading to another bar's
                    // page, fails here.
                    var page = Navigator.GetFragmentId(type, item);
                    Assert.Equal(type, Navigator.GetNavigationType(page));
                    Assert.Equal(item, Navigator.GetBottomBarNavItem(type, page));
                }
            }
            // The drawer's Home and Captain open their first page (a phone here: My view).
            Assert.Equal(Resource.Id.navigation_actionbar_dashboard, Navigator.GetBottomBarNavItem(Navigator.NavigationType.Home, Resource.Id.itemHome));
            Assert.Equal(Resource.Id.navigation_actionbar_captain_my_view, Navigator.GetBottomBarNavItem(Navigator.NavigationType.Captain, Resource.Id.itemCaptain));
            foreach (var item in ItemIds(Menu("drawer_menu")))
            {
                // The result is discarded; the call only has to succeed for each drawer id.
                Navigator.GetNavigationType(Id(item));
            }
        }

        /// <summary>
        /// Checks the toolbar title in the screen printed after command. A view name starting with
        /// navigation_actionbar_ must be the bottom-bar item that is checked. Any other view name
        /// only has to appear somewhere in the screen text.
        /// </summary>
        static void Shows(HostRun host, string command, string title, params string[] views)
        {
            var screen = host.ScreenAfter(command);
            Assert.Contains($"toolBarTitle TextView \"{title}\"", screen);
            foreach (var view in views)
            {
                if (view.StartsWith("navigation_actionbar_"))
                {
                    // The leading \n makes the view name start a line. Because '.' does not match
                    // a newline by default, [checked] must be on that same line.
                    Assert.Matches(new Regex($"\n{view} BottomNavigationItemView .*\\[checked\\]"), screen);
                }
                else
                {
                    Assert.Contains(view, screen);
                }
            }
        }

        [Fact]
        public void DrawerItemsBottomBarsAndLinksOpenTheirScreens()
        {
            // The phone script dismisses the disclaimer, then walks every Captain and Home bar
            // item and the drawer entries. It leaves the debugger and add-vessel screens with
            // back, chooses km/h and reopens that popup, opens the gateway popup, and then closes
            // everything with back presses.
            var phone = new HostRun();
            phone.Run("tap ok_disclaimer_btn", "back",
                "menu navigation_actionbar_captain_map", "menu navigation_actionbar_captain_trip", "menu navigation_actionbar_captain_status",
                "menu navigation_actionbar_captain_my_view",
                "menu itemHome", "menu navigation_actionbar_map", "menu navigation_actionbar_journey", "menu navigation_actionbar_status",
                "menu itemMyVessels", "menu itemBoatDetails", "menu itemDealer", "menu itemLegalInfo", "menu fragment_faq",
                "menu itemDebugger", "back", "menu itemAddVessel", "back",
                "menu itemCaptain",
                "menu itemSpeedMeasurementSystem", "dialog km/h", "menu itemSpeedMeasurementSystem", "back", "menu itemEVCGatewayEnabled", "back", "back");

            Assert.Equal(0, phone.ExitCode);
            // The optional count picks which occurrence of a command to read, and without it the
            // first is used. The first back is the one after the disclaimer, and it lands on
            // Captain's My view. The phone's Captain bar has no dashboard item.
            Shows(phone, "back", "Captain", "navigation_actionbar_captain_my_view", "gaugeListView");
            Assert.DoesNotContain("navigation_actionbar_captain_dashboard", phone.ScreenAfter("back"));
            Shows(phone, "menu navigation_actionbar_captain_map", "Captain", "navigation_actionbar_captain_map", "map_captain_fragment");
            Shows(phone, "menu navigation_actionbar_captain_trip", "Captain", "navigation_actionbar_captain_trip", "captain_frag_gauge_list");
            Shows(phone, "menu navigation_actionbar_captain_status", "Captain", "navigation_actionbar_captain_status", "action_composeEmail");
            Shows(phone, "menu navigation_actionbar_captain_my_view", "Captain", "navigation_actionbar_captain_my_view", "gaugeListView");
            Shows(phone, "menu itemHome", "Home", "navigation_actionbar_dashboard", "userImage");
            Shows(phone, "menu navigation_actionbar_map", "Home", "navigation_actionbar_map", "(map)");
            Shows(phone, "menu navigation_actionbar_journey", "Home", "navigation_actionbar_journey", "recyclerview RecyclerView");
            Shows(phone, "menu navigation_actionbar_status", "Home", "navigation_actionbar_status", "fault_codes_rv");
            Shows(phone, "menu itemMyVessels", "My vessels", "vessel_list");
            Shows(phone, "menu itemBoatDetails", "Vessel details", "boatDetailsListlinearLayout");
            Shows(phone, "menu itemDealer", "Dealer", "input_dealer_email");
            Shows(phone, "menu itemLegalInfo", "Legal", "webView_legal WebView file:///android_asset/legal.html");
            // A missing asset would show the WebView's load error after the URL.
            Assert.DoesNotContain("ERR_FILE_NOT_FOUND", phone.ScreenAfter("menu itemLegalInfo"));
            Shows(phone, "menu fragment_faq", "FAQ", "fragment_faq_webview");
            // Debugger and Add vessel open separate activities, so their screens are matched by
            // the activity header line rather than by a toolbar title.
            Assert.Contains("== DebugActivity ==", phone.ScreenAfter("menu itemDebugger"));
            Assert.Contains("== AddVesselActivity ==", phone.ScreenAfter("menu itemAddVessel"));
            Shows(phone, "menu itemCaptain", "Captain", "navigation_actionbar_captain_my_view", "gaugeListView");
            // The settings popups: the choice is stored and disabled the next time; the gateways say what they switch.
            Assert.Contains("0 \"km/h\" [disabled]", phone.ScreenAfter("menu itemSpeedMeasurementSystem", 2));
            Assert.Contains("0 \"Enabled\"", phone.ScreenAfter("menu itemEVCGatewayEnabled"));
            // Back closes the popup, then the drawer that stayed open behind it.
            Assert.Contains("drawer_layout DrawerLayout [open]", phone.ScreenAfter("back", 5));
            // Counting backs: 1 after the disclaimer, 2 and 3 leave Debugger and Add vessel, 4
            // closes the speed popup, 5 closes the gateway popup, and 6 closes the drawer.
            // MainActivity is then left with a drawer line that has no [open] mark.
            Assert.Contains("== MainActivity ==\ndrawer_layout DrawerLayout\n", phone.ScreenAfter("back", 6));

            // The tablet script also follows taps on dashboard views such as map, captain_trip and
            // allJourneys, which act as links to other pages.
            var tablet = new HostRun { Tablet = true };
            tablet.Run("tap ok_disclaimer_btn", "back", "tap map", "menu navigation_actionbar_captain_dashboard", "tap captain_trip", "menu navigation_actionbar_captain_my_view", "menu itemHome", "tap allJourneys");

            Assert.Equal(0, tablet.ExitCode);
            // On a tablet the first back lands on Captain's dashboard, which the phone bar lacks.
            // Its My view is recognised by largeGauge0, where the phone shows gaugeListView.
            Shows(tablet, "back", "Captain", "navigation_actionbar_captain_dashboard", "captain_rpm");
            Shows(tablet, "tap map", "Captain", "navigation_actionbar_captain_map", "map_captain_fragment");
            Shows(tablet, "tap captain_trip", "Captain", "navigation_actionbar_captain_trip");
            Shows(tablet, "menu navigation_actionbar_captain_my_view", "Captain", "navigation_actionbar_captain_my_view", "largeGauge0");
            Shows(tablet, "tap allJourneys", "Home", "navigation_actionbar_journey", "recyclerview RecyclerView");
        }
    }
}
