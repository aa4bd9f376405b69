using SelneVio.Android.BoatInfo;
using SelneVio.Shared;

namespace SelneVio.Android.GaugeList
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
        /// <param name="index">The index of the item in the Gauge list.</param>
        /// <param name="type">The {GaugeContentType} that the list item should
        /// show</param>
        void SetGaugeType(int index, GaugeContentType type);
		/// <summary>
		/// Position must be below GetGaugeRowsCount.
		/// </summary>
		void OnBindGaugeRowViewAtPosition(IRecyclerRowView rowView, int position);
		int GetGaugeRowsCount();
	}
}
