/*
 * Presenter interface of this namespace; adds no members to IBasePresenter.
 */
namespace SelneVio.Android.CaptainView.CaptainDashboard
{
	internal interface IPresenter : IBasePresenter
	{
	}
}
