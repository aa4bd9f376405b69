using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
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
            host.Run("tap ok_disclaimer_btn", "type edit_boat_name Aurora", "tap bleWrapper", "row easyconnectdevicelist 0",
                "menu menu_add_vessel_done", "wait 6000",
                "menu navigation_actionbar_captain_status", "menu itemBoatDetails",
                "tap softwareVersionContainer", "back", "tap softwareVersionContainer",
                "tap actionButton", "dialog Update interface", "wait 400", "back", "dialog Stay", "wait 4000",
                "back", "menu itemCaptain", "menu navigation_actionbar_captain_status");

            Assert.Equal(0, host.ExitCode);
            // The mock-up reports "1.0" (1.0.22.0): both marks show.
            Assert.Contains("Version 1.0.23.0 is available", host.ScreenAfter("menu navigation_actionbar_captain_status"));
            var details = host.ScreenAfter("menu itemBoatDetails");
            Assert.Contains("softwareUpadteVersion TextView \"1.0.22.0\"", details);
            Assert.Contains("uploadNewVersionArrow", details);
            var screen = host.ScreenAfter("tap softwareVersionContainer", 2);
            Assert.Contains("availableVersion TextView \"1.0.23.0\"", screen);
            Assert.Contains("Fixes iOS bonding issue", screen);
            // During the update: locked, partway, and Back asks first.
            var back = host.ScreenAfter("back", 2);
            Assert.Contains("orientation: locked", back);
            Assert.Contains("dialog \"Cancel update\"", back);
            Assert.Contains(System.Text.RegularExpressions.Regex.Matches(host.Output, @"ProgressBar (\d+)/100"), m => m.Groups[1].Value is not ("0" or "100"));
            var done = host.ScreenAfter("wait 4000");
            Assert.Contains("Update successful", done);
            Assert.Contains("ProgressBar 100/100", done);
            Assert.DoesNotContain("orientation", done);
            // One tap opened one update screen, so Back returns to Boat details, now up to date.
            details = host.ScreenAfter("back", 3);
            Assert.Contains("softwareUpadteVersion TextView \"1.0.23.0\"", details);
            Assert.DoesNotContain("uploadNewVersionArrow", details);
            Assert.DoesNotContain("interfaceUpdateSection", host.ScreenAfter("menu navigation_actionbar_captain_status", 2));
        }

        [Fact]
        public void TheImageHeaderGivesTheIdentityTheDongleChecks()
        {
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
        public async Task TheImageGoesOverBlockByBlockUntilTheDongleSaysComplete()
        {
            var dongle = new ScriptedDongle();

            Assert.Equal(OverTheAirDownloader.OADState.UpdateSucceeded, await Download(dongle));

            // Block size 244 less the 4-byte block number: 17 blocks of 240 bytes and one of 16.
            Assert.Equal(Enumerable.Range(0, 18).Select(i => (uint)i), dongle.Blocks.Select(b => b.Number));
            Assert.Equal(16, dongle.Blocks.Last().Data.Length);
            Assert.Equal(OADBinaryReader.ReadBinaryFile(Image).metadata.imgID, dongle.Received.Take(8));
            Assert.Equal(4096, dongle.Received.Count);
            Assert.True(dongle.Enabled);
            Assert.Equal(1f, OverTheAirDownloader.OADProgress);
        }

        [Fact]
        public async Task ARefusedBlockIsSentAgainUpToSixTimes()
        {
            // Refused twice, then taken: the update goes on.
            var dongle = new ScriptedDongle { Refuse = (block, tries) => block == 5 && tries < 2 };
            Assert.Equal(OverTheAirDownloader.OADState.UpdateSucceeded, await Download(dongle));
            Assert.Equal(3, dongle.Blocks.Count(b => b.Number == 5));
            Assert.Equal(4096, dongle.Received.Count);

            // Always refused: six tries, then the update fails without enabling the image.
            dongle = new ScriptedDongle { Refuse = (block, tries) => block == 2 };
            Assert.Equal(OverTheAirDownloader.OADState.UpdateFailed, await Download(dongle));
            Assert.Equal(6, dongle.Blocks.Count(b => b.Number == 2));
            Assert.False(dongle.Enabled);
        }

        [Fact]
        public async Task TheUpdateFailsWhenTheDongleRefusesTheImageOrIsOutOfReach()
        {
            var dongle = new ScriptedDongle { IdentityStatus = (byte)OADReturnValue.OAD_INCOMPATIBLE_IMAGE };
            Assert.Equal(OverTheAirDownloader.OADState.UpdateFailed, await Download(dongle));
            Assert.Empty(dongle.Blocks);

            // The radio finds no such dongle: the failure is reported, not thrown.
            var states = new List<OverTheAirDownloader.OADState>();
            EventHandler<StateChangedEventArgs> changed = (sender, e) => states.Add(e.State);
            OverTheAirDownloader.StateChanged += changed;
            await OverTheAirDownloader.PerformOverTheAirDownload(Guid.NewGuid().ToString(), Image);
            OverTheAirDownloader.StateChanged -= changed;
            Assert.Equal(new[] { OverTheAirDownloader.OADState.Updating, OverTheAirDownloader.OADState.UpdateFailed }, states);

            // With no active vessel (the last one deleted while Status still offers the update) the
            // update screen still opens; an update from it then fails for want of a dongle.
            UserSettings.ActiveBoat = null;
            new SelneVio.Android.OverTheAirActivity();
        }

        [Fact]
        public void AnUpdateIsOfferedOnlyForAKnownOlderVersion()
        {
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
            DongleSoftwareVersionMemory.UpdateDongleSoftwareVersion(dongle, "v1.1");
            Assert.False(DongleSoftwareVersionMemory.IsUpdateAvailable(dongle));
            DongleSoftwareVersionMemory.UpdateDongleSoftwareVersion(dongle, "unknown");
            Assert.Equal("?", DongleSoftwareVersionMemory.GetDongleSoftwareVersionAsString(dongle));
            Assert.False(DongleSoftwareVersionMemory.IsUpdateAvailable(dongle));
        }

        /// <summary>The update on the dongle already connected (no reconnect), ending with the link let go.</summary>
        static async Task<OverTheAirDownloader.OADState> Download(ScriptedDongle dongle)
        {
            await OverTheAirDownloader.Disconnect();
            OverTheAirDownloader.ActiveDevice = dongle;
            await OverTheAirDownloader.PerformOverTheAirDownload(dongle.Id.ToString(), Image, false);
            await OverTheAirDownloader.Disconnect();
            return OverTheAirDownloader.State;
        }

        /// <summary>
        /// A dongle whose OAD service answers each write at once: block size 244, the identity with
        /// IdentityStatus, each block with the next one (or, where Refuse says so, the same one again),
        /// completion once the image's length has arrived.
        /// </summary>
        class ScriptedDongle : IDevice
        {
            readonly Characteristic identify, block, control;
            uint length;

            public ScriptedDongle()
            {
                identify = new Characteristic("f000ffc1-0451-4000-b000-000000000000", OnIdentify);
                block = new Characteristic("f000ffc2-0451-4000-b000-000000000000", OnBlock);
                control = new Characteristic("f000ffc5-0451-4000-b000-000000000000", OnControl);
                Services = new List<IService>
                {
                    new Service("00001800-0000-1000-8000-00805f9b34fb"),
                    new Service("0000180a-0000-1000-8000-00805f9b34fb"),
                    new Service("f000ffc0-0451-4000-b000-000000000000", identify, block, control),
                };
            }

            public byte IdentityStatus { get; set; }
            public Func<uint, int, bool> Refuse { get; set; } = (number, tries) => false;
            public List<(uint Number, byte[] Data)> Blocks { get; } = new List<(uint, byte[])>();
            public List<byte> Received { get; } = new List<byte>();
            public bool Enabled { get; private set; }
            IList<IService> Services { get; }

            void OnIdentify(byte[] data)
            {
                length = BitConverter.ToUInt32(data, 14);
                identify.Notify(IdentityStatus);
            }

            void OnControl(byte[] data)
            {
                switch (data[0])
                {
                    case 0x01: control.Notify(0x01, 244, 0x00); break;
                    case 0x03: BlockRequest(OADReturnValue.OAD_SUCCESS, 0); break;
                    case 0x04: Enabled = true; control.Notify(0x04, 0x00); break;
                    default: control.Notify(data[0], 0x00); break;
                }
            }

            void OnBlock(byte[] data)
            {
                var number = BitConverter.ToUInt32(data, 0);
                var tries = Blocks.Count(b => b.Number == number);
                Blocks.Add((number, data.Skip(4).ToArray()));
                if (Refuse(number, tries))
                {
                    BlockRequest(OADReturnValue.OAD_DL_NOT_COMPLETE, number);
                    return;
                }
                Received.AddRange(data.Skip(4));
                if (Received.Count < length)
                    BlockRequest(OADReturnValue.OAD_SUCCESS, number + 1);
                else
                    BlockRequest(OADReturnValue.OAD_DL_COMPLETE, 0);
            }

            void BlockRequest(OADReturnValue status, uint next) =>
                control.Notify(new byte[] { 0x12, (byte)status }.Concat(BitConverter.GetBytes(next)).ToArray());

            public Guid Id { get; } = Guid.NewGuid();
            public string Name => "Scripted dongle";
            public int Rssi => -60;
            public object NativeDevice => null;
            public DeviceState State => DeviceState.Connected;
            public IList<AdvertisementRecord> AdvertisementRecords { get; } = new List<AdvertisementRecord>();
            public Task<bool> UpdateRssiAsync() => Task.FromResult(true);
            public Task<IList<IService>> GetServicesAsync(CancellationToken cancellationToken = default) => Task.FromResult(Services);
            public Task<IService> GetServiceAsync(Guid id, CancellationToken cancellationToken = default) => Task.FromResult(Services.FirstOrDefault(s => s.Id == id));
            public Task<int> RequestMtuAsync(int requestValue) => Task.FromResult(requestValue);
            public bool UpdateConnectionInterval(ConnectionInterval interval) => true;
            public void Dispose()
            {
            }
        }

        class Service : IService
        {
            readonly IList<ICharacteristic> characteristics;

            public Service(string uuid, params ICharacteristic[] characteristics)
            {
                Id = Guid.Parse(uuid);
                this.characteristics = characteristics;
            }

            public Guid Id { get; }
            public string Name => Id.ToString();
            public bool IsPrimary => true;
            public IDevice Device => null;
            public Task<IList<ICharacteristic>> GetCharacteristicsAsync() => Task.FromResult(characteristics);
            public Task<ICharacteristic> GetCharacteristicAsync(Guid id) => Task.FromResult(characteristics.FirstOrDefault(c => c.Id == id));
            public void Dispose()
            {
            }
        }

        class Characteristic : ICharacteristic
        {
            readonly Action<byte[]> written;

            public Characteristic(string uuid, Action<byte[]> written)
            {
                Id = Guid.Parse(uuid);
                this.written = written;
            }

            public event EventHandler<CharacteristicUpdatedEventArgs> ValueUpdated;

            /// <summary>The dongle's answer, as a notification.</summary>
            public void Notify(params byte[] value)
            {
                Value = value;
                ValueUpdated?.Invoke(this, new CharacteristicUpdatedEventArgs(this));
            }

            public Guid Id { get; }
            public string Uuid => Id.ToString();
            public string Name => Uuid;
            public byte[] Value { get; private set; } = new byte[0];
            public string StringValue => "";
            public CharacteristicPropertyType Properties => CharacteristicPropertyType.Write | CharacteristicPropertyType.Notify;
            public CharacteristicWriteType WriteType { get; set; }
            public bool CanRead => false;
            public bool CanWrite => true;
            public bool CanUpdate => true;
            public IService Service => null;
            public Task<byte[]> ReadAsync(CancellationToken cancellationToken = default) => Task.FromResult(Value);
            public Task<bool> WriteAsync(byte[] data, CancellationToken cancellationToken = default)
            {
                written(data);
                return Task.FromResult(true);
            }
            public Task StartUpdatesAsync() => Task.CompletedTask;
            public Task StopUpdatesAsync() => Task.CompletedTask;
            public Task<IList<IDescriptor>> GetDescriptorsAsync(CancellationToken cancellationToken = default) => Task.FromResult<IList<IDescriptor>>(new List<IDescriptor>());
            public Task<IDescriptor> GetDescriptorAsync(Guid id, CancellationToken cancellationToken = default) => Task.FromResult<IDescriptor>(null);
        }
    }
}
