/*
 * Start and stop hooks shared by the presenter contracts.
 */
namespace SelneVio.Android
{
	public interface IBasePresenter
	{
		void OnStart();
		void OnStop();
	}
}
