/*
 * Setters the captain status presenter calls to fill one fault code row.
 */
using SelneVio.Platform.FaultCodes;

namespace SelneVio.Android.CaptainView.CaptainStatus
{
	public interface IFaultCodeViewRow
	{
		void SetIcon(FaultCode.Icon icon);
		void SetTitle(string title);
        void SetEngineHoursWhenActivated(string engineHours);
	}
}
