/*
 * Boat info presenter: one refresh call per field, where the dongle calls take a starboard flag to
 * pick the side.
 */
namespace SelneVio.Android.BoatInfo
{
    public interface IPresenter : IBasePresenter
    {
		void RefreshBoatName();
		void RefreshDongleId(bool starboard);
	    void RefreshDonglePIN(bool starboard);
		void RefreshInstallationType();
		void RefreshBoatImage();
		void RefreshBoatDetails();
		void RefreshData();
		void ClearDonglePinAndVersionString(string dongleId);
	}
}
