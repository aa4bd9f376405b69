using System.IO;
using System.Linq;
using Xunit;

namespace SelneVio.Tests
{
    /// <summary>
    /// The vessel jobs run through the app's start as a user does: the dongle with the all-zero id
    /// is served by the app's own mock-up, the other one (a0b1c2d3e4f5) is seen by the radio but
    /// never reached.
    /// </summary>
    public class VesselTests
    {
        /// <summary>First use: past the disclaimer, a vessel with a name, the dongle of that list row and a PIN.</summary>
        static string[] FirstVessel(string name, int dongleRow, string pin) => HostRun.FirstVessel(name, dongleRow, $"type edit_dongle_pin {pin}");

        static string[] Photos(HostRun host) => Directory.GetFiles(Path.Combine(host.Data, "files", "Documents"), "*.png");

        [Fact]
        public void AddVesselOnFirstUseIsStoredMadeActiveAndConnected()
        {
            var host = new HostRun();
            host.Run("tap ok_disclaimer_btn", "menu menu_add_vessel_done", "type edit_boat_name Seabird", "tap bleWrapper",
                "swipe EasyConnectDevicelistRefresher down", "row easyconnectdevicelist 0", "type edit_dongle_pin 123456",
                "tap installationTypeWrapper", "row listview 1", "tap boat_placeholder", $"pick {host.Photo()}", "tap btn_apply",
                "type edit_dealer_email dealer@example.com", "menu menu_add_vessel_done", "wait 3000", "menu home");

            Assert.Equal(0, host.ExitCode);
            var empty = host.ScreenAfter("menu menu_add_vessel_done");
            Assert.Contains("errorText TextView \"Please enter a vessel name\"", empty);
            Assert.Contains("menu_add_vessel_done \"Done\" [disabled]", empty);
            Assert.Contains("errorText TextView \"Please select a dongle\"", host.ScreenAfter("type edit_boat_name Seabird"));
            Assert.Contains("deviceGuid TextView \"a0b1c2d3e4f5\"", host.ScreenAfter("swipe EasyConnectDevicelistRefresher down"));
            var photo = Assert.Single(Photos(host));
            Assert.Contains("nav_header_imageButton ImageButton " + photo, host.ScreenAfter("menu home"));

            host.Run("tap ok_disclaimer_btn", "menu itemBoatDetails", "menu itemDealer");
            var details = host.ScreenAfter("menu itemBoatDetails");
            Assert.Contains("boatName EditText \"Seabird\"", details);
            Assert.Contains("easyConnectInterfaceValuePort TextView \"000000000000\"", details);
            Assert.Contains("donglePinPort EditText \"123456\"", details);
            Assert.Contains("installationTypeText TextView \"NonEVC\"", details);
            Assert.Contains("boatImage ImageView " + photo, details);
            Assert.Contains("softwareUpadteVersion TextView \"1.0.22.0\"", details);   // read from the dongle
            Assert.Contains("input_dealer_email EditText \"dealer@example.com\"", host.ScreenAfter("menu itemDealer"));
        }

        [Fact]
        public void MyVesselsChoosesTheActiveVesselAndDeletesVesselsWithTheirPhotos()
        {
            var host = new HostRun();
            host.Run(FirstVessel("Far", 1, "111111").Concat(new[]
            {
                "menu itemAddVessel", "back", "menu itemMyVessels", "tap fab_add_vessel", "type edit_boat_name Near", "tap bleWrapper",
                "row easyconnectdevicelist 0", "tap boat_placeholder", $"pick {host.Photo()}", "tap btn_apply", "menu menu_add_vessel_done",
                "row vessel_list 1", "wait 3000", "menu itemBoatDetails", "menu itemMyVessels", "longrow vessel_list 0", "menu action_delete",
                "longrow vessel_list 0", "menu action_select_all", "menu action_delete", "menu itemBoatDetails",
            }).ToArray());

            Assert.Equal(0, host.ExitCode);
            Assert.Contains("== AddVesselActivity ==", host.ScreenAfter("menu itemAddVessel"));
            var list = host.ScreenAfter("menu menu_add_vessel_done", 2);
            Assert.Contains("boatName TextView \"Far\"\n    BoatNotification TextView \"Active\"", list);
            Assert.Contains("boatName TextView \"Near\"\n    BoatNotification TextView \"\"", list);
            Assert.Contains("boatName TextView \"Near\"\n    BoatNotification TextView \"Active\"", host.ScreenAfter("row vessel_list 1"));
            var near = host.ScreenAfter("menu itemBoatDetails");
            Assert.Contains("boatName EditText \"Near\"", near);
            Assert.Contains("boatImage ImageView ", near);
            Assert.Contains("softwareUpadteVersion TextView \"1.0.22.0\"", near);   // connected to its dongle
            Assert.Contains("action mode \"1 selected\"", host.ScreenAfter("longrow vessel_list 0"));
            var one = host.ScreenAfter("menu action_delete");
            Assert.DoesNotContain("\"Far\"", one);
            Assert.Contains("boatName TextView \"Near\"\n    BoatNotification TextView \"Active\"", one);
            Assert.DoesNotContain("boatName", host.ScreenAfter("menu action_delete", 2));
            Assert.Contains("boatName EditText \"-\"", host.ScreenAfter("menu itemBoatDetails", 2));   // no active vessel
            Assert.Empty(Photos(host));
        }

        [Fact]
        public void EngineParametersShowWhatTheDongleAnsweredUnderTheirHeaders()
        {
            var host = new HostRun();
            host.Run(FirstVessel("Seabird", 0, "123456").Concat(new[]
            {
                "wait 15000", "menu itemBoatDetails", "tap AllParamLink", "swipe evc_about_viewpager left", "swipe evc_about_viewpager left",
            }).ToArray());

            Assert.Equal(0, host.ExitCode);
            var details = host.ScreenAfter("menu itemBoatDetails");
            Assert.Contains("paramDescriptionBoatDetails TextView \"Chassis ID\"\nparamValueBoatDetails TextView \"grodan_boll_____\"", details);
            Assert.Contains("paramDescriptionBoatDetails TextView \"EasyConnect Part number\"\nparamValueBoatDetails TextView \"_simulation\"", details);
            var vessel = host.ScreenAfter("tap AllParamLink");
            Assert.Contains("== EVCAboutActivity ==", vessel);
            Assert.Contains("parameter_group_text_view TextView \"Easy Connect\"\n  [1]\n    parameter_name_text_view TextView \"EasyConnect Part number\"\n    parameter_value_text_view TextView \"_simulation\"", vessel);
            var port = host.ScreenAfter("swipe evc_about_viewpager left");
            Assert.Contains("parameter_group_text_view TextView \"Software\"", port);
            Assert.Contains("parameter_name_text_view TextView \"Chassis ID\"\n    parameter_value_text_view TextView \"grodan_boll_____\"", port);
            Assert.Contains("parameter_name_text_view TextView \"Chassis ID\"\n    parameter_value_text_view TextView \"kalle_stropp____\"", host.ScreenAfter("swipe evc_about_viewpager left", 2));
        }
        [Fact]
        public void PairingAnswersWithTheActiveVesselsPinOnly()
        {
            var host = new HostRun();
            host.Run(new[] { "pair 00:00:00:00:00:00" }.Concat(FirstVessel("Seabird", 0, "123456"))
                .Concat(new[] { "pair 00:00:00:00:00:00", "pair A0:B1:C2:D3:E4:F5" }).ToArray());

            Assert.Equal(0, host.ExitCode);
            Assert.Contains("pair: 00:00:00:00:00:00 pin (none)", host.ScreenAfter("pair 00:00:00:00:00:00"));
            Assert.Contains("pair: 00:00:00:00:00:00 pin 123456, system dialog aborted", host.ScreenAfter("pair 00:00:00:00:00:00", 2));
            Assert.Contains("pair: A0:B1:C2:D3:E4:F5 pin (none)", host.ScreenAfter("pair A0:B1:C2:D3:E4:F5"));
        }

        [Fact]
        public void BoatDetailsChangesAreSavedAndShownAfterARestart()
        {
            var host = new HostRun();
            host.Run(FirstVessel("Seabird", 0, "123456").Concat(new[]
            {
                "menu itemBoatDetails", "type boatName Seagull", "tap donglePortContainer", "row easyconnectdevicelist 1",
                "type donglePinPort 999999", "tap installationTypeContainer", "row listview 1", "tap imageViewPlaceholder",
                $"pick {host.Photo()}", "tap btn_apply", "menu boat_details_save",
            }).ToArray());
            host.Run("tap ok_disclaimer_btn", "menu itemBoatDetails", "menu itemMyVessels");

            Assert.Equal(0, host.ExitCode);
            var details = host.ScreenAfter("menu itemBoatDetails");
            Assert.Contains("boatName EditText \"Seagull\"", details);
            Assert.Contains("easyConnectInterfaceValuePort TextView \"a0b1c2d3e4f5\"", details);
            Assert.Contains("donglePinPort EditText \"999999\"", details);
            Assert.Contains("installationTypeText TextView \"NonEVC\"", details);
            Assert.Contains("boatImage ImageView " + Assert.Single(Photos(host)), details);
            Assert.Contains("boatName TextView \"Seagull\"\n    BoatNotification TextView \"Active\"", host.ScreenAfter("menu itemMyVessels"));
        }
    }
}
