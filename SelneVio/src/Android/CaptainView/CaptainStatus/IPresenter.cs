/*
 * Feeds a fault code list by row count and per-position binding, and handles row clicks and email.
 */
namespace SelneVio.Android.CaptainView.CaptainStatus
{
	public interface IPresenter : IBasePresenter
    {
		void OnBindFaultCodeRowViewAtPosition(IFaultCodeViewRow faultCodeViewRow, int position);
		int GetFaulCodeRowsCount();
		void OnFaultCodeClick(int position);
	    void ComposeEmail();
	}
}
