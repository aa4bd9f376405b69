using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using SelneVio.Android.LocationProvider;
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

        /// <summary>The app started, a boat of its own chosen and an empty database of its own, the dongle connected.</summary>
        static async Task Start(string name)
        {
            UserSettings.ActiveBoat = null;
            AppStart.Run();
            var boat = new Boat { Name = name, Installation = Boat.InstallationType.EVC };
            UserSettings.AddBoat(boat);
            UserSettings.ActiveBoat = boat;
            await Db.Init(Path.Combine(TestSetup.Home, name + ".db3"));
            Singleton<BLECommunication>.Instance.StateMachine = BLECommunication.BLEHandlerStates.Connected;
        }

        /// <summary>A journey of five minutes along the given points (each reachable from the one before at 55 m/s), then the engine stopped.</summary>
        static async Task<Journey> Trip(params Coordinate[] points)
        {
            await Engine(1200);
            Db.GetOngoingJourney.StartTime = DateTime.Now.AddMinutes(-5);
            var journey = Db.GetOngoingJourney;
            for (int i = 0; i < points.Length; i++)
            {
                if (i > 0)
                {
                    await Task.Delay((int)(Coordinate.CalculateDistance(points[i - 1], points[i]) / 55 * 1000) + 200);
                }
                Assert.True(await Position(points[i]) > 0);
            }
            await Engine(0);
            return journey;
        }

        /// <summary>The journey ended half an hour ago, so a new start is not its resumption.</summary>
        static Task<int> EndedLongAgo(Journey journey)
        {
            journey.EndTime = DateTime.Now.AddMinutes(-30);
            return Db.SaveEditedJourney(journey);
        }

        [Fact]
        public async Task JourneysFollowTheEngineAndKeepOnlyRealTrips()
        {
            await Start("journeys");

            await Engine(0);
            Assert.Null(Db.GetOngoingJourney);
            await Engine(1000);
            Assert.NotNull(Db.GetOngoingJourney);

            var quay = new Coordinate(57.70, 11.95);
            Assert.True(await Position(quay) > 0);
            Assert.Equal(-1, await Position(new Coordinate(95, 11.95)));                          // not a position
            Assert.Equal(-1, await Position(Coordinate.AddDistanceToCoordinate(quay, 5, 0)));     // under 10 m
            await Task.Delay(1000);
            Assert.True(await Position(Coordinate.AddDistanceToCoordinate(quay, 20, 0)) > 0);     // 20 m in a second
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
        [Fact]
        public async Task AJourneyIsResumedWithinTenMinutesAndLaterOnesOfTheDayAskToBeMerged()
        {
            await Start("merge");
            var quay = new Coordinate(57.70, 11.95);
            var buoy = Coordinate.AddDistanceToCoordinate(quay, 160, 0);

            // Out to the buoy and back: 5 m from the start, but 315 m long, so kept.
            var first = await Trip(quay, buoy, Coordinate.AddDistanceToCoordinate(quay, 5, 0));
            var kept = Assert.Single(await Db.GetJourneysAsync());
            Assert.Equal(first.ID, kept.ID);
            Assert.InRange(Coordinate.CalculateDistance((await Db.GetCoordinatesToJourney(kept.ID)).ToArray()), 310, 320);

            // Started again within ten minutes: the same journey goes on, with no question.
            JourneyMergeRequestEventArgs asked = null;
            EventHandler<JourneyMergeRequestEventArgs> ask = (sender, e) => asked = e;
            Db.JourneyMergeRequest += ask;
            await Engine(1000);
            Assert.Equal(kept.ID, Db.GetOngoingJourney.ID);
            Assert.Null(Db.GetOngoingJourney.EndTime);
            Assert.Null(asked);
            await Engine(0);

            // Half an hour later a new journey starts, and the user is asked to merge it.
            kept = Assert.Single(await Db.GetJourneysAsync());
            await EndedLongAgo(kept);
            await Engine(1000);
            Db.JourneyMergeRequest -= ask;
            Assert.NotNull(asked);
            Assert.Equal(kept.ID, asked.PreviousJourney.ID);
            Assert.Equal(Db.GetOngoingJourney.ID, asked.OngoingJourney.ID);
            Assert.NotEqual(kept.ID, asked.OngoingJourney.ID);
            Assert.True(await Position(Coordinate.AddDistanceToCoordinate(quay, 100, 100)) > 0);

            // "Yes": the earlier journey goes on, with the new one's positions.
            await Db.ContinueOngoingJourneyOnPreviousJourney(asked.PreviousJourney, asked.OngoingJourney);
            var merged = Assert.Single(await Db.GetJourneysAsync());
            Assert.Equal(kept.ID, merged.ID);
            Assert.Equal(kept.ID, Db.GetOngoingJourney.ID);
            Assert.Null(merged.EndTime);
            Assert.Equal(4, (await Db.GetPositionLogToJourneyAsync(kept.ID)).Count);
            await Engine(0);
        }

        [Fact]
        public async Task MergingKeepsTheNewestJourneyWithAllPositionsAndTheFirstStart()
        {
            await Start("merging");
            var quay = new Coordinate(57.70, 11.95);
            var older = await Trip(quay, Coordinate.AddDistanceToCoordinate(quay, 210, 0));
            older.StartTime = DateTime.Now.AddMinutes(-40);
            await EndedLongAgo(older);
            var newer = await Trip(quay, Coordinate.AddDistanceToCoordinate(quay, 0, 210));

            Assert.Null(await Db.MergeJourneys(new List<Journey> { newer }));
            var merged = await Db.MergeJourneys(new List<Journey> { older, newer });

            var left = Assert.Single(await Db.GetJourneysAsync());
            Assert.Equal(newer.ID, merged.ID);
            Assert.Equal(newer.ID, left.ID);
            Assert.EndsWith("(Merged)", left.Name);
            Assert.Equal(older.StartTime.Value.Ticks, left.StartTime.Value.Ticks);
            Assert.Equal(4, (await Db.GetPositionLogToJourneyAsync(left.ID)).Count);
        }

        [Fact]
        public async Task DeletingRemovesJourneysWithTheirRowsAndKeepsOnlyTheOngoingOne()
        {
            await Start("deleting");
            var quay = new Coordinate(57.70, 11.95);
            Assert.True(await Position(quay) > 0);                                                  // journeyless
            var done = await Trip(quay, Coordinate.AddDistanceToCoordinate(quay, 210, 0));
            await EndedLongAgo(done);
            var other = await Trip(quay, Coordinate.AddDistanceToCoordinate(quay, 0, 210));
            await EndedLongAgo(other);
            Assert.Equal(2, (await Db.GetJourneysAsync()).Count);

            await Db.DeleteJourney(done);
            Assert.Equal(other.ID, Assert.Single(await Db.GetJourneysAsync()).ID);
            Assert.Empty(await Db.GetPositionLogToJourneyAsync(done.ID));
            Assert.Equal(2, (await Db.GetPositionLogAsync()).Count);

            // Delete all while a journey runs: only the running journey and its rows stay.
            await Engine(0);                                                                        // journeyless
            await Engine(1000);
            var running = Db.GetOngoingJourney;
            Assert.True(await Position(quay) > 0);
            await Db.DeleteAll();
            Assert.Equal(running.ID, Assert.Single(await Db.GetJourneysAsync()).ID);
            Assert.All(await Db.GetPositionLogAsync(), p => Assert.Equal(running.ID, p.JourneyId));
            Assert.All(await Db.GetSignalLogAsync(), s => Assert.Equal(running.ID, s.JourneyId));
            await Engine(0);
        }

        [Fact]
        public async Task TheDonglesRequestForAPositionStartsAndStopsThePhonesGps()
        {
            await Start("gps");
            var port = Singleton<BLECommunication>.Instance.dongles[0];

            // As the dongle does when its position signal has no value, and when it has one again.
            port.InternalPositionSensorRequested = true;
            Assert.True(AndroidLocationManager.Current.LocationUpdatesStarted);
            port.InternalPositionSensorRequested = false;
            Assert.False(AndroidLocationManager.Current.LocationUpdatesStarted);
        }
    }
}
