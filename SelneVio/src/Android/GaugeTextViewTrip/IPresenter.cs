using SelneVio.Shared;

namespace SelneVio.Android.GaugeTextViewTrip
{
	/// <summary>
	/// IPresenter interface
	/// </summary>
	public interface IPresenter : IBasePresenter
	{
		/// <summary>
		/// Sets the Gauge type that should should be shown in this
		/// fragment
		/// </summary>
		/// <param name="type">The Gauge type that should be shown by this
		/// fragment</param>
		void SetGaugeType(TripComputerContentType type);
	}
}
