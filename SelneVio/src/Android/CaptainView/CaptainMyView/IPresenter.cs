/*
 * Presenter interface of this namespace; adds no members to IBasePresenter.
 */
namespace SelneVio.Android.CaptainView.CaptainMyView
{
	internal interface IPresenter : IBasePresenter
	{
	}
}
