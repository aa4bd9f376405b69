/*
 * Contract for the detailed fault code view: the presenter sets the icon, title, engine-hours
 * timestamp and long texts, and passes a dealer, subject and body for sending an email.
 */
using SelneVio.Platform.FaultCodes;

namespace SelneVio.Android.HomeView.HomeStatus.Detailed
{
	public interface IView : IBaseView<IPresenter>
	{
		void SetIcon(FaultCode.Icon icon);
		void SetTitle(string title);
		void SetEngineHoursTimestamp(string engineHoursTimestamp);
		void SetLongDetailedText(string longDetailedText);
		void SetLongFaultCodeDefinition(string longFaultCodeDefinition);
		void SendEmail(string dealer, string subject, string body);
	}
}
