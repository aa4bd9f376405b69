/*
 * Captain map presenter contract, adding a toggle that shows or hides the trail.
 */
namespace SelneVio.Android.CaptainView.CaptainMap
{
	internal interface IPresenter : IBasePresenter
	{
		void ToggleTrailVisibility(bool show);
	}
}
