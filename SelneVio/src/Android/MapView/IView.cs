/*
 * Contract for the map view: the presenter draws or removes journey polylines, zooms to bounds,
 * centres the camera, sets the boat position and checks whether the map is ready.
 */
using Android.Gms.Maps.Model;
using System.Collections.Generic;
using static SelneVio.Android.MapView.GoogleMapFragment;

namespace SelneVio.Android.MapView
{
	public interface IView : IBaseView<IPresenter>
	{
		/// <summary>
		/// The defaults differ from DrawPolyLines: initial is true here, while inital is false
		/// there.
		/// </summary>
		void DrawPolyLinesAndZoomToBounds(PolylineOptions polyline, List<LatLng> latLngCoordinates, bool initial = true, bool live = false);
		void DrawPolyLines(PolylineOptions polyline, List<LatLng> latLngCoordinates, bool inital = false, bool liveJourney = false);
		void RemovePolylines(bool includeLive = true);
		void HideMap(bool hide = true);
		void ZoomToBounds(List<LatLng> coordinates);
		void CenterOnCoordinate(LatLng coordinate);
		void CenterOnCoordinateAnimated(LatLng lastCoordinate);
		void SetBoatPosition(LatLng coordinate, bool animated = false);
		void SetBoatPositionAnimated(LatLng coordinate);
		bool MapReady();
	}
}
