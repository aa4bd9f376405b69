/*
 * Hosts a Google Maps child fragment and, for a presenter, draws a single boat marker and
 * polylines, moves the camera and reports camera and snapshot activity through static events.
 * NewInstance packs the mode and optional journey into the arguments, OnCreate hands them to the
 * presenter, and OnCreateView adds the map fragment and asks for the map asynchronously.
 * OnMapReady stores the map and adds a global layout listener whose first callback tells the
 * presenter the map is loaded. Map changes are posted to the UI thread through
 * Activity.RunOnUiThread. Automatic zooming to bounds stays on until the user makes a camera
 * gesture after the first bounds zoom.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.V4.App;
using Android.Views;
using SelneVio.Android.Utilities;
using LatLng = Android.Gms.Maps.Model.LatLng;
using Serilog;
using SelneVio.Shared.Diagnostics;
using SelneVio.Android.HomeView.HomeJourney.JourneyDetails;

namespace SelneVio.Android.MapView
{
    public class GoogleMapFragment : Fragment, IView, IChildFragment, IOnMapReadyCallback, ViewTreeObserver.IOnGlobalLayoutListener,
        GoogleMap.IOnCameraMoveStartedListener, GoogleMap.IOnCameraMoveCanceledListener,
        GoogleMap.IOnCameraIdleListener, GoogleMap.ISnapshotReadyCallback
    {
        /// <summary>
        /// Bundle keys shared by NewInstance, which writes the arguments, and OnCreate, which reads
        /// them back.
        /// </summary>
        private const string MapModeKey = "mode_key";
        private const string JourneyKey = "journey_key";

        private ILogger log = DebugLogger.GetLogger(nameof(GoogleMapFragment));
        private MapMode _mapMode;
        /// <summary>
        /// Built only in OnMapReady, so SetBoatPosition depends on the map having been delivered
        /// first.
        /// </summary>
        private MarkerOptions _boatmarker;
        private Marker _markerReference;
        /// <summary>
        /// Holds polylines that DrawPolyLines adds outside the live branch, so RemovePolylines can
        /// take each one off the map.
        /// </summary>
        private List<Polyline> _polylineReferences = new List<Polyline>();
        private IPresenter _presenter;
        private GoogleMap _map;
        private SupportMapFragment _mapFragment;
        private Polyline _initialPolylineReference;
        private Polyline _livePolylineReference;
        private bool _hideMap = false;
        /// <summary>
        /// Set by every ZoomToBounds call with at least one coordinate, before its camera change
        /// runs.
        /// </summary>
        private bool _hasZoomedToBounds = false;
        /// <summary>
        /// Set to true by InitMapFragment and cleared by OnCameraMoveStarted on a user gesture;
        /// once cleared, ZoomToBounds stops moving the camera.
        /// </summary>
        private bool _alwaysZoomToBounds = false;
        private bool _mapReady = false;
        /// <summary>
        /// Updated by OnCameraIdle in HomeMap mode and used by CenterOnCoordinate, so recentring
        /// keeps the zoom the user last chose.
        /// </summary>
        private float _zoomLevelHomeView = 12;
        /// <summary>
        /// Used by CenterOnCoordinateAnimated; nothing in this class changes it after this initial
        /// value.
        /// </summary>
        private float _zoomLevelCaptainView = 12;
        private readonly Action<Bitmap> _handler;
        /// <summary>
        /// The static events are shared by every instance and always pass a null sender.
        /// </summary>
        public static event EventHandler<bool> GoogleMapCameraIsZooming;
        public static event EventHandler ReadyForSnapShot;
        public static event EventHandler<Bitmap> SnapShotCreated;
        public static event EventHandler CaptainDashBoardMapViewPressedEvent;
        public static GoogleMapFragment NewInstance(MapMode mode, string journey = null)
        {
            var fragment = new GoogleMapFragment();
            var args = new global::Android.OS.Bundle();
            args.PutInt(MapModeKey, (int)mode);
            // The journey is stored only when given, so OnCreate reads null for it otherwise.
            if (journey != null) { args.PutString(JourneyKey, journey); }
            fragment.Arguments = args;
            return fragment;
        }
        public override void OnCreate(global::Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _presenter = new GoogleMapPresenter(this);
            // The stored int is cast back to the enum, so the order of MapMode members must match
            // what NewInstance wrote.
            _mapMode = (MapMode)Arguments.GetInt(MapModeKey);
            string journey = null;
            if (Arguments.GetString(JourneyKey) != null)
            { 
                journey = Arguments.GetString(JourneyKey);
            }
            _presenter.SetMapConditions(_mapMode, journey);
        }
        private void SetupBoatMarker() 
        {
            var drawable = Resources.GetDrawable(Resource.Drawable.canoe);
            // The icon is built once per OnMapReady and reused for every boat position.
            var icon = GetMarkerIconFromDrawable(drawable);
            _boatmarker = new MarkerOptions()
                                .Anchor(0.5f, 0.5f)
                                .SetIcon(icon);
        }
        BitmapDescriptor GetMarkerIconFromDrawable(Drawable drawable) {
            Canvas canvas = new Canvas();
            // The bitmap is half the drawable's intrinsic size, so a 96x96 drawable becomes a
            // 48x48 icon; the bounds below match it so the whole drawable is scaled into it.
            var bitmap = Bitmap.CreateBitmap(drawable.IntrinsicWidth / 2, drawable.IntrinsicHeight / 2, Bitmap.Config.Argb8888);
            canvas.SetBitmap(bitmap);
            drawable.SetBounds(0, 0, drawable.IntrinsicWidth / 2, drawable.IntrinsicHeight / 2);
            drawable.Draw(canvas);
            return BitmapDescriptorFactory.FromBitmap(bitmap);
        }
        public override View OnCreateView(global::Android.Views.LayoutInflater inflater, global::Android.Views.ViewGroup container, global::Android.OS.Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.GoogleMapFragment, container, false);
            // The map is requested each time the view is created, so OnMapReady can run again
            // after the view is recreated.
            InitMapFragment();
            return view;
        }
        public void SetBoatPosition(LatLng coordinate, bool animated = false)
        {
            if (!LatLngCoordinate.IsValid(coordinate)) { return; }
            Activity?.RunOnUiThread(() =>
            {
                // The previous marker is removed first, so at most one boat marker is on the map.
                _markerReference?.Remove();
                // If the map is not ready yet, _map is null and no marker reference is kept.
                _markerReference = _map?.AddMarker(_boatmarker.SetPosition(coordinate));
                if (animated) 
                {
                    CenterOnCoordinateAnimated(coordinate);
                }
            });
        }

        public void SetBoatPositionAnimated(LatLng coordinate)
        {
            SetBoatPosition(coordinate, true);
        }

        public bool IsAddedToActivity()
        {
            return IsAdded;
        }

        public void OnResumeFromParent() 
        {
            // Every resume subscribes to the snapshot request, and OnPause unsubscribes, so the
            // two calls must stay paired or the handler fires more than once.
            _presenter.OnStart();
            JourneyDetailsActivity.SnapShotRequest += JourneyDetailsActivity_SnapShotRequest;
        }
        public void OnPauseFromParent() { 
            OnPause();
        }
        public override void OnPause()
        {
            base.OnPause();
            // Removes the layout listener in case the map never finished a layout pass before the
            // pause.
            _mapFragment?.View.ViewTreeObserver?.RemoveOnGlobalLayoutListener(this);
            _presenter.OnStop();
            JourneyDetailsActivity.SnapShotRequest -= JourneyDetailsActivity_SnapShotRequest;
        }
        public override void OnDestroy()
        {
            // References are dropped here; the callbacks that use null-conditional access become
            // no-ops afterwards.
            base.OnDestroy();
            _presenter = null;
            _mapFragment = null;
            _map = null;
            _markerReference = null;
            _initialPolylineReference = null;
            _livePolylineReference = null;
            _polylineReferences = null;
        }
        private void InitMapFragment()
        {
            // An existing map fragment is reused instead of adding a second one to the container.
            if (_mapFragment == null)
            {
                // Maximum zoom starts at 16 and is raised to 20 in OnCameraMoveStarted after a
                // user gesture.
                var options = new GoogleMapOptions()
                    .InvokeMapType(GoogleMap.MapTypeNormal)
                    .InvokeZoomControlsEnabled(false)
                    .InvokeCompassEnabled(true)
                    .InvokeMaxZoomPreference(16); // This must be 16 for our canoe marker to work.

                var fragmentTransaction = this.ChildFragmentManager.BeginTransaction();
                _mapFragment = SupportMapFragment.NewInstance(options);
                fragmentTransaction.Add(Resource.Id.map, _mapFragment, "map");
                fragmentTransaction.Commit();
            }
            _mapFragment.GetMapAsync(this);
            // Each new view starts with automatic bounds zooming on again.
            _alwaysZoomToBounds = true;
        }
        public void OnMapReady(GoogleMap googleMap)
        {
            _mapReady = true;
            SetupBoatMarker();
            _map = googleMap;
            // Static mode disables all gestures; every other mode allows them.
            _map.UiSettings.SetAllGesturesEnabled((_mapMode != MapMode.Static));
            _map.UiSettings.MapToolbarEnabled = false;
            _mapFragment.View.Clickable = false;
            _mapFragment.View.ViewTreeObserver.AddOnGlobalLayoutListener(this);
            // Forces a layout pass so the global layout listener added above gets a callback.
            _mapFragment.View.RequestLayout();
            googleMap.SetOnCameraMoveStartedListener(this);
            googleMap.SetOnCameraIdleListener(this);

            if (_mapMode == MapMode.CaptainDashboard) 
            { 
                // Only the captain dashboard forwards map taps, through the static
                // CaptainDashBoardMapViewPressedEvent.
                _map.MapClick += (sender, args) => {
                    CaptainDashBoardMapViewPressedEvent?.Invoke(null, EventArgs.Empty);
                };
            }
        }
        public bool MapReady() => _mapReady;
        public void OnGlobalLayout()
        {

            // This event gets raised when the map is done getting data (sometimes), so remove the listener
            _mapFragment?.View.ViewTreeObserver?.RemoveOnGlobalLayoutListener(this);
            // The presenter is null after OnDestroy, so a late layout callback does nothing.
            _presenter?.OnMapLoaded();
        }
        public void DrawPolyLinesAndZoomToBounds(PolylineOptions polyline, List<LatLng> coordinates, bool inital = false, bool live = false)
        {
            // A wrapper whose native handle is zero is logged and skipped; a null polyline passes
            // this check, skips drawing in DrawPolyLines and still zooms.
            if (polyline?.Handle == IntPtr.Zero)
            {
                log.Error("IntPtr.Zero @ DrawPolyLinesAndZoomToBounds");
                return;
            }

            // While hidden, nothing is drawn but the camera still fits the coordinates.
            if (!_hideMap)
            {
                DrawPolyLines(polyline, coordinates, inital, live);
            }
            ZoomToBounds(coordinates);
        }
        public void DrawPolyLines(PolylineOptions polyline, List<LatLng> latLngCoordinates, bool initial = false, bool livePolyline = false)
        {
            // Drawing needs a map, a visible fragment, a polyline and a coordinate list; otherwise
            // the call does nothing, including zooming.
            if (_map == null || !IsVisible || polyline == null || latLngCoordinates == null) { return; }
            if (polyline?.Handle == IntPtr.Zero)
            {
                log.Error("IntPtr.Zero @ DrawPolyLines");
                return;
            }

            if (_hideMap)
            {
                // While hidden, only initial and live calls still fit the camera to their
                // coordinates.
                if (initial || livePolyline)
                {
                    ZoomToBounds(latLngCoordinates);
                }
                return;
            }

            if (initial && _map != null)
            {
                // The old initial line is captured before posting, and the new one is added before
                // the old is removed in the same UI step, so there is no frame without a line.
                Polyline tempPolylineReference = null;
                if (_initialPolylineReference != null)
                {
                    tempPolylineReference = _initialPolylineReference;
                }
                Activity?.RunOnUiThread(() =>
                {
                    _initialPolylineReference = _map.AddPolyline(polyline);
                    tempPolylineReference?.Remove();
                });
                if (!_hasZoomedToBounds || _alwaysZoomToBounds)
                {                    
                    ZoomToBounds(latLngCoordinates);
                }
            }
            if (livePolyline && _map != null)
            {
                Polyline tempPolylineReference = null;
                if (_livePolylineReference != null)
                {
                    tempPolylineReference = _livePolylineReference;
                }
                // A live polyline with no points is not added, so the removal below just clears
                // the previous live line.
                if (polyline.Points.Count != 0) 
                {                    
                    Activity?.RunOnUiThread(() =>
                    {
                        _livePolylineReference = _map?.AddPolyline(polyline);
                    });
                }
                // Posted after the add, so on the UI thread the new live line appears before the
                // old one is removed.
                Activity?.RunOnUiThread(() =>
                {
                    tempPolylineReference?.Remove();
                });
                if (!_hasZoomedToBounds || _alwaysZoomToBounds)
                {                    
                    ZoomToBounds(latLngCoordinates);
                }
            }
            else if (_map != null && polyline.Points.Count != 0) 
            {
                // Each of these lines is appended to the list and stays until RemovePolylines
                // runs.
                Activity?.RunOnUiThread(() =>
                {
                    _polylineReferences.Add(_map.AddPolyline(polyline));
                });
            }
        }
        public void ZoomToBounds(List<LatLng> coordinates)
        {
            // An empty or null list leaves the camera and _hasZoomedToBounds unchanged.
            if (coordinates == null || coordinates.Count < 1) { return; }
            _hasZoomedToBounds = true;
            var boundsBuilder = new LatLngBounds.Builder();
            // Iterates over a copy of the list.
            foreach (var item in coordinates.ToList())
            {
                boundsBuilder.Include(item);
            }
            var bounds = boundsBuilder.Build();
            // The bounds get 50 pixels of padding on every side.
            CameraUpdate cu = CameraUpdateFactory.NewLatLngBounds(bounds, 50);
            Activity?.RunOnUiThread(() =>
            {
                // _hasZoomedToBounds is already true here, so this moves the camera only while
                // _alwaysZoomToBounds is still set.
                if (!_hasZoomedToBounds || _alwaysZoomToBounds)
                {
                    try
                    {
                        // Interactive and captain modes animate the camera; the other modes jump
                        // to it.
                        if (_mapMode == MapMode.InteractiveWithMarker || _mapMode == MapMode.CaptainDashboard)
                        {
                            _map.AnimateCamera(cu);
                        }
                        else
                        {
                            _map.MoveCamera(cu);
                        }
                        
                    }
                    catch (Exception e)
                    {
                        // Any failure of the camera call, including a null _map, is logged instead
                        // of thrown.
                        log.Error(e.Message);
                    }
                }
            });
        }
        public void RemovePolylines(bool includeLive = true) 
        {
            // The live line is removed when includeLive is true; with false it stays unless its
            // handle is zero. A null live reference makes the first check true and removal a
            // no-op.
            Activity?.RunOnUiThread(() =>
            {
                if (includeLive && _livePolylineReference?.Handle != IntPtr.Zero)
                {
                    _livePolylineReference?.Remove();
                }
                else if (_livePolylineReference?.Handle == IntPtr.Zero)
                {
                    log.Error("IntPtr.Zero @ RemoveLivePolyline");
                    _livePolylineReference?.Remove();
                }

                if (_initialPolylineReference?.Handle != IntPtr.Zero)
                {
                    _initialPolylineReference?.Remove();
                }

                if (_polylineReferences == null) { return; } // DO NOT REMOVE (will throw errors needlessly)
                foreach (Polyline p in _polylineReferences)
                {
                    if (p?.Handle == IntPtr.Zero)
                    {
                        log.Error("IntPtr.Zero @ RemovePolylines");
                        continue;                   
                    }
                    p?.Remove();
                }
            });
        }
        /// <summary>
        /// Jumps without animation, using the home view zoom that OnCameraIdle keeps up to date.
        /// </summary>
        public void CenterOnCoordinate(LatLng coordinate) 
        {
            if (!LatLngCoordinate.IsValid(coordinate)) { return; }
            Activity?.RunOnUiThread(() =>
            {
                var cameraPosition = new CameraPosition.Builder()
                    .Target(coordinate)
                    .Zoom(_zoomLevelHomeView)
                    .Tilt(0)
                    .Build();

                _map?.MoveCamera(CameraUpdateFactory.NewCameraPosition(cameraPosition));
            });
        }
        /// <summary>
        /// Animates to the fixed captain view zoom; SetBoatPosition uses this when its animated
        /// flag is set.
        /// </summary>
        public void CenterOnCoordinateAnimated(LatLng coordinate)
        {
            if (!LatLngCoordinate.IsValid(coordinate)) { return; }
            Activity?.RunOnUiThread(() =>
            {
                var cameraPosition = new CameraPosition.Builder()
                    .Target(coordinate)
                    .Zoom(_zoomLevelCaptainView)
                    .Tilt(0)
                    .Build();

                _map?.AnimateCamera(CameraUpdateFactory.NewCameraPosition(cameraPosition));
            });
        }
        /// <summary>
        /// Hiding clears every line, live ones too; the draw methods then skip drawing while
        /// _hideMap is set. Unhiding only lets later calls draw again.
        /// </summary>
        public void HideMap(bool hide)
        {
            _hideMap = hide;
            if (hide)
            {
                RemovePolylines();
            }
        }
        public void OnCameraMoveStarted(int reason)
        {
            // A user gesture after the first bounds zoom turns off automatic bounds zooming and
            // raises the maximum zoom from 16 to 20.
            if (reason == GoogleMap.OnCameraMoveStartedListener.ReasonGesture && _hasZoomedToBounds)
            {
                _alwaysZoomToBounds = false;
                _map.SetMaxZoomPreference(20f);
            }
            // Zooming is reported as started for every move, whatever its reason.
            GoogleMapCameraIsZooming?.Invoke(null, true);
        }
        public void OnCameraMoveCanceled()
        {
            GoogleMapCameraIsZooming?.Invoke(null, false);
        }
        public void OnCameraIdle()
        {
            // A zoom equal to the map's minimum is not kept, so a fully zoomed-out camera does not
            // replace the stored home zoom.
            if (_mapMode == MapMode.HomeMap && _map.MinZoomLevel != _map.CameraPosition.Zoom)
            {
                _zoomLevelHomeView = _map.CameraPosition.Zoom;
            }
            GoogleMapCameraIsZooming?.Invoke(null, false);

            // In journey details mode each idle camera announces that a snapshot can be taken.
            if (_mapMode == MapMode.JourneyDetails)
            {                
                ReadyForSnapShot?.Invoke(null, null);
            }
        }

        /// <summary>
        /// Answers JourneyDetailsActivity.SnapShotRequest by asking the map for a snapshot, which
        /// arrives in OnSnapshotReady and is forwarded through SnapShotCreated.
        /// </summary>
        private void JourneyDetailsActivity_SnapShotRequest(object sender, EventArgs e)
        {
            _map.Snapshot(this);
        }

        public void OnSnapshotReady(Bitmap snapshot)
        {
            SnapShotCreated?.Invoke(null, snapshot);
        }

        /// <summary>
        /// The mode decides whether gestures are allowed, whether camera moves are animated,
        /// whether home zoom is saved, and whether taps and snapshot readiness are reported.
        /// </summary>
        public enum MapMode
        {
            CaptainDashboard,
            InteractiveWithMarker,
            HomeMap, // If map's purpose is to display current location and no other map functionality is needed.
            Static, // Map is zoomed to bounds and no actions are allowed
            JourneyDetails
        }
    }
}
