// Stand-in for Google Maps: a SupportMapFragment whose view holds a GoogleMap that keeps the
// markers, polylines and camera it is given (the host prints them); a tap on it clicks the point it
// shows. Camera moves end at once (move started, then idle, on the UI queue). A snapshot is a blank
// (white) bitmap of the map's size.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Gms.Maps.Model;

namespace Android.Gms.Maps
{
    public partial interface IOnMapReadyCallback : IJavaObject
    {
        void OnMapReady(GoogleMap googleMap);
    }

    public partial class GoogleMapOptions : Java.Lang.Object
    {
        public int MapType { get; private set; } = GoogleMap.MapTypeNormal;
        public float? MaxZoomPreference { get; private set; }

        public GoogleMapOptions InvokeMapType(int mapType)
        {
            MapType = mapType;
            return this;
        }

        /// <summary>
        /// The flag is ignored in this stub.
        /// </summary>
        public GoogleMapOptions InvokeZoomControlsEnabled(bool enabled) => this;

        public GoogleMapOptions InvokeCompassEnabled(bool enabled) => this;

        public GoogleMapOptions InvokeMaxZoomPreference(float maxZoomPreference)
        {
            MaxZoomPreference = maxZoomPreference;
            return this;
        }

    }

    public partial class UiSettings : Java.Lang.Object
    {
        public bool MapToolbarEnabled { get; set; } = true;
        public bool AllGesturesEnabled { get; private set; } = true;
        public void SetAllGesturesEnabled(bool enabled) => AllGesturesEnabled = enabled;
    }

    public partial class CameraUpdate : Java.Lang.Object
    {
        internal CameraUpdate(Func<GoogleMap, CameraPosition> apply)
        {
            Apply = apply;
        }

        internal Func<GoogleMap, CameraPosition> Apply { get; }
    }

    public static partial class CameraUpdateFactory
    {
        public static CameraUpdate NewCameraPosition(CameraPosition cameraPosition) => new CameraUpdate(map => cameraPosition);

        /// <summary>The centre of the bounds, at the zoom where their larger span fills the map's width.</summary>
        public static CameraUpdate NewLatLngBounds(LatLngBounds bounds, int padding) => new CameraUpdate(map =>
        {
            if (map.Width <= 0)
            {
                throw new InvalidOperationException("Error using newLatLngBounds(LatLngBounds, int): Map size can't be 0.");
            }
            // Only the map's width is used here; the Maps SDK fits the bounds into both width and
            // height.
            double span = Math.Max(bounds.Northeast.Latitude - bounds.Southwest.Latitude, bounds.Northeast.Longitude - bounds.Southwest.Longitude);
            double pixels = Math.Max(1, map.Width - 2 * padding);
            float zoom = span <= 0 ? map.MaxZoomLevel : (float)Math.Log(360 * pixels / 256 / span, 2);
            return new CameraPosition(bounds.Center, Math.Max(map.MinZoomLevel, Math.Min(map.MaxZoomLevel, zoom)), 0, 0);
        });
    }

    public partial class GoogleMap : Java.Lang.Object
    {
        public const int MapTypeNone = 0;
        public const int MapTypeNormal = 1;
        public const int MapTypeSatellite = 2;

        readonly List<Marker> markers = new List<Marker>();
        readonly List<Polyline> polylines = new List<Polyline>();
        IOnCameraMoveStartedListener moveStarted;
        IOnCameraIdleListener idle;
        float maxZoom = 21;

        internal GoogleMap(MapView view, GoogleMapOptions options)
        {
            View = view;
            MapType = options?.MapType ?? MapTypeNormal;
            if (options?.MaxZoomPreference != null)
            {
                maxZoom = options.MaxZoomPreference.Value;
            }
        }

        internal MapView View { get; }

        internal int Width => View.Width;
        internal int Height => View.Height;

        public int MapType { get; set; }

        public UiSettings UiSettings { get; } = new UiSettings();

        public CameraPosition CameraPosition { get; private set; } = new CameraPosition(new LatLng(0, 0), 2, 0, 0);

        public float MinZoomLevel => 2;

        public float MaxZoomLevel => maxZoom;

        /// <summary>The markers on the map now.</summary>
        public IReadOnlyList<Marker> Markers => markers.ToList();

        /// <summary>The polylines on the map now.</summary>
        public IReadOnlyList<Polyline> Polylines => polylines.ToList();

        public event EventHandler<MapClickEventArgs> MapClick;

        public void SetMaxZoomPreference(float maxZoomPreference) => maxZoom = maxZoomPreference;

        /// <summary>A tap on the map: it clicks the point the map shows (its camera's target).</summary>
        internal void Click() => MapClick?.Invoke(this, new MapClickEventArgs(CameraPosition.Target));

        public Marker AddMarker(MarkerOptions options)
        {
            var marker = new Marker(this, options);
            markers.Add(marker);
            return marker;
        }

        public Polyline AddPolyline(PolylineOptions options)
        {
            var polyline = new Polyline(this, options);
            polylines.Add(polyline);
            return polyline;
        }

        internal void Remove(Marker marker) => markers.Remove(marker);

        internal void Remove(Polyline polyline) => polylines.Remove(polyline);

        public void MoveCamera(CameraUpdate update) => Move(update);

        public void AnimateCamera(CameraUpdate update) => Move(update);

        void Move(CameraUpdate update)
        {
            CameraPosition = update.Apply(this);
            CameraPosition = new CameraPosition(CameraPosition.Target, Math.Max(MinZoomLevel, Math.Min(maxZoom, CameraPosition.Zoom)), CameraPosition.Tilt, CameraPosition.Bearing);
            moveStarted?.OnCameraMoveStarted(OnCameraMoveStartedListener.ReasonDeveloperAnimation);
            Looper.MainLooper.Enqueue(() => idle?.OnCameraIdle());
        }

        public void SetOnCameraMoveStartedListener(IOnCameraMoveStartedListener listener) => moveStarted = listener;

        public void SetOnCameraIdleListener(IOnCameraIdleListener listener) => idle = listener;

        /// <summary>The map as a picture: a white bitmap of the map's size, on the UI queue.</summary>
        public void Snapshot(ISnapshotReadyCallback callback)
        {
            var bitmap = Bitmap.CreateBitmap(Math.Max(1, Width), Math.Max(1, Height), Bitmap.Config.Argb8888);
            bitmap.EraseColor(Color.White);
            Looper.MainLooper.Enqueue(() => callback.OnSnapshotReady(bitmap));
        }

        public partial interface IOnCameraMoveStartedListener : IJavaObject
        {
            void OnCameraMoveStarted(int reason);
        }

        public static partial class OnCameraMoveStartedListener
        {
            public const int ReasonGesture = 1;
            public const int ReasonApiAnimation = 2;
            public const int ReasonDeveloperAnimation = 3;
        }

        public partial interface IOnCameraIdleListener : IJavaObject
        {
            void OnCameraIdle();
        }

        public partial interface IOnCameraMoveCanceledListener : IJavaObject
        {
            void OnCameraMoveCanceled();
        }

        public partial interface ISnapshotReadyCallback : IJavaObject
        {
            void OnSnapshotReady(Bitmap snapshot);
        }

        public partial class MapClickEventArgs : EventArgs
        {
            public MapClickEventArgs(LatLng point)
            {
                Point = point;
            }

            public LatLng Point { get; }
        }
    }

    /// <summary>The view of a map fragment: it holds the map.</summary>
    public partial class MapView : Android.Widget.FrameLayout
    {
        public MapView(Context context, GoogleMapOptions options) : base(context)
        {
            Map = new GoogleMap(this, options);
        }

        public GoogleMap Map { get; }

        /// <summary>The map takes every touch; a press ending on it clicks it, clickable or not.</summary>
        public override bool OnTouchEvent(MotionEvent e)
        {
            if (e.Action == MotionEventActions.Up)
            {
                Map.Click();
            }
            return true;
        }
    }

    public partial class SupportMapFragment : Android.Support.V4.App.Fragment
    {
        GoogleMapOptions options;
        MapView mapView;
        readonly List<IOnMapReadyCallback> waiting = new List<IOnMapReadyCallback>();

        public SupportMapFragment()
        {
        }

        public static SupportMapFragment NewInstance(GoogleMapOptions options) => new SupportMapFragment { options = options };

        public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            mapView ??= new MapView(Activity, options);
            var ready = waiting.ToList();
            waiting.Clear();
            foreach (var callback in ready)
            {
                Looper.MainLooper.Enqueue(() => callback.OnMapReady(mapView.Map));
            }
            return mapView;
        }

        /// <summary>The map, to the callback on the UI queue once the fragment's view exists.</summary>
        public void GetMapAsync(IOnMapReadyCallback callback)
        {
            if (mapView == null)
            {
                waiting.Add(callback);
                return;
            }
            Looper.MainLooper.Enqueue(() => callback.OnMapReady(mapView.Map));
        }
    }
}

namespace Android.Gms.Maps.Model
{
    public partial class LatLng : Java.Lang.Object
    {
        public LatLng(double latitude, double longitude)
        {
            Latitude = Math.Max(-90, Math.Min(90, latitude));
            Longitude = longitude >= -180 && longitude < 180 ? longitude : ((longitude - 180) % 360 + 360) % 360 - 180;
        }

        public double Latitude { get; }
        public double Longitude { get; }

    }

    public partial class LatLngBounds : Java.Lang.Object
    {
        public LatLngBounds(LatLng southwest, LatLng northeast)
        {
            Southwest = southwest;
            Northeast = northeast;
        }

        public LatLng Southwest { get; }
        public LatLng Northeast { get; }

        /// <summary>
        /// A plain average of the corners, so bounds that cross the 180th meridian get a centre on
        /// the far side of the globe, unlike the Maps SDK.
        /// </summary>
        public LatLng Center => new LatLng((Southwest.Latitude + Northeast.Latitude) / 2, (Southwest.Longitude + Northeast.Longitude) / 2);

        public partial class Builder : Java.Lang.Object
        {
            readonly List<LatLng> points = new List<LatLng>();

            public Builder Include(LatLng point)
            {
                points.Add(point);
                return this;
            }

            public LatLngBounds Build()
            {
                if (points.Count == 0)
                {
                    throw new InvalidOperationException("no included points");
                }
                // Takes the plain minimum and maximum longitude, unlike the Maps SDK builder,
                // which can choose the shorter span across the 180th meridian.
                return new LatLngBounds(
                    new LatLng(points.Min(p => p.Latitude), points.Min(p => p.Longitude)),
                    new LatLng(points.Max(p => p.Latitude), points.Max(p => p.Longitude)));
            }
        }
    }

    public partial class CameraPosition : Java.Lang.Object
    {
        public CameraPosition(LatLng target, float zoom, float tilt, float bearing)
        {
            Target = target;
            Zoom = zoom;
            Tilt = tilt;
            Bearing = bearing;
        }

        public LatLng Target { get; }
        public float Zoom { get; }
        public float Tilt { get; }
        public float Bearing { get; }

        public partial class Builder : Java.Lang.Object
        {
            LatLng target = new LatLng(0, 0);
            float zoom;
            float tilt;

            public Builder Target(LatLng location)
            {
                target = location;
                return this;
            }

            public Builder Zoom(float value)
            {
                zoom = value;
                return this;
            }

            public Builder Tilt(float value)
            {
                tilt = value;
                return this;
            }

            public CameraPosition Build() => new CameraPosition(target, zoom, tilt, 0);
        }
    }

    public partial class BitmapDescriptor : Java.Lang.Object
    {
        internal BitmapDescriptor()
        {
        }
    }

    public static partial class BitmapDescriptorFactory
    {
        public static BitmapDescriptor FromBitmap(Bitmap image) => new BitmapDescriptor();

    }

    public partial class MarkerOptions : Java.Lang.Object
    {
        public LatLng Position { get; private set; }

        public MarkerOptions SetPosition(LatLng latLng)
        {
            Position = latLng;
            return this;
        }

        /// <summary>
        /// The icon and the anchor are ignored in this stub.
        /// </summary>
        public MarkerOptions SetIcon(BitmapDescriptor icon) => this;

        public MarkerOptions Anchor(float u, float v) => this;

    }

    public partial class Marker : Java.Lang.Object
    {
        readonly GoogleMap map;

        internal Marker(GoogleMap map, MarkerOptions options)
        {
            this.map = map;
            Position = options.Position;
        }

        public LatLng Position { get; set; }
        public void Remove() => map.Remove(this);
    }

    public partial class PolylineOptions : Java.Lang.Object
    {
        readonly List<LatLng> points = new List<LatLng>();

        public IList<LatLng> Points => points;

        public PolylineOptions Add(params LatLng[] newPoints)
        {
            points.AddRange(newPoints);
            return this;
        }

        /// <summary>
        /// Colour, width, z-index and geodesic are ignored in this stub; only the points are kept.
        /// </summary>
        public PolylineOptions InvokeColor(int color) => this;

        public PolylineOptions InvokeWidth(float width) => this;

        public PolylineOptions InvokeZIndex(float zIndex) => this;

        public PolylineOptions Geodesic(bool geodesic) => this;
    }

    public partial class Polyline : Java.Lang.Object
    {
        readonly GoogleMap map;

        internal Polyline(GoogleMap map, PolylineOptions options)
        {
            this.map = map;
            Points = options.Points.ToList();
        }

        public IList<LatLng> Points { get; set; }
        public void Remove() => map.Remove(this);
    }
}
