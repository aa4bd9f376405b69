using System;
using System.IO;
using System.Threading.Tasks;
using SelneVio.Platform.Helpers;
using SelneVio.Shared;
using SelneVio.Shared.Settings;
using SelneVio.Shared.SignalLogsDatabase;
using Xunit;

namespace SelneVio.Tests
{
    public class JourneyTests
    {
        static readonly DatabaseController Db = Singleton<DatabaseController>.Instance;
        static readonly Signal EngineSpeed = Singleton<SignalDatabase>.Instance.EngineSpeedPort;

        /// <summary>The port dongle reports this engine speed, and the app logs it.</summary>
        static Task<int> Engine(int rpm)
        {
            Singleton<BLECommunication>.Instance.dongles[0].lastValuesOfCharacteristics[EngineSpeed.characteristicUuid] = BitConverter.GetBytes((ushort)(rpm * 8));
            return Db.SaveSignalLog(EngineSpeed);
        }

        static Task<int> Position(Coordinate at) => Db.SavePositionLog(at, PositionLog.SignalSource.Dongle);

        [Fact]
        public async Task JourneysFollowTheEngineAndKeepOnlyRealTrips()
        {
            UserSettings.ActiveBoat = null;
            AppStart.Run();
            var boat = new Boat { Name = "Journeys", Installation = Boat.InstallationType.EVC };
            UserSettings.AddBoat(boat);
            UserSettings.ActiveBoat = boat;
            await Db.Init(Path.Combine(TestSetup.Home, "journeys.db3"));
            Singleton<BLECommunication>.Instance.StateMachine = BLECommunication.BLEHandlerStates.Connected;

            await Engine(0);
            Assert.Null(Db.GetOngoingJourney);
            await Engine(1000);
            Assert.NotNull(Db.GetOngoingJourney);

            var quay = new Coordinate(57.70, 11.95);
            Assert.True(await Position(quay) > 0);
            Assert.Equal(-1, await Position(new Coordinate(95, 11.95)));                          // not a position
            Assert.Equal(-1, await Position(Coordinate.AddDistanceToCoordinate(quay, 5, 0)));     // under 10 m
            Assert.Equal(-1, await Position(Coordinate.AddDistanceToCoordinate(quay, 5000, 0)));  // faster than 55 m/s

            // Stopped within a minute and 200 m of the start: discarded.
            await Engine(0);
            Assert.Null(Db.GetOngoingJourney);
            Assert.Empty(await Db.GetJourneysAsync());

            // Five minutes and 210 m out: kept, with its end time.
            await Engine(1200);
            Db.GetOngoingJourney.StartTime = DateTime.Now.AddMinutes(-5);
            await Position(quay);
            await Task.Delay(4000);
            Assert.True(await Position(Coordinate.AddDistanceToCoordinate(quay, 210, 0)) > 0);
            await Engine(0);
            var kept = Assert.Single(await Db.GetJourneysAsync());
            Assert.NotNull(kept.EndTime);
        }
    }
}
