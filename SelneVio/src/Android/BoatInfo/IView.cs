/*
 * Boat info view contract: setters the presenter calls to push each field onto the screen, where
 * the dongle setters take a starboard flag to pick the side.
 */
using System.Collections.Generic;

using SelneVio.Shared;
using SelneVio.Shared.Parameters;

namespace SelneVio.Android.BoatInfo
{
	public interface IView : IBaseView<IPresenter>
    {
		void SetActiveBoatImage(string imgUri);
		void SetBoatName(string name);
		void SetDongleId(string activeBoatDongleGuid, bool starboard);
	    void SetDonglePin(string donglePin, bool starboard);
		void SetInstallationType(SelneVio.Shared.Boat.InstallationType type);
		void SetBoatDetails(List<Parameter> paramList);
	    void UpdateDongleSoftwareVersion(string version, bool starboard);
		void SetNewVersionAvailable(bool isUpdateAvailable);
	}
}
