using SelneVio.Shared;

namespace SelneVio.Android.GaugeListTrip
{
	/// <summary>
	/// IPresenter interface
	/// </summary>
	public interface IPresenter : IBasePresenter
	{
		/// <summary>
		/// Sets the Gauge type that should should be shown for the given
		/// {index} in the Gauge list.
		/// </summary>
		/// <param name="listPosition">The index of the item in the Gauge list.</param>
		/// <param name="type">The {GaugeContentType} that the list item should
		/// show</param>
		void SetGaugeType(int listPosition, TripComputerContentType type);
	}
}
