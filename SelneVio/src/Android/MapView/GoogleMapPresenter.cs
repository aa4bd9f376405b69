/*
 * Shows the active boat and its journeys on a map through IView, and its behaviour depends on a
 * map mode that SetMapConditions sets before OnStart runs. OnStart subscribes to position-log
 * inserts and then, by mode, loads the latest journey, a stored journey, the boat's last
 * coordinate or the trails of all the boat's journeys. Loading is async and the map may not be
 * loaded yet, so finished work is held behind flags (_dataSetReady, _dataSetReadyPreviousJourneys,
 * _updateBoatMarkerRequested) that OnMapLoaded acts on. In the dashboard modes, each new position
 * log moves the boat marker and extends a blue live polyline drawn above paler trails of earlier
 * journeys. OnStop unsubscribes and clears the ready flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.Gms.Maps.Model;
using Android.Graphics;

using Newtonsoft.Json;

using SelneVio.Android.CaptainView.CaptainMap;
using SelneVio.Android.Utilities;
using SelneVio.Platform.Helpers;
using SelneVio.Shared;
using SelneVio.Shared.Settings;
using SelneVio.Shared.SignalLogsDatabase;

using ColorType = Android.Graphics.Color;

namespace SelneVio.Android.MapView
{
    public class GoogleMapPresenter : IPresenter
    {
        private readonly IView _googleMapFragment;
        /// <summary>
        /// Live position logs for the ongoing journey, seeded with the active journey's first log
        /// in DrawInitialSnailTrail; the whole live polyline is rebuilt from this list on each
        /// redraw.
        /// </summary>
        private readonly List<PositionLog> _realtimeUpdatedPositionLog = new List<PositionLog>();
        /// <summary>
        /// Polylines of every journey other than the ongoing one; RedrawInitialSnailTrail redraws
        /// them when the trail is toggled back on.
        /// </summary>
        private readonly List<PolylineOptions> _initialSnailTrailFromDatabaseList = new List<PolylineOptions>();
        /// <summary>
        /// The same polylines paired with their points, drawn by DrawInitialSnailtrails.
        /// </summary>
        private readonly List<PreviousJourneySnailtrail> _previousJourneysSnailtrails = new List<PreviousJourneySnailtrail>();

        /// <summary>
        /// Thinned points of the loaded journey.
        /// </summary>
        private List<LatLng> _latLngCoordinatesActiveJourney = new List<LatLng>();
        /// <summary>
        /// A separate copy of the loaded journey's points that grows as live points arrive, so
        /// appending never alters _latLngCoordinatesActiveJourney.
        /// </summary>
        private List<LatLng> _latLngCoordinatesLiveJourney = new List<LatLng>();

        public GoogleMapPresenter(IView googleMapFragment)
        {
            _googleMapFragment = googleMapFragment;
        }

        private PolylineOptions _polyline;
        private PolylineOptions _realtimeUpdatedSnailTrail = new PolylineOptions();
        private bool _showTrail = true;
        /// <summary>
        /// Last visibility value received from the toggle event; a repeated value is ignored.
        /// </summary>
        private bool _previousToggleState = true;

        private GoogleMapFragment.MapMode _mapMode;
        private Journey _journey;
        private Journey _storedJourney;
        private bool _dataSetReady;
        private bool _mapReady;
        private bool _updateBoatMarkerRequested;
        /// <summary>
        /// Point budget per journey used when thinning coordinates; see CreateLatLngCoordinates.
        /// </summary>
        private const int MaxPointsToDrawPerJourney = 500;
        /// <summary>
        /// Until this is set, HandleUpdatedPosition only moves the marker and does not store the
        /// incoming log.
        /// </summary>
        private bool _drawInitialSnailTrailDone;

        private bool _dataSetReadyPreviousJourneys;
        private bool _initialSnailtrailsDrawn;

        /// <summary>
        /// Latest boat position from UpdateLastCoordinate; it is only ever overwritten with a
        /// non-null value.
        /// </summary>
        private LatLng _lastCoordinate;
        private PolylineOptions _historicSnailtrailActiveJourney;

        public void OnMapLoaded()
        {
            _mapReady = true;

            // A pending marker request takes precedence over drawing a journey in the Static and
            // JourneyDetails modes, but the dashboard branch below runs either way.
            if (_updateBoatMarkerRequested)
            {
                ShowBoatPositionOnMap(true);
            }
            else if (_mapMode == GoogleMapFragment.MapMode.JourneyDetails || _mapMode == GoogleMapFragment.MapMode.Static)
            {
                if (_dataSetReady)
                {
                    _googleMapFragment.DrawPolyLinesAndZoomToBounds(_polyline, _latLngCoordinatesActiveJourney, true, false);
                }
            }

            if (_mapMode == GoogleMapFragment.MapMode.InteractiveWithMarker || _mapMode == GoogleMapFragment.MapMode.CaptainDashboard)
            {
                if (_dataSetReady)
                {
                    // Last() cannot fail here, because _dataSetReady is only set after
                    // PopulateSingleJourney has a non-empty point list.
                    _googleMapFragment.SetBoatPosition(_latLngCoordinatesActiveJourney.Last(), false);
                    _googleMapFragment.DrawPolyLinesAndZoomToBounds(_polyline, _latLngCoordinatesLiveJourney,
                        true, true);

                    // Earlier journeys are drawn here only when both data sets finished loading
                    // before the map did.
                    if (_dataSetReadyPreviousJourneys)
                    {
                        DrawInitialSnailtrails();
                    }
                }
            }
        }

        /// <summary>
        /// Loads, thins and turns _journey's coordinates into a polyline, then draws it if the map
        /// is loaded, or otherwise sets _dataSetReady for OnMapLoaded; an empty journey returns
        /// without setting anything.
        /// </summary>
        private async Task PopulateSingleJourney()
        {
            List<Coordinate> activeJourneyCoordinates = await Singleton<DatabaseController>.Instance.GetCoordinatesToJourney(_journey.ID);
            if (activeJourneyCoordinates.Count < 1)
            {
                return;
            }

            _latLngCoordinatesActiveJourney = await CreateLatLngCoordinates(activeJourneyCoordinates);
            if (_latLngCoordinatesActiveJourney.Count < 1)
            {
                return;
            }
            _latLngCoordinatesLiveJourney = _latLngCoordinatesActiveJourney.ToList();

            _polyline = CreatePolyline(_latLngCoordinatesActiveJourney, true);
            if (_mapMode == GoogleMapFragment.MapMode.InteractiveWithMarker || _mapMode == GoogleMapFragment.MapMode.CaptainDashboard)
            {
                _historicSnailtrailActiveJourney = _polyline;
            }

            if (_mapReady)
            {
                // In the dashboard modes with no ongoing journey, the marker goes to the sensor or
                // last known position rather than to the journey's end, and falls back to the end
                // point when none is found.
                if ((_mapMode == GoogleMapFragment.MapMode.InteractiveWithMarker || _mapMode == GoogleMapFragment.MapMode.CaptainDashboard) &&
                    Singleton<DatabaseController>.Instance.GetOngoingJourney == null)
                {
                    await UpdateLastCoordinate();
                    _googleMapFragment.SetBoatPosition(_lastCoordinate ?? _latLngCoordinatesActiveJourney.Last(), false);
                }
                else
                {
                    _googleMapFragment.SetBoatPosition(_latLngCoordinatesActiveJourney.Last(), false);
                }

                _googleMapFragment.DrawPolyLinesAndZoomToBounds(_polyline, _latLngCoordinatesLiveJourney,
                    true, true);
            }
            else
            {
                _dataSetReady = true;
            }
        }

        /// <summary>
        /// Takes the active boat's latest journey that has position logs; if there is none, it only
        /// shows the boat when a last coordinate is found.
        /// </summary>
        private async Task RetrieveActiveJourney()
        {
            if (UserSettings.ActiveBoat == null)
            {
                return;
            }

            _journey = await Singleton<DatabaseController>.Instance.GetLatestJourneyWithPositionLogAsync(UserSettings.ActiveBoat.ID);
            if (_journey == null)
            {
                await UpdateLastCoordinate();
                if (_lastCoordinate != null)
                {
                    SetMarkerPosition();
                }
                return;
            }

            await PopulateSingleJourney();
        }

        /// <summary>
        /// Uses the given journey instead of querying for one; a null journey falls back to showing
        /// _lastCoordinate.
        /// </summary>
        private async Task RetrieveStoredJourney(Journey journey)
        {
            if (UserSettings.ActiveBoat == null)
            {
                return;
            }

            _journey = journey;

            if (_journey == null)
            {
                ShowBoatPositionOnMap();
                return;
            }

            await PopulateSingleJourney();
        }

        /// <summary>
        /// Thins the coordinates on a background task, keeping the first eleven, every
        /// coordinateStep-th after them, and all of them when there are at most 500; invalid
        /// coordinates are dropped.
        /// </summary>
        private async Task<List<LatLng>> CreateLatLngCoordinates(IReadOnlyList<Coordinate> coordinates)
        {
            var latLngCoordinates = new List<LatLng>();
            await Task.Run(() =>
            {
                for (int i = 0; i < coordinates.Count; i++)
                {
                    Coordinate coordinate = coordinates[i];
                    int totalCoordinatesPerJourney = coordinates.Count;
                    int coordinateStep = (int)Math.Ceiling(coordinates.Count / (double)MaxPointsToDrawPerJourney);

                    // Example: 1,200 coordinates give a step of ceil(1200/500) = 3, keeping
                    // indices 0–10 plus 12, 15 … 1197, which is 407 points before invalid ones are
                    // removed.
                    if (i <= 10 || totalCoordinatesPerJourney <= MaxPointsToDrawPerJourney || i % coordinateStep == 0)
                    {
                        if (Coordinate.IsValid(coordinate))
                        {
                            latLngCoordinates.Add(new LatLng(coordinate.Latitude, coordinate.Longitude));
                        }
                    }
                }
            });

            // The ready flag is set by PopulateSingleJourney once the list and polyline are assigned.
            return latLngCoordinates;
        }

        /// <summary>
        /// async void, so exceptions are not returned to the caller. SetMapConditions must run
        /// first, and a mode without a case throws NotImplementedException.
        /// </summary>
        public async void OnStart()
        {
            // Attach to events.
            Singleton<DatabaseController>.Instance.PositionLogInserted += PositionLogInserted;

            // Takes the current readiness so that loaders draw directly when the map is already
            // loaded, instead of leaving it to OnMapLoaded.
            _mapReady = _googleMapFragment.MapReady();

            // Get positions and draw route.
            switch (_mapMode)
            {
                case GoogleMapFragment.MapMode.Static:
                    await RetrieveActiveJourney();
                    break;
                case GoogleMapFragment.MapMode.JourneyDetails:
                    if (_storedJourney == null)
                    {
                        // With no stored journey nothing is drawn, though the insert subscription
                        // stays in place.
                        return;
                    }
                    await RetrieveStoredJourney(_storedJourney);
                    break;
                case GoogleMapFragment.MapMode.HomeMap:
                    await UpdateLastCoordinate();
                    SetMarkerPosition();
                    break;
                case GoogleMapFragment.MapMode.CaptainDashboard:
                case GoogleMapFragment.MapMode.InteractiveWithMarker:
                    // Only the dashboard modes subscribe to the toggle, matching the
                    // unsubscription in OnStop.
                    MapCaptainPresenter.ToggleTrailPressed += MapCaptainPresenter_ToggleTrailPressed;
                    await DrawInitialSnailTrail();
                    break;
                default:
                    throw new NotImplementedException();
            }
        }

        public void OnStop()
        {
            // Detach from events.
            Singleton<DatabaseController>.Instance.PositionLogInserted -= PositionLogInserted;
            if (_mapMode == GoogleMapFragment.MapMode.InteractiveWithMarker || _mapMode == GoogleMapFragment.MapMode.CaptainDashboard)
            {
                MapCaptainPresenter.ToggleTrailPressed -= MapCaptainPresenter_ToggleTrailPressed;
                _realtimeUpdatedPositionLog.Clear();
            }

            // Cleared so that OnMapLoaded after a restart waits for newly loaded data.
            _dataSetReady = false;
            _mapReady = false;
        }

        /// <summary>
        /// Shows the marker now if the map is loaded; otherwise it records a request that
        /// OnMapLoaded carries out with animation.
        /// </summary>
        private void SetMarkerPosition(bool animated = false)
        {
            if (_mapReady)
            {
                ShowBoatPositionOnMap(animated);
            }
            else
            {
                _updateBoatMarkerRequested = true;
            }
        }

        private void ShowBoatPositionOnMap(bool animated = false)
        {
            // The marker is always placed without animation; only the camera centering can
            // animate.
            _googleMapFragment.SetBoatPosition(_lastCoordinate, false);

            if (animated)
            {
                _googleMapFragment.CenterOnCoordinateAnimated(_lastCoordinate);
            }
            else
            {
                _googleMapFragment.CenterOnCoordinate(_lastCoordinate);
            }
        }

        /// <summary>
        /// Returns null when the log or either coordinate is missing; the caller filters this with
        /// LatLngCoordinate.IsValid.
        /// </summary>
        private static LatLng ConvertPositionLogToLatLng(PositionLog positionLog)
        {
            if (positionLog != null)
            {
                if (positionLog.Latitude != null && positionLog.Longitude != null)
                {
                    return new LatLng((double)positionLog.Latitude, (double)positionLog.Longitude);
                }
            }
            return null;
        }

        /// <summary>
        /// Skips logs lacking either coordinate and keeps the order of the rest.
        /// </summary>
        private static List<LatLng> ConvertPositionLogsToLatLngs(IEnumerable<PositionLog> positionLogs)
        {
            return positionLogs.Where(log => log.Latitude != null && log.Longitude != null)
                .Select(log => new LatLng((double)log.Latitude, (double)log.Longitude)).ToList();
        }

        public void SetMapConditions(GoogleMapFragment.MapMode mode, string serializedJourney)
        {
            _mapMode = mode;
            // A null journey string leaves any previously stored journey in place.
            if (serializedJourney != null)
            {
                _storedJourney = JsonConvert.DeserializeObject<Journey>(serializedJourney);
            }
        }

        private void PositionLogInserted(object sender, PositionLogInsertedEventArgs e)
        {
            HandleUpdatedPosition(e.Inserted);
        }

        /// <summary>
        /// Static mode reloads the whole latest journey on every insert, HomeMap only refreshes the
        /// marker, the dashboard modes update the marker and the live trail, and JourneyDetails
        /// ignores updates.
        /// </summary>
        protected async void HandleUpdatedPosition(PositionLog updatedPosition)
        {
            switch (_mapMode)
            {
                case GoogleMapFragment.MapMode.Static:
                    await RetrieveActiveJourney();
                    break;
                case GoogleMapFragment.MapMode.HomeMap:
                    await UpdateLastCoordinate();
                    SetMarkerPosition();
                    break;
                case GoogleMapFragment.MapMode.CaptainDashboard:
                case GoogleMapFragment.MapMode.InteractiveWithMarker:
                    LatLng latLng = ConvertPositionLogToLatLng(updatedPosition);
                    if (_mapReady && LatLngCoordinate.IsValid(latLng))
                    {
                        // The marker animates only while the trail has at most one point: no
                        // historic trail and at most one live log, or a historic trail of at most
                        // one point and no live logs. A null historic trail makes the lifted
                        // comparison in the second test false.
                        if ((_historicSnailtrailActiveJourney == null && _realtimeUpdatedPositionLog?.Count <= 1) ||
                           (_historicSnailtrailActiveJourney?.Points.Count <= 1 && _realtimeUpdatedPositionLog?.Count == 0))
                        {
                            _googleMapFragment.SetBoatPositionAnimated(ConvertPositionLogToLatLng(updatedPosition));
                        }
                        else
                        {
                            _googleMapFragment.SetBoatPosition(ConvertPositionLogToLatLng(updatedPosition));
                        }
                    }

                    // Logs arriving before the initial load completes are not stored, so they
                    // never appear in the live trail.
                    if (!_drawInitialSnailTrailDone)
                    {
                        break;
                    }
                    UpdateRealtimeUpdatedPositionLogList(updatedPosition);
                    RedrawRealtimeSnailTrail();
                    break;
            }
        }

        private void MapCaptainPresenter_ToggleTrailPressed(object sender, ToggleTrailPressedEventArgs e)
        {
            // Repeated events with the same visibility value do nothing.
            if (_previousToggleState == e.Show)
            {
                return;
            }
            _previousToggleState = e.Show;
            if (e.Show)
            {
                _googleMapFragment.HideMap(false);
                RedrawInitialSnailTrail();
            }
            else
            {
                _googleMapFragment.HideMap();
            }
        }

        /// <summary>
        /// Clears every polyline, then redraws in layers: the historic active journey, the live
        /// trail and the earlier journeys.
        /// </summary>
        private void RedrawInitialSnailTrail()
        {
            if (_initialSnailTrailFromDatabaseList != null)
            {
                _googleMapFragment.RemovePolylines();
            }
            if (_historicSnailtrailActiveJourney != null)
            {
                //Active journey
                _googleMapFragment.DrawPolyLines(_historicSnailtrailActiveJourney, _latLngCoordinatesActiveJourney, true);
            }
            // The live trail is redrawn only when its native object exists and it has points.
            if (_realtimeUpdatedSnailTrail.Handle != IntPtr.Zero && _realtimeUpdatedSnailTrail?.Points.Count != 0)
            {
                //Active journey updated coordinates
                _googleMapFragment.DrawPolyLines(_realtimeUpdatedSnailTrail, _latLngCoordinatesLiveJourney, liveJourney: true);
            }

            if (_initialSnailTrailFromDatabaseList == null)
            {
                return;
            }

            //All other coordinates
            foreach (PolylineOptions finalLineForEachDay in _initialSnailTrailFromDatabaseList)
            {
                // Earlier journeys are passed with an empty point list.
                _googleMapFragment.DrawPolyLines(finalLineForEachDay, new List<LatLng>());
            }
        }

        /// <summary>
        /// Skips drawing when there are no live logs, when the live logs and live points total at
        /// most one (one log with an empty live list gives 1), or when the trail is hidden.
        /// </summary>
        private void RedrawRealtimeSnailTrail()
        {
            //No coordinates yet
            if (_realtimeUpdatedPositionLog.Count == 0 ||
                (_realtimeUpdatedPositionLog.Count + _latLngCoordinatesLiveJourney?.Count) <= 1 ||
                !_showTrail)
            {
                return;
            }

            List<LatLng> latLngs = ConvertPositionLogsToLatLngs(_realtimeUpdatedPositionLog);
            // The live polyline is rebuilt from all stored live logs, not extended.
            _realtimeUpdatedSnailTrail = CreatePolyline(latLngs);

            // An empty live list is seeded with every converted log; otherwise only the newest
            // point is appended, so the list grows by one point per redraw.
            if (_latLngCoordinatesLiveJourney.Count == 0)
            {
                _latLngCoordinatesLiveJourney.AddRange(latLngs);
            }
            else
            {
                _latLngCoordinatesLiveJourney.Add(latLngs.Last());
            }

            _googleMapFragment.DrawPolyLines(_realtimeUpdatedSnailTrail, _latLngCoordinatesLiveJourney, liveJourney: true);
        }

        /// <summary>
        /// Loads the active journey and the trails of all other journeys for the dashboard modes.
        /// _drawInitialSnailTrailDone is set on each path that completes, so live logging starts
        /// afterwards.
        /// </summary>
        private async Task DrawInitialSnailTrail()
        {
            if (UserSettings.ActiveBoat == null)
            {
                _drawInitialSnailTrailDone = true;
                return;
            }

            List<Journey> journeys = await Singleton<DatabaseController>.Instance.GetJourneysWithAtLeastOnePositionLogAsyncWithBoatId(UserSettings.ActiveBoat.ID);

            if (journeys.Count == 0)
            {
                // With no journeys at all, only the boat position is shown, centered with
                // animation.
                _drawInitialSnailTrailDone = true;
                await UpdateLastCoordinate();
                SetMarkerPosition(animated: true);
                return;
            }

            List<PositionLog> activeJourneyPositionLogs = await Singleton<DatabaseController>.Instance.GetInitialPositionLogFromActiveJourneyAsync();
            if (activeJourneyPositionLogs.Count != 0)
            {
                // Only the first log of the active journey seeds the live list.
                PositionLog coordinateToAdd = activeJourneyPositionLogs[0];
                _realtimeUpdatedPositionLog.Add(coordinateToAdd);
            }

            await RetrieveActiveJourney();

            _drawInitialSnailTrailDone = true;

            var journeyLocations = new List<JourneyLocation>();
            foreach (Journey journey in journeys)
            {
                List<Coordinate> journeyCoordinates = await Singleton<DatabaseController>.Instance.GetCoordinatesToJourney(journey.ID);
                // The ongoing journey is left out of the pale trails.
                if (Singleton<DatabaseController>.Instance.GetOngoingJourney?.ID != journey.ID)
                {
                    journeyLocations.Add(new JourneyLocation(journey.ID, journeyCoordinates));
                }
            }

            await Task.Run(() =>
            {
                // Once the trails have been drawn, later calls do not add the polylines again.
                if (!_initialSnailtrailsDrawn)
                {
                    foreach (JourneyLocation journeyLocation in journeyLocations)
                    {
                        var latLngs = new List<LatLng>();
                        int totalCoordinatesPerJourney = journeyLocation.Locations.Count;
                        int coordinateStep = (int)Math.Ceiling(totalCoordinatesPerJourney / (double)MaxPointsToDrawPerJourney);

                        for (int i = 0; i < totalCoordinatesPerJourney; i++)
                        {
                            // Uses the same thinning rule as CreateLatLngCoordinates.
                            if (i <= 10 || totalCoordinatesPerJourney <= MaxPointsToDrawPerJourney || i % coordinateStep == 0)
                            {
                                Coordinate coordinate = journeyLocation.Locations[i];
                                if (Coordinate.IsValid(coordinate))
                                {
                                    latLngs.Add(new LatLng(coordinate.Latitude, coordinate.Longitude));
                                }
                            }
                        }

                        // Non-live styling puts these trails at z-index 0, beneath the live trail
                        // at 10.
                        var polyLine = CreatePolyline(latLngs, livePolyline: false);
                        _initialSnailTrailFromDatabaseList.Add(polyLine);
                        _previousJourneysSnailtrails.Add(new PreviousJourneySnailtrail(polyLine, latLngs));
                    }
                }

                // If the map is not loaded yet, OnMapLoaded draws the trails later, but only once
                // _dataSetReady is also set.
                if (_mapReady)
                {
                    DrawInitialSnailtrails();
                }
                else
                {
                    _dataSetReadyPreviousJourneys = true;
                }
            });
        }

        private void DrawInitialSnailtrails()
        {
            // Iterates over a copy so the shared list can change during drawing without
            // invalidating the enumeration.
            var polylinesToDraw = new List<PreviousJourneySnailtrail>(_previousJourneysSnailtrails);
            foreach (PreviousJourneySnailtrail snailtrail in polylinesToDraw)
            {
                _googleMapFragment.DrawPolyLines(snailtrail.PolylineOptions, snailtrail.LatLngs);
            }

            // Marks the trails as drawn, which stops DrawInitialSnailTrail from building the
            // polylines again.
            _initialSnailtrailsDrawn = true;
        }

        private void UpdateRealtimeUpdatedPositionLogList(PositionLog updatedPosition)
        {
            // With no ongoing journey the id is -1, so only a log whose JourneyId is -1 would be
            // kept.
            int ongoingJourneyId = Singleton<DatabaseController>.Instance.GetOngoingJourney?.ID ?? -1;
            if (updatedPosition.Latitude != null)
            {
                // Duplicates are detected with PositionLog's own equality through Contains.
                if (updatedPosition.Longitude != null && !_realtimeUpdatedPositionLog.Contains(updatedPosition))
                {
                    var journeyId = updatedPosition.JourneyId;
                    if (journeyId == ongoingJourneyId)
                    {
                        _realtimeUpdatedPositionLog.Add(updatedPosition);
                    }
                }
            }
        }

        /// <summary>
        /// Live lines are blue at z-index 10 and others are DeepSkyBlue at 0, so the live trail
        /// stays on top; all are 8 wide and geodesic.
        /// </summary>
        private PolylineOptions CreatePolyline(List<LatLng> coordinates, bool initialPolyline = false,
            bool livePolyline = true)
        {
            ColorType color;
            int zOrder;
            if (livePolyline)
            {
                color = ColorType.Blue;
                zOrder = 10;
            }
            else
            {
                color = ColorType.DeepSkyBlue;
                zOrder = 0;
            }
            var polyline = new PolylineOptions().InvokeColor(color.ToArgb()).InvokeWidth(8).InvokeZIndex(zOrder).Geodesic(true);
            polyline.Add(coordinates.ToArray());
            return polyline;
        }

        /// <summary>
        /// Prefers the vessel's live WGS84 signals when a position sensor is good enough, and
        /// otherwise uses the stored last known position of the active boat.
        /// </summary>
        protected async Task UpdateLastCoordinate()
        {
            LatLng coordinate = null;
            if (Singleton<SignalAbstractionsNative>.Instance.AnyPositionSensorGoodEnough)
            {
                double? latitude = Singleton<SignalAbstractionsNative>.Instance.LatitudeWGS84VesselSignalValue;
                double? longitude = Singleton<SignalAbstractionsNative>.Instance.LongitudeWGS84VesselSignalValue;
                // A good sensor with a missing value returns at once, without trying the stored
                // position.
                if (latitude == null || longitude == null)
                {
                    return;
                }
                coordinate = new LatLng((double)latitude, (double)longitude);
            }
            else if (UserSettings.ActiveBoat != null)
            {
                Coordinate newCoordinateInfo = await Singleton<SignalAbstractionsNative>.Instance.LastKnownPositionOfVessel(UserSettings.ActiveBoat.ID);
                if (newCoordinateInfo != null && Coordinate.IsValid(newCoordinateInfo))
                {
                    coordinate = new LatLng(newCoordinateInfo.Latitude, newCoordinateInfo.Longitude);
                }
            }

            // When nothing is found, the previous _lastCoordinate is kept.
            if (coordinate != null)
            {
                _lastCoordinate = coordinate;
            }
        }
    }
}
