/*
 * Drives the captain's map screen. On start it asks the shared BLE link to connect, replaces its
 * subscription list with eight characteristic UUIDs, and listens to the map fragment's static zoom
 * event so the trail button is disabled while the camera zooms. OnStop must be called to detach
 * that handler, because a static event keeps a reference to this presenter and would keep calling
 * into its view. Trail toggles are rebroadcast through a static event carrying the requested
 * visibility.
 */
using System;
using System.Collections.Generic;
using SelneVio.Platform.Helpers;
using SelneVio.Shared;
using SelneVio.Shared.FaultCodes;

namespace SelneVio.Android.CaptainView.CaptainMap
{
    internal class MapCaptainPresenter : IPresenter
    {
        private readonly IView _view;

        /// <summary>
        /// Static, so listeners need no reference to a presenter instance; the sender is the
        /// presenter that raised it.
        /// </summary>
        public static event EventHandler<ToggleTrailPressedEventArgs> ToggleTrailPressed;

        public MapCaptainPresenter(IView view)
        {
            _view = view;
        }

        public void OnStart()
        {
            Singleton<BLECommunication>.Instance.ConnectionWanted = true;

            var sampleSignals = new List<string>() {
                "fb3d80d0-605e-408c-95d9-3cfdad60d82f",
                "fb3d8040-605e-408c-95d9-3cfdad60d82f",
                "fb3d8140-605e-408c-95d9-3cfdad60d82f",
                "fb3d8090-605e-408c-95d9-3cfdad60d82f",
                "fb3d8010-605e-408c-95d9-3cfdad60d82f",
                "fb3d80b0-605e-408c-95d9-3cfdad60d82f",
                "fb3d8170-605e-408c-95d9-3cfdad60d82f",
                "fb3d80c0-605e-408c-95d9-3cfdad60d82f"
            };

            // The list is assigned, not merged, so whichever captain presenter started last
            // decides which characteristics are subscribed.
            Singleton<BLECommunication>.Instance.WantToSubscribeToTheseCharacteristicsUuids = sampleSignals;
            MapView.GoogleMapFragment.GoogleMapCameraIsZooming += GoogleMapFragment_GoogleMapCameraIsZooming;
        }

        public void OnStop()
        {
            MapView.GoogleMapFragment.GoogleMapCameraIsZooming -= GoogleMapFragment_GoogleMapCameraIsZooming;
        }

        private void GoogleMapFragment_GoogleMapCameraIsZooming(object sender, bool e)
        {
            // e is true while the camera zooms, so the button is enabled again only once zooming
            // stops.
            _view.EnableToggleTrailButton(!e);
        }

        public void ToggleTrailVisibility(bool show)
        {
            ToggleTrailPressed?.Invoke(this, new ToggleTrailPressedEventArgs(show));
        }
    }

    public class ToggleTrailPressedEventArgs : EventArgs
    {
        public bool Show { get; }

        public ToggleTrailPressedEventArgs(bool show)
        {
            Show = show;
        }
    }
}
