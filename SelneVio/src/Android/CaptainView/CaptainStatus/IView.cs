/*
 * Captain status view contract: lets the presenter open fault code details, refresh the list, set
 * three connection flags, toggle notices and hand off an email.
 */
using SelneVio.Platform.FaultCodes;

namespace SelneVio.Android.CaptainView.CaptainStatus
{
	public interface IView : IBaseView<IPresenter>
    {
		void OpenDetailedFaultCode(FaultCode faultCode);
		void NotifyAdapterDataSetChanged();
		void SetConnectionStatus(bool isBluetoothOk, bool isEcvOk, bool isNmeaOk);
	    void SendEmail(string dealer, string subject, string body);
		void ShowStatusNotAvailable(bool isUnAvalable);
	    void ShowInterfaceUpdateSection(bool show);
	}
}
