/*
 * Presenter interface of this namespace; adds no members to IBasePresenter.
 */
namespace SelneVio.Android.CaptainView.CaptainTrip
{
	internal interface IPresenter : IBasePresenter
	{
	}
}
