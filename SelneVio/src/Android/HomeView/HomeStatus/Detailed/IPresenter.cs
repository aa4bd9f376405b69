/*
 * Presenter contract for a detailed fault code, offering only email composition.
 */
namespace SelneVio.Android.HomeView.HomeStatus.Detailed
{
	public interface IPresenter : IBasePresenter
	{
		void ComposeEmail();
	}
}
