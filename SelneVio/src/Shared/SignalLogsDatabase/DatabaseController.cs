/*
 * Keeps a SQLite log of engine signals and boat positions, and groups them into journeys that
 * start and stop with the engine. Init opens the connection, creates the three tables and may
 * resume or start a journey. Many of the save and query methods return -1 or an empty list until
 * Init has run. SaveSignalLog reacts to engine-speed readings by stopping, resuming or starting
 * the journey held in ongoingJourney, and both save methods tag each new row with that journey's
 * ID or with null. Stopping a journey keeps or deletes it by distance and duration, merging moves
 * one journey's rows into another, and the delete methods sweep out rows left without a journey.
 * Listeners learn of changes through the events, and the foreground notification follows whether a
 * journey is ongoing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelneVio.Android.LocationProvider;
using SelneVio.Platform.Android;
using SelneVio.Platform.Helpers;
using SelneVio.Shared.Diagnostics;
using SelneVio.Shared.Settings;
using SelneVio.Shared.SignalLogsDatabase;
using static SelneVio.Shared.SignalLogsDatabase.DatabaseController;

namespace SelneVio.Shared.SignalLogsDatabase
{
    public class DatabaseController : Singleton<DatabaseController>
    {
        public static readonly int DatabaseVersion = 2;
        /// <summary>
        /// Ten minutes. A journey whose engine last ran, or which ended, within this window before
        /// now is resumed instead of a new one being started.
        /// </summary>
        private static readonly TimeSpan quickStopThreshold = new TimeSpan(0, 10, 0);
        /// <summary>
        /// Minimum path distance over all of a stopped journey's positions. Reaching either this or
        /// the start-to-end threshold below is enough on the distance side.
        /// </summary>
        private static readonly float journeyDistanceDiscardThreshold = 300;
        /// <summary>
        /// Minimum straight distance between a stopped journey's first and last positions.
        /// </summary>
        private static readonly float journeyDistanceStartStopDiscardThreshold = 200;
        /// <summary>
        /// One minute. A stopped journey shorter than this is deleted even if it covered enough
        /// distance.
        /// </summary>
        private static readonly TimeSpan journeyDurationDiscardThreshold = new TimeSpan(0, 1, 0);
        /// <summary>
        /// A new position closer than this to the last stored one is skipped unless storing is
        /// forced. It uses the same units as Coordinate.CalculateDistance.
        /// </summary>
        private static readonly double positionLogDifferanceThreshold = 10;
        /// <summary>
        /// The raw SQL below names tables through these strings, so they must match the tables
        /// sqlite-net creates for the mapped types.
        /// </summary>
        private static readonly string tableJourney = "Journey";
        private static readonly string tableSignalLog = "SignalLog";
        private static readonly string tablePositionLog = "PositionLog";
        /// <summary>
        /// Journey that new signal and position rows are tagged with; null between journeys. Only
        /// StopAnyOngoingJourney sets it back to null.
        /// </summary>
        private Journey ongoingJourney;
        /// <summary>
        /// Set by a running engine reading and cleared when a journey stops. While it is set, a
        /// zero engine reading stops the journey and a newly started journey may ask to be merged.
        /// </summary>
        private bool engineHasBeenStartedAtLeastOnceDuringThisJourney;
        /// <summary>
        /// Reference point for the minimum-distance and reachability checks. It is compared only
        /// when it belongs to the active boat.
        /// </summary>
        private PositionLog lastInsertedPositionLog;
        private SQLite.SQLiteAsyncConnection database;
        private string dbPath;
        /// <summary>
        /// False until Init has created the tables. The guarded methods return -1 or an empty list
        /// while it is false.
        /// </summary>
        private bool databaseReady;
        /// <summary>
        /// Time of the last position that passed the reachability check. The next position is
        /// judged against it to see whether it could have been reached in the elapsed time. It
        /// starts at construction time.
        /// </summary>
        private DateTime previousDateForCoordinateComparison = DateTime.Now;

        #region public events
        /// <summary>
        /// Raised when a journey starts while a finished journey from today exists and the engine
        /// has run. It carries both journeys so a listener can offer to merge them.
        /// </summary>
        public event EventHandler<JourneyMergeRequestEventArgs> JourneyMergeRequest;

        /// <summary>
        /// Raised after journeys are saved, resumed, merged, stopped or deleted by this class.
        /// </summary>
        public event EventHandler JourneysUpdated;

        /// <summary>
        /// Raised when StopAnyOngoingJourney deletes the stopped journey instead of keeping it.
        /// </summary>
        public event EventHandler CurrentJourneyWasDiscarded;

        /// <summary>
        /// Raised after each position row is stored, with the stored entry.
        /// </summary>
        public event EventHandler<PositionLogInsertedEventArgs> PositionLogInserted;

        #endregion
        #region properties

        /// <summary>
        /// Null when no journey is ongoing.
        /// </summary>
        public Journey GetOngoingJourney
        {
            get
            {
                return ongoingJourney;
            }
        }
        #endregion
        public List<string> CharacteristicUuidsToLog = new List<string>() { "fb3d8010-605e-408c-95d9-3cfdad60d82f"};
        private Serilog.ILogger log = DebugLogger.GetLogger(typeof(DatabaseController).Name);

        /// <summary>
        /// This method must be called prior to calling other methods in this class.
        /// </summary>
        /// <param name="dbPath">the path to the sqlite db</param>
        public async System.Threading.Tasks.Task Init(String dbPath)
        {
            // Kept so DropAllAndThenInit can reopen the same file.
            this.dbPath = dbPath;
            // Dates are stored as ticks, so date comparisons in the queries compare the tick
            // values.
            // Opened without FullMutex, which makes sqlite-net skip its own lock: with signals and
            // positions written at once, an insert could otherwise read another row's new ID.
            database = new SQLite.SQLiteAsyncConnection(dbPath, SQLite.SQLiteOpenFlags.ReadWrite | SQLite.SQLiteOpenFlags.Create, storeDateTimeAsTicks: true);

            //always create these tables in case they doesn't exist
            await database.CreateTableAsync<SignalLog>();
            await database.CreateTableAsync<PositionLog>();
            await database.CreateTableAsync<Journey>();

            // Set before UpdateOngoingJourney runs, so the guarded methods accept calls from this
            // point on, including while that check is still running.
            databaseReady = true;

            // Resumes or starts a journey from the stored journeys and the current engine speed.
            // It does nothing if a journey is already held in memory.
            await UpdateOngoingJourney();
        }
        /// <summary>
        /// use this method at startup to prepare the emty database for standard logging.
        /// </summary>
        public async System.Threading.Tasks.Task DropAllAndThenInit()
        {
            // Needs the connection from an earlier Init. The Init call below then recreates the
            // dropped tables empty.
            await database.DropTableAsync<SignalLog>();
            await database.DropTableAsync<PositionLog>();
            await database.DropTableAsync<Journey>();
            await Init(dbPath);
        }
        /// <summary>
        /// Removes stored data while keeping what current tracking needs. With an ongoing journey,
        /// only that journey's rows survive. Without one, every table is emptied and the last known
        /// position is stored again as a journeyless row.
        /// </summary>
        public async System.Threading.Tasks.Task DeleteAll()
        {
            Coordinate savedCoordinate = null;

            if (ongoingJourney != null)
            {
                await database.ExecuteAsync($"DELETE FROM {tableJourney} WHERE NOT ID = {ongoingJourney.ID}");
                await database.ExecuteAsync($"DELETE FROM {tablePositionLog} WHERE NOT JourneyID = {ongoingJourney.ID}");
                await database.ExecuteAsync($"DELETE FROM {tableSignalLog} WHERE Not JourneyID = {ongoingJourney.ID}");
                // NOT JourneyID = id never matches a NULL JourneyID; journeyless rows go here.
                await DeleteDataNotConnectedToJourneys();
            }
            else
            {
                // Read before the deletes; the in-memory entry outlives the emptied table.
                if (lastInsertedPositionLog != null)
                {
                    //to be able to know where we are in this journeyless state, save the position for later.
                    savedCoordinate = new Coordinate((double)lastInsertedPositionLog.Latitude, (double)lastInsertedPositionLog.Longitude);
                }
                await database.ExecuteAsync($"DELETE FROM {tableJourney}");
                await database.ExecuteAsync($"DELETE FROM {tableSignalLog}");
                await database.ExecuteAsync($"DELETE FROM {tablePositionLog}");
                //after deletion, if we know where we were, save that in the new position database, so when stuff resume we know where it was.
                if (savedCoordinate != null)
                {
                    // Forced because it is the same point as lastInsertedPositionLog, so its
                    // distance of zero would otherwise fall under the minimum. With no journey
                    // held, it is stored with a null journey ID.
                    await SavePositionLog(savedCoordinate, PositionLog.SignalSource.Dongle, true);
                }
                await StopAnyOngoingJourney();
            }
        }
        /// <summary>
        /// Saves a signal as a signal log row
        /// </summary>
        /// <param name="signal"></param>
        public async System.Threading.Tasks.Task<int> SaveSignalLog(Signal signal)
        {
            // Returns -1 before Init, the same failure value SavePositionLog uses.
            if (!databaseReady)
            {
                return -1;
            }
            //the journey only needs to be evaluated when the engine speed signal is logged.
            if (signal.name == "EngineSpeedPort")
            {
                // The test reduces to a reading that is zero or missing. A stop happens only once
                // the engine has run during this journey, so a zero reading before that leaves the
                // journey alone.
                if (signal.SignalValue != null && signal.SignalValue == 0 && signal.SignalValue != null || signal.SignalValue == null)
                {
                    if (engineHasBeenStartedAtLeastOnceDuringThisJourney)
                    {
                        await StopAnyOngoingJourney();
                    }
                }
            }
            if (signal.name == "EngineSpeedPort")
            {
                // A running reading first sets the flag, then resumes or starts a journey; if a
                // journey is already held, UpdateOngoingJourney does nothing. Because the flag is
                // set first, a journey started here may raise JourneyMergeRequest.
                if (signal.SignalValue != null && signal.SignalValue > 0)
                {
                    engineHasBeenStartedAtLeastOnceDuringThisJourney = true;
                    await UpdateOngoingJourney();
                }
            }

            //done evaluating, save signal.
            var boatId = UserSettings.ActiveBoat.ID;

            // Taken after the journey evaluation. The reading that starts a journey is tagged with
            // the new journey, and a zero reading that stops one is stored with no journey.
            int? journeyId = null;
            if (ongoingJourney != null)
            {
                journeyId = ongoingJourney.ID;
            }

            var logEntry = new SignalLog()
            {
                BoatId = boatId,
                SignalName = signal.name,
                SignalValue = signal.SignalValue,
                JourneyId = journeyId,
            };

            if (signal.name == "EngineSpeedPort")
            {
                // Runs on every engine-speed reading and closes up to ten unfinished journeys
                // other than the current one per call.
                await StopAbandonedJourneys();
            }

            // sqlite-net returns the number of rows inserted here, not the new row's ID.
            int result = await database.InsertAsync(logEntry);

            return result;
        }
        /// <summary>
        /// Stores a position unless it is invalid, too close to the last stored position of the
        /// same boat, or too far away to have been reached since the last accepted one.
        /// </summary>
        public async System.Threading.Tasks.Task<int> SavePositionLog(Coordinate coordinate, PositionLog.SignalSource source, bool forceStorePosition = false)
        {
            if (!databaseReady)
            {
                return -1;
            }

            if (!Coordinate.IsValid(coordinate)) {
                return -1;
            }

            bool firstPositionLog = false;
            // There is nothing to compare against when no position is held or the last one belongs
            // to another boat. The point is then stored as a first position, and journeys are
            // refreshed after the insert.
            if (lastInsertedPositionLog != null && lastInsertedPositionLog.BoatId.Equals(UserSettings.ActiveBoat.ID))
            {
                double distance = Coordinate.CalculateDistance(coordinate, new Coordinate((double)lastInsertedPositionLog.Latitude, (double)lastInsertedPositionLog.Longitude));

                // Computed before the minimum-distance check but acted on after it. A forced store
                // skips only the minimum, so it still has to pass this check.
                bool isNotReachable = Coordinate.IsNotReachableInPeriod(previousDateForCoordinateComparison, distance);

                // Example: with the last stored point 7.3 away, 7.3 < 10, so the position is
                // skipped and nothing changes. At 12.0 it goes on to the reachability check.
                if (!forceStorePosition && distance < positionLogDifferanceThreshold) {
                    log.Debug("SignalLogsDatabase::not enough of a position change, skip logging. " + distance.ToString("F1"));
                    return -1;
                }

                if (isNotReachable)
                {
                    log.Debug("SignalLogsDatabase::Coordinate is to far away from the previous one!, skip logging. " + distance.ToString("F1"));
                    return -1;
                }
                else
                {
                    // Advanced only for a point that passed both checks, so a rejected jump is
                    // always judged against the time of the last accepted point.
                    previousDateForCoordinateComparison = DateTime.Now;
                }
            }
            else
            {
                //no log saved right now, should probably be saved and save journey        
                firstPositionLog = true;
            }

            string boatId = UserSettings.ActiveBoat.ID;

            int? journeyId = null;
            if (ongoingJourney != null)
            {
                journeyId = ongoingJourney.ID;
            }

            var logEntry = new PositionLog()
            {
                BoatId = boatId,
                Latitude = coordinate.Latitude,
                Longitude = coordinate.Longitude,
                Source = source,
                JourneyId = journeyId
            };

            try
            {
                // Set before the insert, so it becomes the comparison point even if the insert
                // then throws.
                lastInsertedPositionLog = logEntry;
                int result = await database.InsertAsync(logEntry);
                if (result != -1)
                {
                    PositionLogInserted?.Invoke(this, new PositionLogInsertedEventArgs(logEntry));
                    if (firstPositionLog)
                    {
                        // A first position makes listeners reload journeys and refreshes the
                        // notification. This happens, for example, after switching boat or after a
                        // new journey cleared the last position.
                        RaiseJourneysUpdated();
                    }
                }
                return result;
            }
            catch (Exception)
            {
                // Insert failures are logged and reported as -1, the same value as a skipped
                // position.
                log.Error("SignalLogsDatabase::SavePositionLog exception saving");
                return -1;    
            }
        }

        /// <summary>
        /// Merges two or more journeys into the one that ended last, counting a journey without an
        /// end as the latest. For fewer than two it returns null and changes nothing.
        /// </summary>
        public async System.Threading.Tasks.Task<Journey> MergeJourneys(List<Journey> journeys)
        {
            //need to merge atleast one journey with another journey
            if (journeys.Count < 2)
            {
                return null;
            }

            // Example: journeys that ended at 10:00, not yet, and 12:00 are ordered as not yet,
            // 12:00, 10:00. The unfinished one becomes the target, and the others are merged into
            // it in that order. Each of them ended no later than the target, so the time check in
            // the private overload does not throw on this path.
            List<Journey> orderedJourneys = journeys.OrderByDescending(journey => journey.EndTime ?? DateTime.MaxValue).ToList();
            Journey mergeInto = orderedJourneys[0];

            // Compares the last space-separated word of the name with the localized marker, so a
            // name already ending in it is not marked again on a repeated merge.
            var mergeIntoNameSplitted = mergeInto.Name.Split(' ').Last();
            if (mergeIntoNameSplitted != Localization.Localized("(Merged)"))
            {
                mergeInto.Name += Localization.Localized(" (Merged)");
            }
            // The target is removed so the loop merges only the others into it.
            orderedJourneys.RemoveAt(0);

            foreach (var mergeFrom in orderedJourneys)
            {
                await MergeJourneys(mergeInto, mergeFrom);
            }

            // Raised once after all merges; the private overload raises nothing.
            RaiseJourneysUpdated();

            return mergeInto;
        }

        // moves the logs of "mergingFrom" into "mergingInto", saves "mergingInto" and deletes "mergingFrom"
        private async System.Threading.Tasks.Task MergeJourneys(Journey mergingInto, Journey mergingFrom)
        {
            //verify time continuity, everything overlapping should be handled at other userflow
            if ((mergingFrom.EndTime == null && mergingInto.EndTime != null) || mergingFrom.EndTime > mergingInto.EndTime)
            {
                // A lifted DateTime comparison is false when either end is null. This throws only
                // when the source ended after the target, or when the source is unfinished while
                // the target has ended.
                throw new Exception("Journey mergeFrom.EndTime > mergeInto.EndTime");
            }
            //if merging into the ongoing journey, update the ongoingjourney too
            if (ongoingJourney != null && ongoingJourney.ID == mergingInto.ID)
            {
                // The caller's instance replaces the held one. Otherwise StopAnyOngoingJourney,
                // which writes the whole ongoing row, could later overwrite the merged name and
                // start time saved below with stale values.
                ongoingJourney = mergingInto;
            }

            //get logs
            List<PositionLog> positionLogs = await GetPositionLogToJourneyAsync(mergingFrom.ID);
            foreach (PositionLog positionLog in positionLogs)
            {
                positionLog.JourneyId = mergingInto.ID;
            }

            List<SignalLog> signalLogs = await GetSignalLogToJourneyAsync(mergingFrom.ID);
            foreach (SignalLog signalLog in signalLogs)
            {
                signalLog.JourneyId = mergingInto.ID;
            }

            //save logs
            // One after the other: two transactions at once on the connection break each other's
            // savepoints.
            await database.UpdateAllAsync(positionLogs);
            await database.UpdateAllAsync(signalLogs);

            //update start time, to fit the logs
            if (mergingFrom.StartTime < mergingInto.StartTime)
            {
                // The target keeps its own end time and takes the earlier start, so it spans both
                // journeys.
                mergingInto.StartTime = mergingFrom.StartTime;
            }

            //save the merged journey
            await database.UpdateAsync(mergingInto);

            //delete old journeys.
            await database.DeleteAsync(mergingFrom);
        }

        /// <summary>
        /// Reopens mergingInto as the ongoing journey and merges mergingFrom into it. Clearing its
        /// end first makes it sort ahead of mergingFrom in MergeJourneys, so it is the target even
        /// if it had ended earlier. If both are unfinished, the stable LINQ sort still keeps it
        /// first.
        /// </summary>
        public async System.Threading.Tasks.Task ContinueOngoingJourneyOnPreviousJourney(Journey mergingInto, Journey mergingFrom)
        {
            ongoingJourney = mergingInto;
            ongoingJourney.EndTime = null;
            await database.UpdateAsync(ongoingJourney);

            await MergeJourneys(new List<Journey> { mergingInto, mergingFrom });

            // JourneysUpdated fires twice in total: once inside MergeJourneys and once here.
            JourneysUpdated?.Invoke(this, EventArgs.Empty);
        }

        public void RaiseJourneysUpdated()
        {
            JourneysUpdated?.Invoke(this, EventArgs.Empty);

            UpdateNotification();
        }

        /// <summary>
        /// Last notification state sent. It starts false, so a first call with no journey sends
        /// nothing.
        /// </summary>
        private bool _showOngoingJourneyNotification = false;
        /// <summary>
        /// Calls the location service only when the ongoing state differs from the last one sent,
        /// so repeated refreshes do not resend the same text.
        /// </summary>
        private void UpdateNotification()
        {
            if (GetOngoingJourney != null)
            {
                if (!_showOngoingJourneyNotification)
                {
                    _showOngoingJourneyNotification = true;
                    AndroidLocationManager.Current.LocationService.UpdateNotification(Localization.Localized("journey_is_ongoing"), GetOngoingJourney?.Name);
                    log.Debug("noitication update: " + _showOngoingJourneyNotification);
                }
            }
            else
            {
                if (_showOngoingJourneyNotification)
                {
                    _showOngoingJourneyNotification = false;
                    // GetOngoingJourney is null in this branch, so the notification gets a null
                    // name.
                    AndroidLocationManager.Current.LocationService.UpdateNotification(Localization.Localized("there_is_currently_no_journey_ongoing"), GetOngoingJourney?.Name);
                    log.Debug("noitication update: " + _showOngoingJourneyNotification);
                }
            }
        }

        /// <summary>
        /// Stopping first clears the in-memory journey, so new rows are no longer tagged with the
        /// deleted ID. The stop may itself save or delete the row before it is deleted below.
        /// </summary>
        public async System.Threading.Tasks.Task DeleteJourney(Journey journey)
        {
            if (ongoingJourney != null && ongoingJourney.ID == journey.ID)
            {
                await StopAnyOngoingJourney();
            }

            await database.DeleteAsync(journey);
            await database.ExecuteAsync($"DELETE FROM {tablePositionLog} WHERE JourneyID = {journey.ID}");
            await database.ExecuteAsync($"DELETE FROM {tableSignalLog} WHERE JourneyID = {journey.ID}");

            // Also removes journeyless rows and rows whose journey was deleted earlier without its
            // logs.
            await DeleteDataNotConnectedToJourneys();
        }

        public async System.Threading.Tasks.Task DeleteDataNotConnectedToJourneys()
        {
            // Deletes rows whose journey no longer exists or which have none. The subquery filters
            // out NULL IDs because SQL NOT IN against a set containing NULL matches nothing. A
            // NULL JourneyID needs its own test because NOT IN never matches a NULL value.
            await database.ExecuteAsync($"DELETE FROM {tablePositionLog} WHERE (JourneyID NOT IN (SELECT ID FROM {tableJourney} WHERE id is NOT NULL)) OR (JourneyID is NULL)");
            await database.ExecuteAsync($"DELETE FROM {tableSignalLog} WHERE (JourneyID NOT IN (SELECT ID FROM {tableJourney} WHERE id is NOT NULL)) OR (JourneyID is NULL)");
        }
        /// <summary>
        /// Closes journeys left without an end, other than the ongoing one, at most ten per call.
        /// The end becomes the time of the journey's last running engine reading, or the time of
        /// the latest signal row when it has none. A journey is deleted when there is no signal row
        /// at all.
        /// </summary>
        public async System.Threading.Tasks.Task StopAbandonedJourneys()
        {
            List<Journey> abandonedJourneys;
            // ongoingJourney.ID is read inside the second query, so this branch keeps it from
            // being dereferenced when no journey is held.
            if (ongoingJourney == null)
            {
                abandonedJourneys = await database.Table<Journey>()
                    .Where(x => x.EndTime == null)
                    .Take(10)
                    .ToListAsync();
            }
            else
            {
                abandonedJourneys = await database.Table<Journey>()
                    .Where(x => x.ID != ongoingJourney.ID && x.EndTime == null)
                    .Take(10)
                    .ToListAsync();
            }

            foreach (var journey in abandonedJourneys)
            {
                var lastTimeEngineWasRunning = await GetLastTimeEngineWasRunning(journey);

                if (lastTimeEngineWasRunning == null)
                {
                    var lastTimeDataWasLogged = await database.Table<SignalLog>()
                        .OrderByDescending(x => x.Time)
                        .FirstOrDefaultAsync();

                    if (lastTimeDataWasLogged == null)
                    {
                        await database.DeleteAsync(journey);
                        continue;
                    }

                    journey.EndTime = lastTimeDataWasLogged.Time;
                }
                else
                {
                    journey.EndTime = lastTimeEngineWasRunning.Time;
                }

                // Writes the whole row back with its new end time, so the journey no longer
                // matches the next call's query.
                await database.InsertOrReplaceAsync(journey);
            }
        }
        /// <summary>
        /// Latest engine-speed row of the journey with a value above zero; null when the engine
        /// never ran during it.
        /// </summary>
        private async System.Threading.Tasks.Task<SignalLog> GetLastTimeEngineWasRunning(Journey journey)
        {
            return await database.Table<SignalLog>()
                .Where(x => x.JourneyId == journey.ID && x.SignalName == "EngineSpeedPort" && x.SignalValue > 0)
                .OrderByDescending(x => x.Time)
                .FirstOrDefaultAsync();
        }
        /// <summary>
        /// Can be called to completely stop/delete any ongoing journeys
        /// </summary>
        public async System.Threading.Tasks.Task StopAnyOngoingJourney()
        {
            // Ends the held journey now and keeps it only if it covered enough distance and lasted
            // long enough; otherwise it is deleted. In both cases the in-memory journey is cleared
            // and listeners are told.
            if (ongoingJourney != null)
            {
                engineHasBeenStartedAtLeastOnceDuringThisJourney = false;
                ongoingJourney.EndTime = DateTime.Now;

                TimeSpan? journeyDuration = ongoingJourney.EndTime - ongoingJourney.StartTime;

                // Straight distance from the first to the last position. A journey with no
                // positions gives an empty list.
                List<Coordinate> cords = await GetFirstAndLastCoordinatesToJourney(ongoingJourney.ID);
                double journeyDistanceStartStop = Coordinate.CalculateDistance(cords.ToArray());

                // Path over every position of the journey, in time order.
                List<Coordinate> cordsToDist = await GetCoordinatesToJourney(ongoingJourney.ID);
                double journeyDistance = Coordinate.CalculateDistance(cordsToDist.ToArray());

                //remove journeys that are too short (human moving, or just shot journeys
                if (journeyDistanceStartStop >= journeyDistanceStartStopDiscardThreshold || journeyDistance >= journeyDistanceDiscardThreshold)
                {
                    // Example: a start-to-end distance of 150 and a path of 320 over 5 minutes is
                    // kept, because the path alone is enough. A path of 250 with a start-to-end of
                    // 150 is deleted as too short. A path of 320 over 40 seconds is deleted as too
                    // brief.
                    if (journeyDuration != null && journeyDuration >= journeyDurationDiscardThreshold)
                    {
                        PopupDebugMessaging.ShowPopup("SignalLogsDatabase::Stopping and saving journey.");
                        // Saves the end time by writing the whole held object.
                        await database.InsertOrReplaceAsync(ongoingJourney);
                        JourneysUpdated?.Invoke(this, EventArgs.Empty);
                        ongoingJourney = null;
                        UpdateNotification();
                        return;
                    }
                }

                // Discard path: the event fires before the debug popups and the delete.
                CurrentJourneyWasDiscarded?.Invoke(this, EventArgs.Empty);
                // for debugging
                if (journeyDistanceStartStop < journeyDistanceStartStopDiscardThreshold && journeyDistance < journeyDistanceDiscardThreshold)
                {
                    // Both inner tests are always true in this branch, so both distance messages
                    // are shown. The else branch covers journeys that had the distance but not the
                    // duration.
                    if (journeyDistanceStartStop < journeyDistanceStartStopDiscardThreshold)
                    {
                        PopupDebugMessaging.ShowPopup($"SignalLogsDatabase::Discarding journey since distance from start to stop was too short: {journeyDistanceStartStop}");
                    }
                    if (journeyDistance < journeyDistanceDiscardThreshold)
                    {
                        PopupDebugMessaging.ShowPopup($"SignalLogsDatabase::Discarding journey since total distance was too short: {journeyDistance}");
                    }
                    
                }
                else
                {
                    PopupDebugMessaging.ShowPopup($"SignalLogsDatabase::Discarding journey since journey duration was too short: {journeyDuration}");
                }

                try
                {
                    // Only the journey row is deleted. Its signal and position rows keep the old
                    // ID until DeleteDataNotConnectedToJourneys removes them.
                    await database.DeleteAsync(ongoingJourney);
                }
                catch (Exception)
                {
                    // A failed delete is ignored, and the journey is still dropped from memory
                    // below.
                    log.Debug("Exception trying to delete journey. Ignoring..");
                }

                JourneysUpdated?.Invoke(this, EventArgs.Empty);
                ongoingJourney = null;
                UpdateNotification();
            }
        }
        /// <summary>
        /// When no journey is held, tries three things in order: an unfinished journey started
        /// today, then a journey that ended within quickStopThreshold, and otherwise a new journey
        /// if the engine is running now.
        /// </summary>
        private async System.Threading.Tasks.Task UpdateOngoingJourney()
        {
            if (ongoingJourney == null)
            {
                // Today's bounds in local time; endOfToday is the last tick of the day.
                var startOfToday = DateTime.Now.Date;
                var endOfToday = DateTime.Now.Date.AddDays(1).AddTicks(-1);

                Journey latestUnfinishedOngoingJourney = SelneVio.Shared.Settings.UserSettings.ActiveBoat == null ? null : await database.Table<Journey>()
                    .Where(x => x.StartTime >= startOfToday && x.EndTime == null && x.BoatId.Equals(UserSettings.ActiveBoat.ID))
                    .OrderByDescending(x => x.ID)
                    .FirstOrDefaultAsync();

                // Current engine speed from the live signal store, not from a stored row. Null or
                // zero means the engine is off.
                var engineSpeed = SignalDatabase.Instance.EngineSpeedPort.SignalValue;

                if (latestUnfinishedOngoingJourney != null)
                {
                    var lastTimeEngineWasRunning = await GetLastTimeEngineWasRunning(latestUnfinishedOngoingJourney);

                    // Example with the 10-minute threshold: an unfinished journey whose engine
                    // last ran 4 minutes ago is resumed if the engine runs now, and closed
                    // otherwise. At 15 minutes, or with no running reading, it is left unfinished
                    // and a new journey may be started below.
                    if (lastTimeEngineWasRunning != null && DateTime.Now - lastTimeEngineWasRunning.Time < quickStopThreshold)
                    {
                        if (engineSpeed != null && engineSpeed > 0)
                        {
                            PopupDebugMessaging.ShowPopup("SignalLogsDatabase::Continuing on previous journey, because it had no specified end, and it was started today, and engine was running recently");

                            ongoingJourney = latestUnfinishedOngoingJourney;
                        }
                        else
                        {
                            PopupDebugMessaging.ShowPopup("SignalLogsDatabase::Stopping previous journey, because it had no specified end and the current engine speed is 0");
                            // ongoingJourney is null here, so StopAbandonedJourneys also closes
                            // this journey.
                            await StopAbandonedJourneys();
                        }
                    }
                }
                else
                {
                    // Example: a journey that ended at 14:05 is found at 14:12 and reopened if the
                    // engine runs. At 14:20 nothing matches, so a new journey may start below. The
                    // return after a match keeps a new journey from starting in this call.
                    var aShortWhileAgo = DateTime.Now - quickStopThreshold;

                    var justFinishedJourney = SelneVio.Shared.Settings.UserSettings.ActiveBoat == null ? null : await database.Table<Journey>()
                        .Where(x => x.EndTime >= aShortWhileAgo && x.BoatId.Equals(UserSettings.ActiveBoat.ID))
                        .OrderByDescending(x => x.ID)
                        .FirstOrDefaultAsync();

                    if (justFinishedJourney != null)
                    {
                        if (engineSpeed != null && engineSpeed > 0)
                        {
                            PopupDebugMessaging.ShowPopup("SignalLogsDatabase::Continuing on previous journey, because it was stopped recently, (less than " +
                                quickStopThreshold.TotalMinutes + " minutes ago)");

                            ongoingJourney = justFinishedJourney;

                            // Clearing the end makes the journey unfinished again, and the update
                            // stores that.
                            ongoingJourney.EndTime = null;

                            await database.UpdateAsync(ongoingJourney);

                            JourneysUpdated?.Invoke(this, EventArgs.Empty);
                        }
                        else
                        {
                            PopupDebugMessaging.ShowPopup("SignalLogsDatabase::Found a recent journey, which was stopped recently, but the current boatspeed is 0 or null, so do nothing");
                        }
                        return;
                    }
                }

                // Reached when nothing was resumed; a new journey is created only while the engine
                // is running.
                if (ongoingJourney == null && engineSpeed != null && engineSpeed > 0)
                {
                    ongoingJourney = new Journey
                    {
                        BoatId = UserSettings.ActiveBoat.ID,
                        StartTime = DateTime.Now
                    };
                    await database.InsertAsync(ongoingJourney);
                    // Clearing the last position makes the next one count as first, skipping the
                    // distance check against the previous journey; cleared once the journey is
                    // stored, as a position logged meanwhile could not be given its ID, and kept
                    // when one already logged has it.
                    if (lastInsertedPositionLog?.JourneyId != ongoingJourney.ID)
                    {
                        lastInsertedPositionLog = null;
                    }
                    JourneysUpdated?.Invoke(this, EventArgs.Empty);

                    // The new journey has no end, and a NULL end fails the <= test. So this finds
                    // the most recently created journey that started and ended today.
                    var justFinishedJourney = SelneVio.Shared.Settings.UserSettings.ActiveBoat == null ? null : await database.Table<Journey>()
                        .Where(x => x.StartTime >= startOfToday && x.EndTime <= endOfToday && x.BoatId.Equals(UserSettings.ActiveBoat.ID))
                        .OrderByDescending(x => x.ID)
                        .FirstOrDefaultAsync();

                    // The flag is set when this runs from a running engine reading in
                    // SaveSignalLog, so the merge request is raised there. When Init runs before
                    // any such reading, the flag is still false and no request is raised.
                    if (justFinishedJourney != null && engineHasBeenStartedAtLeastOnceDuringThisJourney)
                    {
                        // if the journey was started shortly after the previous journey was completed.
                        // add eventhandler to merge the most recent ongoing journey with the newly finished one.
                        PopupDebugMessaging.ShowPopup("SignalLogsDatabase::Starting a new journey, and ask user to merge with previous journey.");
                        var eventArgs = new JourneyMergeRequestEventArgs
                        {
                            PreviousJourney = justFinishedJourney,
                            OngoingJourney = ongoingJourney
                        };
                        JourneyMergeRequest?.Invoke(this, eventArgs);
                    }
                    else if (justFinishedJourney == null)
                    {
                        PopupDebugMessaging.ShowPopup("SignalLogsDatabase::Start a new journey, and don't ask user to merge with previous journey because could not find any journey from today.");
                    }
                    else
                    {
                        PopupDebugMessaging.ShowPopup("SignalLogsDatabase::Start a new journey, and don't ask user to merge with previous journey because engine has not been started at least once during this journey.");
                    }
                }
                else if (engineSpeed != null)
                {
                    PopupDebugMessaging.ShowPopup($"SignalLogsDatabase::Engine speed is {engineSpeed} so don't start or resume a journey..");
                }
            }
        }

        /// <summary>
        /// Writes the edited journey and notifies listeners. Returns sqlite-net's updated row
        /// count, or -1 before Init.
        /// </summary>
        public async System.Threading.Tasks.Task<int> SaveEditedJourney(Journey j)
        {
            if (!databaseReady)
            {
                return -1;
            }
            int result = await database.UpdateAsync(j);

            RaiseJourneysUpdated();

            return result;
        }

        /// <summary>
        /// Most recent positions across all journeys and boats, newest first.
        /// </summary>
        public async System.Threading.Tasks.Task<List<PositionLog>> GetPositionLogAsync(int limit = 100)
        {
            if (!databaseReady)
            {
                return new List<PositionLog>();
            }
            return await database.Table<PositionLog>().OrderByDescending(x => x.Time).Take(limit).ToListAsync();
        }

        /// <summary>
        /// Positions of the ongoing journey, newest first; empty when no journey is ongoing. The
        /// default limit is a million rows.
        /// </summary>
        public async System.Threading.Tasks.Task<List<PositionLog>> GetInitialPositionLogFromActiveJourneyAsync(int limit = 1000000)
        {
            if (!databaseReady || ongoingJourney == null)
            {
                return new List<PositionLog>();
            }

            int journeyId = ongoingJourney.ID;

            return await database.Table<PositionLog>().Where(x => x.JourneyId == journeyId).OrderByDescending(x => x.Time).Take(limit).ToListAsync();
        }

        /// <summary>
        /// Oldest first. GetCoordinatesToJourney passes this order on to the path distance in
        /// StopAnyOngoingJourney.
        /// </summary>
        public async System.Threading.Tasks.Task<List<PositionLog>> GetPositionLogToJourneyAsync(int journeyId, int limit = 1000000)
        {
            if (!databaseReady)
            {
                return new List<PositionLog>();
            }
            return await database.Table<PositionLog>().Where(x => x.JourneyId == journeyId).OrderBy(x => x.Time).Take(limit).ToListAsync();
        }

        /// <summary>
        /// Oldest first; MergeJourneys uses this to collect the rows it moves.
        /// </summary>
        public async System.Threading.Tasks.Task<List<SignalLog>> GetSignalLogToJourneyAsync(int journeyId, int limit = 1000000)
        {
            if (!databaseReady)
            {
                return new List<SignalLog>();
            }
            return await database.Table<SignalLog>().Where(x => x.JourneyId == journeyId).OrderBy(x => x.Time).Take(limit).ToListAsync();
        }

        /// <summary>
        /// All signal rows, newest first, up to the limit.
        /// </summary>
        public async System.Threading.Tasks.Task<List<SignalLog>> GetSignalLogAsync(int limit = 1000000)
        {
            if (!databaseReady)
            {
                return new List<SignalLog>();
            }
            return await database.Table<SignalLog>().OrderByDescending(x => x.Time).Take(limit).ToListAsync();
        }

        /// <summary>
        /// Only journeys with both a start and an end, latest end first, capped at 100.
        /// </summary>
        public async System.Threading.Tasks.Task<List<Journey>> GetFinishedJourneysAsync()
        {
            if (!databaseReady)
            {
                return new List<Journey>();
            }
            return await database.Table<Journey>().Where(x => x.StartTime != null && (x.EndTime != null)).OrderByDescending(x => x.EndTime).Take(100).ToListAsync();
        }

        /// <summary>
        /// Takes the boat's journey with the latest start and returns it only if it has a position;
        /// there is no fallback to an older journey. Only the earliest position is loaded into
        /// PositionLogs.
        /// </summary>
        public async System.Threading.Tasks.Task<Journey> GetLatestJourneyWithPositionLogAsync(string boatId)
        {
            var journey = await database.Table<Journey>()
                .Where(x => x.StartTime != null && x.BoatId.Equals(boatId))
                .OrderByDescending(x => x.StartTime)
                .FirstOrDefaultAsync();

            if (journey == null)
            {
                return null;
            }

            var positionLog = await GetPositionLogToJourneyAsync(journey.ID, 1);

            journey.PositionLogs = positionLog;

            // A journey with no positions is not returned.
            return journey.PositionLogs == null || journey.PositionLogs.Count == 0 ? null : journey;
        }
        /// <summary>
        /// Newest position row of the boat across all journeys, journeyless rows included; null if
        /// there is none.
        /// </summary>
        public async System.Threading.Tasks.Task<PositionLog> GetLatestPositionLogOfVesselAsync(string boatId)
        {
            var posLog = await database.Table<PositionLog>()
                .Where(x => x.BoatId.Equals(boatId))
                .OrderByDescending(x => x.Time)
                .FirstOrDefaultAsync();
            return posLog;
        }

        /// <summary>
        /// return all journeys
        /// </summary>
        /// <param name="limit">the maximum number of journeys to return</param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<List<Journey>> GetJourneysAsync(int limit = 100)
        {
            if (!databaseReady)
            {
                return new List<Journey>();
            }
            // In SQLite a NULL sorts as the smallest value, so unfinished journeys come last in
            // this descending order.
            return await database.Table<Journey>().OrderByDescending(x => x.EndTime).Take(limit).ToListAsync();
        }

        /// <summary>
        /// return all journeys that has atleast one position log
        /// </summary>
        /// <param name="limit">the maximum number of journeys to return</param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<List<Journey>> GetJourneysWithAtLeastOnePositionLogAsync(int limit = 100)
        {
            if (!databaseReady)
            {
                return new List<Journey>();
            }

            // The limit applies in SQL, where unfinished journeys sort last. The in-memory sort
            // then moves any that were kept to the front by treating a missing end as the latest.
            List<Journey> journeys = await database.Table<Journey>().OrderByDescending(x => x.EndTime).Take(limit).ToListAsync();
            journeys = journeys.OrderByDescending(journey => journey.EndTime ?? DateTime.MaxValue).ToList();

            // Walks backwards so RemoveAt does not shift the indices still to be visited. Each
            // journey costs one query.
            for (int i = journeys.Count - 1; i >= 0; i--)
            {
                int journeyId = journeys[i].ID;

                PositionLog positionLog = await database.Table<PositionLog>().Where(x => x.JourneyId == journeyId).FirstOrDefaultAsync();

                if (positionLog == null)
                {
                    journeys.RemoveAt(i);
                }
            }

            return journeys;
        }

        public async System.Threading.Tasks.Task<List<Journey>> GetJourneysWithAtLeastOnePositionLogAsyncWithBoatId(string boatId, int limit = 100)
        {
            if (!databaseReady)
            {
                return new List<Journey>();
            }

            // Ordered by start rather than end, so unfinished journeys keep their place by start
            // time and no re-sort is needed.
            List<Journey> journeys = await database.Table<Journey>().Where(x => x.BoatId.Equals(boatId)).OrderByDescending(x => x.StartTime).Take(limit).ToListAsync();
            for (int i = journeys.Count - 1; i >= 0; i--)
            {
                int journeyId = journeys[i].ID;

                PositionLog positionLog = await database.Table<PositionLog>().Where(x => x.JourneyId == journeyId).FirstOrDefaultAsync();

                if (positionLog == null)
                {
                    journeys.RemoveAt(i);
                }
            }

            return journeys;
        }

        /// <summary>
        /// Positions in time order. Rows with a missing latitude or longitude are skipped, so the
        /// list can be shorter than the rows read.
        /// </summary>
        public async System.Threading.Tasks.Task<List<Coordinate>> GetCoordinatesToJourney(int journeyId, int limit = 100000)
        {
            if (!databaseReady)
            {
                return new List<Coordinate>();
            }

            List<Coordinate> coordinates = new List<Coordinate>();
            List<PositionLog> positionLogs = await GetPositionLogToJourneyAsync(journeyId, limit);

            foreach (PositionLog positionLog in positionLogs)
            {
                if (positionLog.Latitude != null && positionLog.Longitude != null)
                {
                    coordinates.Add(new Coordinate((double)positionLog.Latitude, (double)positionLog.Longitude));
                }
            }

            return coordinates;
        }
        /// <summary>
        /// Returns up to two coordinates, from the earliest and the latest position. A journey with
        /// one position yields that point twice, and a journey with none yields an empty list.
        /// </summary>
        public async System.Threading.Tasks.Task<List<Coordinate>> GetFirstAndLastCoordinatesToJourney(int journeyId)
        {
            if (!databaseReady)
            {
                return new List<Coordinate>();
            }

            List<Coordinate> coordinates = new List<Coordinate>();

            PositionLog first = await database.Table<PositionLog>().Where(x => x.JourneyId == journeyId).OrderBy(x => x.Time).FirstOrDefaultAsync();
            PositionLog last = await database.Table<PositionLog>().Where(x => x.JourneyId == journeyId).OrderByDescending(x => x.Time).FirstOrDefaultAsync();

            if (first != null)
            {
                if (first.Latitude != null && first.Longitude != null)
                {
                    coordinates.Add(new Coordinate((double)first.Latitude, (double)first.Longitude));
                }
            }
            if (last != null)
            {
                if (last.Latitude != null && last.Longitude != null)
                {
                    coordinates.Add(new Coordinate((double)last.Latitude, (double)last.Longitude));
                }
            }

            return coordinates;
        }

        #region singleton
        /// <summary>
        /// Does no setup; the connection and tables exist only after Init.
        /// </summary>
        public DatabaseController() { }

        #endregion
    }
}
