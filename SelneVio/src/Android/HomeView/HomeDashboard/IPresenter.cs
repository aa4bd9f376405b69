/*
 * Presenter interface of this namespace; adds no members to IBasePresenter.
 */
namespace SelneVio.Android.HomeView.HomeDashboard
{
	public interface IPresenter : IBasePresenter
	{
	}
}
