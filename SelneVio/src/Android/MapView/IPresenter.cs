/*
 * Map presenter contract that takes a map mode with a serialized journey and a signal that the map
 * has loaded.
 */
namespace SelneVio.Android.MapView
{
	public interface IPresenter : IBasePresenter
	{
		void SetMapConditions(GoogleMapFragment.MapMode mode, string serializedJourney);
		void OnMapLoaded();
	}
}
