/*
 * View interface tied to this namespace's IPresenter; declares no members.
 */
namespace SelneVio.Android.CaptainView.CaptainTrip
{
	internal interface IView : IBaseView<IPresenter>
	{
	}
}
