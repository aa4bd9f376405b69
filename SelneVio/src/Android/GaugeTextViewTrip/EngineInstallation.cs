/*
 * Engine installation kind for trip gauge text views: single or twin.
 */
namespace SelneVio.Android.GaugeTextViewTrip
{
	public enum EngineInstallation
	{
		Single,
		Twin,
	}
}
