/*
 * Presenter interface of this namespace; adds no members to IBasePresenter.
 */
namespace SelneVio.Android.HorizontalFuelView
{
	public interface IPresenter : IBasePresenter
	{
	}
}
