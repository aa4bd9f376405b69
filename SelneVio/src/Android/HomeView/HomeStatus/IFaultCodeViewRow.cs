/*
 * One row in the fault code list, showing an icon, a title and the engine hours when the code was
 * activated.
 */
using SelneVio.Platform.FaultCodes;

namespace SelneVio.Android.HomeView.HomeStatus
{
	public interface IFaultCodeViewRow
	{
		void SetIcon(FaultCode.Icon icon);
		void SetTitle(string title);
		void SetEngineHoursWhenActivated(string engineHours);
	}
}
