/*
 * Contract for the fault code list view: it opens a fault code's details, sends email, shows a
 * deletion pop-up and refreshes the list.
 */
using SelneVio.Platform.Helpers;
using SelneVio.Platform.FaultCodes;

namespace SelneVio.Android.HomeView.HomeStatus
{
	public interface IView : IBaseView<IPresenter>
	{
		void OpenDetailedFaultCode(FaultCode faultCode);
		void SendEmail(string dealer, string subject, string body);
		void ShowDeletionPopup(string title, string message, string actionButton, string cancelButton);
		void AdapterNotifyDatasetChanged();
	}
}
