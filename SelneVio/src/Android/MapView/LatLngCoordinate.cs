using Android.Gms.Maps.Model;
using SelneVio.Shared;

namespace SelneVio.Android.MapView
{
	/// <summary>
	/// Map-side form of Coordinate.IsValid; an unset (null) position is not valid.
	/// </summary>
	public static class LatLngCoordinate
	{
		public static bool IsValid(LatLng latLng)
		{
			return latLng != null && Coordinate.IsValid(new Coordinate(latLng.Latitude, latLng.Longitude));
		}
	}
}
