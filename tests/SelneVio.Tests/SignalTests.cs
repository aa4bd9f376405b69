using System;
using SelneVio.Platform.Helpers;
using SelneVio.Shared;
using SelneVio.Shared.Settings;
using Xunit;

namespace SelneVio.Tests
{
    public class SignalTests
    {
        static readonly SignalDatabase Signals = Singleton<SignalDatabase>.Instance;

        public SignalTests()
        {
            var boat = new Boat { Name = "Signals", Installation = Boat.InstallationType.EVC };
            UserSettings.AddBoat(boat);
            UserSettings.ActiveBoat = boat;
        }

        [Fact]
        public void DecodesShiftMaskSignAndScale()
        {
            // Two 16-bit engine speeds in one value, raw / 8 rpm: port 8000 (1000 rpm), starboard 16000.
            var speeds = BitConverter.GetBytes(8000u | 16000u << 16);
            Assert.Equal(1000, Signals.EngineSpeedPort.ByteArrayToSignalValue(speeds));
            Assert.Equal(2000, Signals.EngineSpeedStarboard.ByteArrayToSignalValue(speeds));

            // 8-bit coolant temperature with -40 added; the bytes not given read as 0xFF.
            Assert.Equal(50, Signals.EngineCoolantTemperaturePort.ByteArrayToSignalValue(new byte[] { 90 }));

            // Signed 16-bit NMEA rudder angle, radians / 10000: 0xFFF6 is -10.
            var rudder = new byte[] { 0xF6, 0xFF, 0x10, 0x27 };
            Assert.Equal(-0.001, Signals.RudderAngleAbsNMEAPort.ByteArrayToSignalValue(rudder).Value, 6);
            Assert.Equal(1.0, Signals.RudderAngleAbsNMEAStarboard.ByteArrayToSignalValue(rudder).Value, 6);
        }

        [Fact]
        public void OnTwinNonEvcOnlyAStarboardValueNextToItsPortTwinSkipsItsShift()
        {
            var boat = new Boat { Name = "Twin", Installation = Boat.InstallationType.TwinNonEVC };
            UserSettings.AddBoat(boat);
            UserSettings.ActiveBoat = boat;

            // Each dongle sends its own engine in the first slot: the starboard one reads it there.
            Assert.Equal(1000, Signals.EngineSpeedStarboard.ByteArrayToSignalValue(BitConverter.GetBytes(8000u)));
            // A vessel value keeps its place: longitude is the second 32-bit value, not the latitude.
            var position = BitConverter.GetBytes(2600000000u | (ulong)2200000000u << 32);
            Assert.Equal(50, Signals.PositionWGS84Latitude.ByteArrayToSignalValue(position).Value, 6);
            Assert.Equal(10, Signals.PositionWGS84Longitude.ByteArrayToSignalValue(position).Value, 6);
            // And so does the starboard centre engine, after the other three speeds.
            Assert.Equal(500, Signals.EngineSpeedStarboardCenter.ByteArrayToSignalValue(BitConverter.GetBytes((ulong)4000u << 48)));
        }

        [Fact]
        public void RejectsSentinelsAndOutOfRangeValues()
        {
            Assert.Null(Signals.EngineSpeedPort.ByteArrayToSignalValue(null));
            Assert.Null(Signals.EngineSpeedPort.ByteArrayToSignalValue(new byte[0]));                  // all 0xFF: error value
            Assert.Null(Signals.EngineSpeedPort.ByteArrayToSignalValue(new byte[] { 0xFE, 0xFF }));    // missing value
            Assert.Null(Signals.EngineSpeedPort.ByteArrayToSignalValue(new byte[] { 0xF9, 0xFF }));    // 65529 / 8 rpm, above 8191
            Assert.Null(Signals.RudderAngleAbsNMEAPort.ByteArrayToSignalValue(new byte[] { 0x00, 0x80 })); // NMEA error 0x8000

            // Latitude is raw / 10^7 - 210 and must lie within -90..90.
            Assert.Equal(50, Signals.PositionWGS84Latitude.ByteArrayToSignalValue(BitConverter.GetBytes(2600000000u)).Value, 6);
            Assert.Null(Signals.PositionWGS84Latitude.ByteArrayToSignalValue(BitConverter.GetBytes(0u)));
        }
    }
}
