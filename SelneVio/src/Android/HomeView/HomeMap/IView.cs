/*
 * View interface tied to this namespace's IPresenter; declares no members.
 */
namespace SelneVio.Android.HomeView.HomeMap
{
	public interface IView : IBaseView<IPresenter>
	{
	}
}
