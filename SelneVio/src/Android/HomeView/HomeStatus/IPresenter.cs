/*
 * Presenter contract for the fault code list: it binds rows by position, handles taps, composes
 * emails and deletes historic data.
 */
namespace SelneVio.Android.HomeView.HomeStatus
{
	public interface IPresenter : IBasePresenter
	{
		void OnBindFaultCodeRowViewAtPosition(IFaultCodeViewRow faultCodeViewRow, int position);
		int GetFaulCodeRowsCount();
		void OnFaultCodeClick(int position);
		void ComposeEmail();
		void DeleteHistoricData();
	}
}
