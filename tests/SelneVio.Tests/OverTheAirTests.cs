/*
 * Covers the dongle firmware update in several ways. A scripted host run updates the mock-up
 * dongle from Boat details and checks the screens before, during and after the update. Another
 * test reads the image file's header and the identity payload built from it. Two
 * OverTheAirDownloader runs against the simulated radio must each end in UpdateFailed: one because
 * blocks are refused, one because no dongle is in reach. A last test covers the rules
 * DongleSoftwareVersionMemory uses to decide whether an update is offered. The downloader is used
 * through static members, so the tests that subscribe to its events unsubscribe afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.BLE;
using SelneVio.Platform.OAD;
using SelneVio.Shared;
using SelneVio.Shared.Settings;
using Xunit;

namespace SelneVio.Tests
{
    public class OverTheAirTests
    {
        const string Image = "NMBTGW_BLE_1.0.23.0.bin";

        [Fact]
        public void TheMockUpDongleIsUpdatedFromBoatDetails()
        {
            var host = new HostRun();
            // After the 6000 ms wait, the script taps the version row in Boat details, backs out
            // and taps it again. It then starts the update, presses Back 400 ms in, answers Stay
            // and waits for the update to finish.
            host.Run(HostRun.FirstVessel("Aurora", 0).Concat(new[] { "wait 6000",
                "menu navigation_actionbar_captain_status", "menu itemBoatDetails",
                "tap softwareVersionContainer", "back", "tap softwareVersionContainer",
                "tap actionButton", "dialog Update interface", "wait 400", "back", "dialog Stay", "wait 4000",
                "back", "menu itemCaptain", "menu navigation_actionbar_captain_status" }).ToArray());

            Assert.Equal(0, host.ExitCode);
            // The mock-up reports "1.0" (1.0.22.0): both marks show.
            Assert.Contains("Version 1.0.23.0 is available", host.ScreenAfter("menu navigation_actionbar_captain_status"));
            var details = host.ScreenAfter("menu itemBoatDetails");
            Assert.Contains("softwareUpadteVersion TextView \"1.0.22.0\"", details);
            Assert.Contains("uploadNewVersionArrow", details);
            // Count 2 is the second tap on the version row, whose screen lists the available
            // version and the release notes.
            var screen = host.ScreenAfter("tap softwareVersionContainer", 2);
            Assert.Contains("availableVersion TextView \"1.0.23.0\"", screen);
            Assert.Contains("Fixes iOS bonding issue", screen);
            // During the update: locked, partway, and Back asks first.
            var back = host.ScreenAfter("back", 2);
            Assert.Contains("orientation: locked", back);
            Assert.Contains("dialog \"Cancel update\"", back);
            // At least one progress line anywhere in the output must show a value other than 0 and
            // 100, so a partial step was printed.
            Assert.Contains(System.Text.RegularExpressions.Regex.Matches(host.Output, @"ProgressBar (\d+)/100"), m => m.Groups[1].Value is not ("0" or "100"));
            var done = host.ScreenAfter("wait 4000");
            Assert.Contains("Update successful", done);
            Assert.Contains("ProgressBar 100/100", done);
            Assert.DoesNotContain("orientation", done);
            // One tap opened one update screen, so Back returns to Boat details, now up to date.
            details = host.ScreenAfter("back", 3);
            Assert.Contains("softwareUpadteVersion TextView \"1.0.23.0\"", details);
            Assert.DoesNotContain("uploadNewVersionArrow", details);
            // The second opening of Captain status comes after the update, and it no longer shows
            // the update section.
            Assert.DoesNotContain("interfaceUpdateSection", host.ScreenAfter("menu navigation_actionbar_captain_status", 2));
        }

        [Fact]
        public void TheImageHeaderGivesTheIdentityTheDongleChecks()
        {
            // The identity payload must repeat the header's id, bim version, type and software
            // version, and carry the same length as the metadata.
            var image = OADBinaryReader.ReadBinaryFile(Image);

            Assert.Equal("NMBTGWBL", image.metadata.imgID_Str);
            Assert.Equal(new byte[] { 1, 0, 23, 0 }, image.metadata.softVer);
            Assert.Equal(4096u, image.metadata.len);
            var identity = image.imageIdentityPayload;
            Assert.Equal(22, identity.headerBytes.Length);
            Assert.Equal("NMBTGWBL", identity.imgID_Str);
            Assert.Equal(image.metadata.bimVer, identity.bimVer);
            Assert.Equal(image.metadata.imgType, identity.imgType);
            Assert.Equal(new byte[] { 1, 0, 23, 0 }, identity.softVer);
            // The length is the image's byte count and the copy status is "new image".
            Assert.Equal(4096u, identity.len);
            Assert.Equal(0xFE, identity.imgCpStat);
        }

        [Fact]
        public async Task BlocksTheDongleKeepsRefusingFailTheUpdateWithoutEnablingTheImage()
        {
            AppStart.Run();
            // A dongle in reach whose link falls to the smallest MTU once the block size is agreed:
            // it refuses each block as the wrong length.
            var id = Guid.NewGuid().ToString();
            var inRange = Environment.GetEnvironmentVariable("BLE_DONGLES");
            CrossBluetoothLE.SetDonglesInRange(id + "=NMEA2000 EASY CONNECT");
            EventHandler<BlockSizeChangedEventArgs> shrink = (sender, e) => OverTheAirDownloader.ActiveDevice.RequestMtuAsync(23).Wait();
            // BlockSize is cleared so this run negotiates a new size and raises BlockSizeChanged,
            // which fires the shrink handler.
            OverTheAirDownloader.BlockSize = null;
            OverTheAirDownloader.BlockSizeChanged += shrink;
            try
            {
                // The refused blocks must end in UpdateFailed rather than an exception, and the
                // dongle must still report "1.0" afterwards.
                await OverTheAirDownloader.PerformOverTheAirDownload(id, Image);

                Assert.Equal(OverTheAirDownloader.OADState.UpdateFailed, OverTheAirDownloader.State);
                Assert.Equal("1.0", await OverTheAirDownloader.GetImageVersionOnDevice(id));
            }
            finally
            {
                OverTheAirDownloader.BlockSizeChanged -= shrink;
                // Disconnecting and restoring BLE_DONGLES put the static downloader and the
                // simulated radio back for later tests.
                await OverTheAirDownloader.Disconnect();
                CrossBluetoothLE.SetDonglesInRange(inRange);
            }
        }

        [Fact]
        public async Task TheUpdateFailsWhenTheDongleIsOutOfReach()
        {
            // The radio finds no such dongle: the failure is reported, not thrown.
            var states = new List<OverTheAirDownloader.OADState>();
            // States are recorded in order, so an exact Updating then UpdateFailed sequence shows
            // that no other state was entered.
            EventHandler<StateChangedEventArgs> changed = (sender, e) => states.Add(e.State);
            OverTheAirDownloader.StateChanged += changed;
            await OverTheAirDownloader.PerformOverTheAirDownload(Guid.NewGuid().ToString(), Image);
            OverTheAirDownloader.StateChanged -= changed;
            Assert.Equal(new[] { OverTheAirDownloader.OADState.Updating, OverTheAirDownloader.OADState.UpdateFailed }, states);
        }

        [Fact]
        public void AnUpdateIsOfferedOnlyForAKnownOlderVersion()
        {
            // A fresh GUID as the dongle id gives a dongle with no stored version, so no update is
            // offered at first.
            var boat = new Boat { Name = "Firmware", Installation = Boat.InstallationType.EVC, DongleGUIDPort = Guid.NewGuid().ToString() };
            UserSettings.AddBoat(boat);
            UserSettings.ActiveBoat = boat;
            var dongle = boat.DongleGUIDPort;

            Assert.False(DongleSoftwareVersionMemory.IsUpdateAvailable(dongle));
            // "1.0" is how dongles before 1.0.22.0 report themselves.
            DongleSoftwareVersionMemory.UpdateDongleSoftwareVersion(dongle, "1.0");
            Assert.Equal("1.0.22.0", DongleSoftwareVersionMemory.GetDongleSoftwareVersionAsString(dongle));
            Assert.True(DongleSoftwareVersionMemory.IsUpdateAvailable(dongle));
            Assert.True(DongleSoftwareVersionMemory.IsNewDongleSoftwareVersionAvaiable);

            DongleSoftwareVersionMemory.UpdateDongleSoftwareVersion(dongle, "1.0.23.0");
            Assert.False(DongleSoftwareVersionMemory.IsUpdateAvailable(dongle));
            Assert.False(DongleSoftwareVersionMemory.IsNewDongleSoftwareVersionAvaiable);
            // "v1.1" offers nothing. "unknown" is shown as "?" and offers nothing either.
            DongleSoftwareVersionMemory.UpdateDongleSoftwareVersion(dongle, "v1.1");
            Assert.False(DongleSoftwareVersionMemory.IsUpdateAvailable(dongle));
            DongleSoftwareVersionMemory.UpdateDongleSoftwareVersion(dongle, "unknown");
            Assert.Equal("?", DongleSoftwareVersionMemory.GetDongleSoftwareVersionAsString(dongle));
            Assert.False(DongleSoftwareVersionMemory.IsUpdateAvailable(dongle));
        }
    }
}
