/*
 * Presenter contract that lets a caller switch which content a gauge shows.
 */
using SelneVio.Shared;

namespace SelneVio.Android.GaugeView
{
	public interface IPresenter : IBasePresenter
	{
		void SetGaugeType(GaugeContentType type);
	}
}
