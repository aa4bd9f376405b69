using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using SelneVio.Shared;
using SelneVio.Shared.SignalLogsDatabase;
using SQLite;
using Xunit;

namespace SelneVio.Tests
{
    /// <summary>Positions, journeys and maps as a user sees them, through the app's start (stubs/Host).</summary>
    public class JourneyScreenTests
    {
        static readonly Coordinate Quay = new Coordinate(57.70, 11.95);

        /// <summary>Journeys logged earlier, in place of any in the app's database of the run: name, start, minutes, and metres north per point.</summary>
        static void Logged(HostRun host, string boatId, params (string name, DateTime start, int minutes, int[] north)[] journeys)
        {
            var path = Path.Combine(host.Data, "files", "Library", "signal_logs_2.db3");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var db = new SQLiteConnection(path, storeDateTimeAsTicks: true))
            {
                db.CreateTable<SignalLog>();
                db.CreateTable<PositionLog>();
                db.CreateTable<Journey>();
                db.DeleteAll<Journey>();
                foreach (var (name, start, minutes, north) in journeys)
                {
                    var journey = new Journey { Name = name, StartTime = start, EndTime = start.AddMinutes(minutes), BoatId = boatId };
                    db.Insert(journey);
                    for (int i = 0; i < north.Length; i++)
                    {
                        var at = Coordinate.AddDistanceToCoordinate(Quay, north[i], 0);
                        db.Insert(new PositionLog { BoatId = boatId, JourneyId = journey.ID, Latitude = at.Latitude, Longitude = at.Longitude, Time = start.AddMinutes(minutes * i / (north.Length - 1)) });
                    }
                }
            }
        }

        /// <summary>First use: past the disclaimer, a vessel whose dongle is the app's own mock-up; its engine runs, so a journey starts.</summary>
        static readonly string[] Vessel = HostRun.FirstVessel("Alpha", 0).Append("wait 4000").ToArray();

        [Fact]
        public void TheRunningEngineMakesAJourneyWhoseTrailTheCaptainMapShows()
        {
            // The journey's first position is the mock-up's track point that comes in with the engine's
            // first reading: its first or its second, 7.8 km on. The phone's GPS fixes follow near each in
            // turn, 40 m apart, as a boat makes at 40 m/s (55 m/s is the limit); those near the other are refused.
            var track = new[] { new Coordinate(54.17811, 11.14563), new Coordinate(54.248779, 11.140137) };
            var gps = new[] { 150, 190, 230 }.SelectMany(north => track.Select(at => Coordinate.AddDistanceToCoordinate(at, north, 0))).ToArray();
            var host = new HostRun();
            host.Run(Vessel.Concat(new[] { "menu navigation_actionbar_captain_map", "wait 14000" })
                .Concat(gps.SelectMany(at => new[] { $"location {at.Latitude:F6} {at.Longitude:F6}", "wait 500" }))
                .Concat(new[] { "menu trailHidden", "menu trailHidden", "menu itemAddVessel", "tap bleWrapper", "wait 1000" }).ToArray());

            Assert.Equal(0, host.ExitCode);
            Assert.Contains("notification: A journey is ongoing: Journey ", host.ScreenAfter("wait 4000"));
            var map = host.ScreenAfter("wait 500", 6);
            // The boat's marker at its last position, and the live trail from the first position through the fixes.
            Assert.Matches($@"\(map\) markers \[({gps[4].Latitude:F5},{gps[4].Longitude:F5}|{gps[5].Latitude:F5},{gps[5].Longitude:F5})\] polylines \[.*4 points\]", map);
            Assert.Contains("menu: trailHidden \"Hide trail\"", map);
            Assert.Contains("polylines [] ", host.ScreenAfter("menu trailHidden"));
            Assert.Contains("menu: trailHidden \"Show trail\"", host.ScreenAfter("menu trailHidden"));
            Assert.Contains("4 points] ", host.ScreenAfter("menu trailHidden", 2));
            Assert.Contains("menu: trailHidden \"Hide trail\"", host.ScreenAfter("menu trailHidden", 2));

            // Choosing a dongle drops the connection, which ends the journey; under a minute long, it is discarded.
            Assert.Contains("notification: There is currently no journey ongoing", host.Output.Substring(host.Output.LastIndexOf("> tap bleWrapper")));
            using (var db = new SQLiteConnection(Path.Combine(host.Data, "files", "Library", "signal_logs_2.db3"), storeDateTimeAsTicks: true))
            {
                Assert.Empty(db.Table<Journey>());
                Assert.Equal(3, db.Table<PositionLog>().Count(p => p.Source == PositionLog.SignalSource.InternalSensor));
            }
        }

        [Fact]
        public void ANewJourneyOnADayThatHasOneAsksWhetherToContinueTheEarlierOne()
        {
            var host = new HostRun();
            host.Run(Vessel.Take(Vessel.Length - 1).ToArray());
            var settings = JsonDocument.Parse(File.ReadAllText(Path.Combine(host.Data, "files", "Documents", ".settings", "preferences.json")));
            Logged(host, settings.RootElement.GetProperty("ActiveBoatId").GetString(), ("Fishing trip", DateTime.Now.AddMinutes(-40), 20, new[] { 0, 500 }));
            // Each time the connection comes back after choosing a dongle, the engine starts a new journey.
            var reconnect = new[] { "menu itemAddVessel", "tap bleWrapper", "back", "back", "wait 4000" };
            host.Run(new[] { "tap ok_disclaimer_btn", "wait 4000", "wait 11000" }.Concat(reconnect)
                .Concat(new[] { "dialog No", "menu itemHome", "menu navigation_actionbar_journey" }).Concat(reconnect)
                .Concat(new[] { "dialog Yes", "wait 1000" }).ToArray());

            Assert.Equal(0, host.ExitCode);
            const string question = "dialog \"Continue previous journey?\"\n  \"A journey from today was found. Continue it instead of starting a new one?\"\n  [No]\n  [Yes]";
            Assert.Contains(question, host.ScreenAfter("wait 4000"));
            // Unanswered, it closes itself after its time, and the journeys stay apart.
            Assert.DoesNotContain("dialog", host.ScreenAfter("wait 11000"));
            Assert.Contains(question, host.ScreenAfter("wait 4000", 2));
            // "No" keeps them apart.
            var apart = host.ScreenAfter("menu navigation_actionbar_journey");
            Assert.Matches("(?s)\\[0\\]\\s+journeyName TextView \"Journey [^\\n]*\\s+date TextView \"[^\\n]*, ongoing\".*\\[1\\]\\s+journeyName TextView \"Fishing trip\"", apart);
            // "Yes" goes on with the earlier journey.
            Assert.Contains(question, host.ScreenAfter("wait 4000", 3));
            var continued = host.ScreenAfter("wait 1000");
            Assert.Matches("(?s)\\[0\\]\\s+journeyName TextView \"Fishing trip \\(Merged\\)\"\\s+date TextView \"[^\\n]*, ongoing\"", continued);
            Assert.DoesNotContain("[1]", continued);
        }

        [Fact]
        public void JourneysAreListedShownSharedRenamedMergedAndDeleted()
        {
            var host = new HostRun();
            var yesterday = DateTime.Today.AddDays(-1);
            Logged(host, "boat",
                ("Morning trip", yesterday.AddHours(9), 40, new[] { 0, 3704, 7408 }),
                ("Evening trip", yesterday.AddHours(18), 95, new[] { 0, 1000 }),
                ("Last week", yesterday.AddDays(-6).AddHours(12), 30, new[] { 0, 2000 }));
            host.Run(Vessel.Concat(new[] { "menu itemHome", "menu navigation_actionbar_journey", "wait 2000",
                "row recyclerview 2", "menu share_journey_detail", "type ed_journey_detail_name Round the islands", "menu save_journey_detail", "back",
                "longrow recyclerview 1", "row recyclerview 2", "menu action_merge", "dialog Yes", "wait 1500",
                "longrow recyclerview 2", "menu action_delete", "wait 1500",
                "longrow recyclerview 0", "menu action_select_all", "menu action_delete", "dialog OK", "wait 1500" }).ToArray());

            Assert.Equal(0, host.ExitCode);
            // Newest first: today's journey, which the running engine has started, then the logged ones.
            var list = host.ScreenAfter("wait 2000");
            Assert.Matches($"(?s)\\[0\\]\\s+journeyName TextView \"Journey [^\\n]*\\s+date TextView \"{DateTime.Today.ToLongDateString()} .*" +
                $"\\[1\\]\\s+journeyName TextView \"Evening trip\"\\s+date TextView \"{yesterday.ToLongDateString()} 18:00 until 19:35\".*Morning trip.*Last week", list);

            var details = host.ScreenAfter("row recyclerview 2");
            Assert.Contains("== JourneyDetailsActivity ==", details);
            Assert.Contains($"(map) markers [{Coordinate.AddDistanceToCoordinate(Quay, 7408, 0).Latitude:F5},11.95000] polylines [3 points", details);
            Assert.Contains("ed_journey_detail_name EditText \"Morning trip\"", details);
            Assert.Contains($"journey_info_detail_date TextView \"{yesterday.ToLongDateString()}\"", details);
            Assert.Contains("journey_info_detail_distance TextView \"4 Nm\"", details);
            Assert.Contains("journey_info_detail_start_time TextView \"09:00:00\"", details);
            Assert.Contains("journey_info_detail_end_time TextView \"09:40:00\"", details);
            Assert.Contains("journey_info_detail_total_time TextView \"0h 40min\"", details);

            // Share hands the system a PNG with the map and the info.
            Assert.Contains("system: android.intent.action.SEND type=image/png STREAM=content://", host.ScreenAfter("menu share_journey_detail"));
            var image = File.ReadAllBytes(Path.Combine(host.Data, "cache", "journey.png"));
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, image.Take(4));

            Assert.Contains("\"Round the islands\"", host.ScreenAfter("back"));

            Assert.Contains("dialog \"Merge the selected journeys?\"", host.ScreenAfter("menu action_merge"));
            var merged = host.ScreenAfter("wait 1500");
            Assert.Contains($"\"Evening trip (Merged)\"\n    date TextView \"{yesterday.ToLongDateString()} 09:00 until 19:35\"", merged);
            Assert.DoesNotContain("Round the islands", merged);

            Assert.DoesNotContain("Last week", host.ScreenAfter("wait 1500", 2));

            // Delete all, after the confirmation.
            Assert.Contains("dialog \"Delete all journeys?\"", host.ScreenAfter("menu action_delete", 2));
            Assert.DoesNotContain("Evening trip", host.ScreenAfter("wait 1500", 3));
        }

        [Fact]
        public void TheHomeDashboardShowsTheBoatItsLatestJourneyAndWhereItIs()
        {
            var host = new HostRun { Tablet = true };
            host.Run(HostRun.FirstVessel("Alpha", 0, "tap boat_placeholder", $"pick {host.Photo()}", "tap btn_apply").Concat(new[]
            {
                "wait 4000", "menu itemHome", "tap allJourneys", "menu navigation_actionbar_map",
            }).ToArray());

            Assert.Equal(0, host.ExitCode);
            var dashboard = host.ScreenAfter("menu itemHome");
            Assert.Matches(@"userImage ImageView .*files/Documents/.*\.png", dashboard);
            // The mock-up reports one fuel level and the hours of two engines.
            Assert.Contains("singleEngineFuelLevel TextView \"83 %\"", dashboard);
            Assert.DoesNotContain("multipleEngineFuel", dashboard);
            Assert.Contains("portEngineHours TextView \"100 h\"", dashboard);
            Assert.Contains("starboardEngineHours TextView \"100 h\"", dashboard);
            Assert.Contains("journeyName TextView \"Journey ", dashboard);
            Assert.Contains("journeyDate TextView \"Today\"", dashboard);

            Assert.Contains("navigation_actionbar_journey BottomNavigationItemView \"Journeys\" @drawable/trip_active [checked]", host.ScreenAfter("tap allJourneys"));
            Assert.Contains(", ongoing\"", host.ScreenAfter("tap allJourneys"));

            // The map is centred on the boat's marker.
            var map = Regex.Match(host.ScreenAfter("menu navigation_actionbar_map"), @"\(map\) markers \[(\S+)\] polylines \[\] camera (\S+) ");
            Assert.True(map.Success);
            Assert.Equal(map.Groups[1].Value, map.Groups[2].Value);
        }
    }
}
