using System.IO;
using System.Linq;
using Android.Graphics;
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
        static string[] FirstVessel(string name, int dongleRow, string pin) => new[]
        {
            "tap ok_disclaimer_btn", $"type edit_boat_name {name}", "tap bleWrapper",
            $"row easyconnectdevicelist {dongleRow}", $"type edit_dongle_pin {pin}", "menu menu_add_vessel_done",
        };

        /// <summary>A PNG picture for the system picker to answer with.</summary>
        static string Photo(HostRun host)
        {
            var path = host.Data + "-photo.png";
            using (var file = File.Create(path))
            {
                Bitmap.CreateBitmap(64, 36, Bitmap.Config.Argb8888).Compress(Bitmap.CompressFormat.Png, 100, file);
            }
            return path;
        }

        static string[] Photos(HostRun host) => Directory.GetFiles(System.IO.Path.Combine(host.Data, "files", "Documents"), "*.png");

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
                $"pick {Photo(host)}", "tap btn_apply", "menu boat_details_save",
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
