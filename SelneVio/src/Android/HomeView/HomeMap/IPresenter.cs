/*
 * Presenter interface of this namespace; adds no members to IBasePresenter.
 */
namespace SelneVio.Android.HomeView.HomeMap
{
	public interface IPresenter : IBasePresenter
	{
	}
}
