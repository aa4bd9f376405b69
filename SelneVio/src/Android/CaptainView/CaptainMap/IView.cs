/*
 * Captain map view contract for enabling the trail toggle button.
 */
namespace SelneVio.Android.CaptainView.CaptainMap
{
	internal interface IView : IBaseView<IPresenter>
	{
		void EnableToggleTrailButton(bool enable);
	}
}
