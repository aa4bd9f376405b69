/*
 * Contract for the horizontal fuel bar view: each fuel call carries hasStarboard along with port
 * and starboard values, and the gauge call also takes the previous values.
 */
namespace SelneVio.Android.HorizontalFuelView
{
	public interface IView : IBaseView<IPresenter>
	{
		void ShowSecondFuelBar(bool show);
		void SetFuelTextValue(string port, string starBoard, bool hasStarboard);
		void SetFuelGauge(int port, int previousPort, int starBoard, int previousStarBoard, bool hasStarboard);
	}


}
