using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace SelneVio.Tests
{
    /// <summary>
    /// The live data jobs as a user runs them, with a vessel whose dongle is the app's own mock-up
    /// (all-zero GUID), whose Stable values are: oil 232 kPa, coolant 85 °C, depth 15 m, fuel 83 %,
    /// battery 13.8 V, range 250 km, trip 1000 km, fuel used 50 l, and no heading.
    /// </summary>
    public class LiveDataHostTests : IClassFixture<LiveDataHostTests.Sessions>
    {
        public class Sessions
        {
            internal readonly HostRun Phone = new HostRun();
            internal readonly HostRun PhoneRestarted = new HostRun();
            internal readonly HostRun Tablet = new HostRun { Tablet = true };
            internal readonly HostRun TabletRestarted = new HostRun { Tablet = true };
            internal readonly HostRun NoDataService = new HostRun();
            internal readonly HostRun Switched = new HostRun();
            internal readonly HostRun BluetoothOff = new HostRun();

            public Sessions()
            {
                Phone.Run(AddVessel(0, "wait 4000", "screen", "menu itemOverallMeasurementSystem", "dialog Imperial", "wait 1000",
                    "heading 90.5", "wait 1000", "location 54.3 11.2 120.5", "menu itemCompassVsGpsHeading", "dialog GPS heading", "wait 500",
                    "row recyclerView 0", "menu gauge_type_fuel", "menu navigation_actionbar_captain_trip", "row listTrip 0", "menu menu_fuelused",
                    "menu itemSpeedMeasurementSystem", "dialog mph", "menu navigation_actionbar_captain_my_view", "menu itemDebugger", "wait 1000",
                    "start DealerWebViewActivity", "back", "wait 1000"));
                Phone.Copy(PhoneRestarted);
                PhoneRestarted.Run("tap ok_disclaimer_btn", "menu navigation_actionbar_captain_trip", "wait 5000");

                Tablet.Run(AddVessel(0, "wait 4000", "screen", "menu navigation_actionbar_captain_my_view", "wait 1500",
                    "tap bg", "menu gauge_popup_engine_speed", "tap gauge_background", "menu action_gauge_type_batery",
                    "menu itemDebugger", "back", "menu navigation_actionbar_captain_trip", "wait 1000", "tap gauge_textview_content", "menu gauge_type_menu_trip"));
                Tablet.Copy(TabletRestarted);
                // Stored choices the popups did not make: a rudder in a small gauge, engine speed in a text tile.
                var preferences = Path.Combine(TabletRestarted.Data, "files", "Documents", ".settings", "preferences.json");
                var settings = JObject.Parse(File.ReadAllText(preferences));
                var gauges = JObject.Parse((string)settings["GaugeConfigurationKey"]);
                gauges["GaugeContentTypeForGaugePositionDict"]["SmallGauge0"] = 9;
                gauges["GaugeContentTypeForGaugePositionDict"]["SquareGauge0"] = 0;
                settings["GaugeConfigurationKey"] = gauges.ToString();
                File.WriteAllText(preferences, settings.ToString());
                TabletRestarted.Run("tap ok_disclaimer_btn", "menu navigation_actionbar_captain_my_view", "wait 5000", "tap gauge_background",
                    "menu navigation_actionbar_captain_trip");

                // The other dongle answers the radio but has no data service. Its attempts fail about every 2 s and go on
                // behind the dialog, each third one showing it: Try again is pressed midway between those, not as one fails.
                NoDataService.Run(AddVessel(1, "wait 15000", "dialog Try again", "wait 12000", "dialog Boat Details"));

                // A second vessel on the other dongle, which then leaves reach, is chosen.
                Switched.Run(AddVessel(0, new[] { "wait 4000", "menu itemAddVessel", "type edit_boat_name Far", "tap bleWrapper",
                    "row easyconnectdevicelist 1", "menu menu_add_vessel_done", "dongles 00000000-0000-0000-0000-000000000000=NMEA2000 EASY CONNECT",
                    "menu itemMyVessels", "row vessel_list 1", "menu itemCaptain", "wait 2000" }.Concat(Enumerable.Repeat("wait 1000", 14)).ToArray()));

                BluetoothOff.Run(AddVessel(0, "wait 6000", "bluetooth off", "wait 3000", "bluetooth on", "wait 5000"));
            }

            /// <summary>The first run: a vessel named Mock with the dongle in that row of the list, then the commands.</summary>
            static string[] AddVessel(int dongleRow, params string[] then) => HostRun.FirstVessel("Mock", dongleRow).Concat(then).ToArray();
        }

        readonly Sessions sessions;

        public LiveDataHostTests(Sessions sessions)
        {
            this.sessions = sessions;
        }

        [Fact]
        public void PhoneConnectsAndShowsTheMockUpsValuesInTheChosenUnits()
        {
            var phone = sessions.Phone;
            Assert.Equal(0, phone.ExitCode);
            // No vessel yet: the popup offers adding one; connected: it has gone.
            Assert.Contains("popup\n  _popupTitle TextView \"No dongle set\"", phone.ScreenAfter("menu menu_add_vessel_done"));
            var metric = phone.ScreenAfter("screen");
            Assert.DoesNotContain("popup", metric);
            Assert.Contains("gauge_left_unit_text TextView \"°C\"\n    gauge_right_value_text TextView \"85\"", metric);
            Assert.Contains("gauge_left_unit_text TextView \"m\"\n    gauge_right_value_text TextView \"15\"", metric);
            Assert.Contains("gauge_left_unit_text TextView \"kPa\"\n    gauge_right_value_text TextView \"232\"", metric);
            Assert.Contains("gauge_left_unit_text TextView \"%\"\n    gauge_right_value_text TextView \"83\"", metric);
            Assert.Contains("gauge_center_icon ImageView @drawable/Battery_48\n    gauge_center_unit_text TextView \"V\"\n    gauge_right_value_text TextView \"13.8\"", metric);

            var imperial = phone.ScreenAfter("wait 1000");
            // The engine speed sweeps: it has moved on a second later.
            string Rpm(string screen) => Regex.Match(screen, "gauge_left_value_text TextView \"(\\d+)\"\n(?:.*\n){0,2}    gauge_center_unit_text TextView \"rpm\"").Groups[1].Value;
            Assert.NotEqual("", Rpm(metric));
            Assert.NotEqual(Rpm(metric), Rpm(imperial));
            Assert.Contains("gauge_left_unit_text TextView \"°F\"\n    gauge_right_value_text TextView \"185\"", imperial);
            Assert.Contains("gauge_left_unit_text TextView \"ft\"\n    gauge_right_value_text TextView \"49\"", imperial);
            Assert.Contains("gauge_left_unit_text TextView \"psi\"\n    gauge_right_value_text TextView \"34\"", imperial);

            var debug = phone.ScreenAfter("wait 1000", 3);
            Assert.Contains("== DebugActivity ==", debug);
            Assert.Contains("stateMachine: Connected", debug);
            Assert.Contains("OilPressure: 232 kPa", debug);
            Assert.Contains("CurrentDepth: 15.00 m", debug);
            // Back from a screen that covered it, the debug screen follows the values again.
            string DebugRpm(string screen) => Regex.Match(screen, "EngineSpeed: (\\d+) rpm").Groups[1].Value;
            var returned = DebugRpm(phone.ScreenAfter("back"));
            Assert.NotEqual("", returned);
            Assert.NotEqual(returned, DebugRpm(phone.ScreenAfter("wait 1000", 4)));
        }

        [Fact]
        public void CompassStripFollowsThePhonesHeadingUnderCompassHeadingAndIsHiddenUnderGpsHeading()
        {
            // The mock-up gives no heading: under "Compass heading" the phone's compass, then a fresh
            // GPS bearing; under "GPS heading" the strip is hidden.
            Assert.Contains("compassview CompassView \"90\"", sessions.Phone.ScreenAfter("wait 1000", 2));
            Assert.Contains("compassview CompassView \"120\"", sessions.Phone.ScreenAfter("location 54.3 11.2 120.5"));
            Assert.DoesNotContain("compassview", sessions.Phone.ScreenAfter("dialog GPS heading"));
        }

        [Fact]
        public void PhonePopupsChangeTheGaugeAndTripRowsAndTheChoiceIsKept()
        {
            Assert.Contains("[0]\n    gauge_left_icon_content LinearLayout\n    gauge_left_icon ImageView @drawable/Fuel_Level_48", sessions.Phone.ScreenAfter("menu gauge_type_fuel"));
            // 50 l used, in US gallons as the overall unit is imperial.
            Assert.Contains("[0]\n    imgIcon ImageView @drawable/tripcomputer_fuelused\n    textValue TextView \"13\"\n    textUnit TextView \"g\"", sessions.Phone.ScreenAfter("menu menu_fuelused"));

            var restarted = sessions.PhoneRestarted.ScreenAfter("wait 5000");
            Assert.Equal(0, sessions.PhoneRestarted.ExitCode);
            Assert.Contains("[0]\n    imgIcon ImageView @drawable/tripcomputer_fuelused\n    textValue TextView \"13\"", restarted);
        }

        [Fact]
        public void APageThatComesBackShowsTheLabelsOfUnitsChosenWhileItWasAway()
        {
            // Imperial chosen on My view: Trip's fuel used in US gallons; mph chosen on Trip: My view's speed.
            Assert.Matches("imgIcon ImageView @drawable/tripcomputer_fuelused\n    textValue TextView \".*\"\n    textUnit TextView \"g\"", sessions.Phone.ScreenAfter("menu navigation_actionbar_captain_trip"));
            Assert.Contains("gauge_left_icon ImageView @drawable/Speed_48\n    gauge_left_unit_text TextView \"mph\"", sessions.Phone.ScreenAfter("menu navigation_actionbar_captain_my_view"));
        }

        [Fact]
        public void TabletDashboardShowsRpmFuelMapTripAndFaults()
        {
            var dashboard = sessions.Tablet.ScreenAfter("screen");
            Assert.Equal(0, sessions.Tablet.ExitCode);
            Assert.Matches("rpm_text_port TextView \"\\d+\"", dashboard);
            Assert.Contains("fuelValue_top_tv TextView \"83 %\"", dashboard);
            Assert.Contains("(map) markers [54.", dashboard);
            Assert.Contains("imgIcon ImageView @drawable/tripcomputer_distanceempty\n    textValue TextView \"135\"\n    textUnit TextView \"nm\"", dashboard);
            Assert.Contains("captain_status_count TextView \"4\"", dashboard);
        }

        [Fact]
        public void TabletRoundGaugesAndTilesShowTheValuesAndTheirNeedles()
        {
            var myView = sessions.Tablet.ScreenAfter("wait 1500");
            // Needle: the value's share of the scale's maximum, rounded up below 65 %, then the dial's angle.
            Assert.Contains("gauge_icon ImageView @drawable/ic_helm_oil\nneedle_black ImageView rotation 117.6\nneedle_center ImageView\nrpm_text TextView \"232\"\nunit_text TextView \"kPa\"", myView);
            Assert.Contains("gauge_icon ImageView @drawable/ic_helm_fuel\nneedle_black ImageView rotation 259.7\nneedle_center ImageView\nrpm_text TextView \"83\"", myView);
            Assert.Contains("gauge_value_text TextView \"15m\"\ngauge_unit_text TextView \"Depth\"", myView);

            Assert.Contains("largeGauge0 FrameLayout\nbg ImageView", sessions.Tablet.ScreenAfter("menu gauge_popup_engine_speed"));
            Assert.Contains("gauge_unit_text TextView \"Voltage\"", sessions.Tablet.ScreenAfter("menu action_gauge_type_batery"));
            // Back from another screen, the tile keeps the type just chosen.
            Assert.Contains("gauge_unit_text TextView \"Voltage\"", sessions.Tablet.ScreenAfter("back"));
            Assert.Contains("gauge_textview_header TextView \"Trip distance\"\ngauge_textview_text TextView \"540\"", sessions.Tablet.ScreenAfter("menu gauge_type_menu_trip"));
        }

        [Fact]
        public void TabletChoicesAreKeptAndStoredOnesOutsideAPopupDoNotBreakIt()
        {
            var restarted = sessions.TabletRestarted;
            Assert.Equal(0, restarted.ExitCode);
            var myView = restarted.ScreenAfter("wait 5000");
            Assert.Matches("largeGauge0 FrameLayout\nbg ImageView\n(gauge_value_\\d TextView \"\"\n)+display_x100 TextView \"x100\"\ngauge_icon ImageView @drawable/ic_helm_rpm", myView);
            // The two-segment rudder gauge in the first small slot.
            Assert.Matches("smallGauge0 FrameLayout\nbg ImageView\ngauge_icon ImageView\nneedle_black ImageView rotation -?[\\d.]+\nneedle_center ImageView\n(rudder_arrow_\\w+ ImageView\n)?rpm_text TextView \"\\d+\"\nunit_text TextView \"°\"", myView);
            Assert.Contains("popup menu:\n  action_gauge_type_depth \"Depth\"\n  action_gauge_type_engine_angle \"Engine angle\"", restarted.ScreenAfter("tap gauge_background"));
            Assert.Contains("gauge_textview_header TextView \"Trip distance\"", restarted.ScreenAfter("menu navigation_actionbar_captain_trip"));
        }

        [Fact]
        public void ChoosingAnotherVesselShowsNoneOfTheFirstVesselsValues()
        {
            var host = sessions.Switched;
            Assert.Equal(0, host.ExitCode);
            Assert.Matches("gauge_left_value_text TextView \"\\d+\"\n(?:.*\n){0,2}    gauge_center_unit_text TextView \"rpm\"", host.ScreenAfter("wait 4000"));
            foreach (var screen in new[] { host.ScreenAfter("menu itemCaptain"), host.ScreenAfter("wait 2000") })
            {
                Assert.Contains("gauge_left_unit_text TextView \"rpm\"\n    gauge_right_value_text TextView \"-\"", screen);
            }
        }

        [Fact]
        public void ADongleOutOfReachIsShownNotAvailableAndTriedAgain()
        {
            var host = sessions.Switched;
            var after = host.Output.Substring(host.Output.IndexOf("> row vessel_list 1"));
            int notAvailable = after.IndexOf("_popupTitle TextView \"Dongle not available\"");
            Assert.True(notAvailable > 0, after);
            Assert.True(after.IndexOf("_popupTitle TextView \"Connecting to\"", notAvailable) > 0, after);
            Assert.DoesNotContain("dialog \"Connection failed\"", after);
        }

        [Fact]
        public void ADongleWithoutTheDataServiceEndsInTheErrorDialogWhichRetriesOrOpensBoatDetails()
        {
            var host = sessions.NoDataService;
            Assert.Equal(0, host.ExitCode);
            const string dialog = "dialog \"Connection failed\"\n  \"The connection to the dongle could not be opened.\"\n  [Boat Details]\n  [Try again]";
            Assert.Contains(dialog, host.ScreenAfter("wait 15000"));
            Assert.DoesNotContain("dialog \"", host.ScreenAfter("dialog Try again"));
            Assert.Contains(dialog, host.ScreenAfter("wait 12000"));
            var details = host.ScreenAfter("dialog Boat Details");
            Assert.Contains("toolBarTitle TextView \"Vessel details\"", details);
            Assert.Contains("boatName EditText \"Mock\"", details);
        }

        [Fact]
        public void BluetoothTurnedOffLosesTheConnectionAndEndsTheJourneyUntilItIsOnAgain()
        {
            var host = sessions.BluetoothOff;
            Assert.Equal(0, host.ExitCode);
            Assert.Contains("notification: A journey is ongoing: Journey ", host.ScreenAfter("wait 6000"));
            var off = host.ScreenAfter("bluetooth off");
            Assert.Contains("_popupTitle TextView \"Connection lost\"", off);
            Assert.Contains("notification: There is currently no journey ongoing", off);
            Assert.Contains("_popupTitle TextView \"Connection lost\"", host.ScreenAfter("wait 3000"));
            int from = host.Output.IndexOf("> bluetooth off"), to = host.Output.IndexOf("> bluetooth on");
            Assert.DoesNotContain("Connecting to", host.Output[from..to]);
            // On again, the mock-up connects and its values come back.
            var on = host.ScreenAfter("wait 5000");
            Assert.DoesNotContain("_popupTitle", on);
            Assert.Matches("gauge_center_unit_text TextView \"rpm\"\n    gauge_right_value_text TextView \"\\d+\"", on);
        }
    }
}
