/*
 * A fragment that shows the port fuel level on a top bar with text and, optionally, the starboard
 * level on a bottom bar with text and a tank indicator. OnCreateView inflates the layout, caches
 * the widgets and creates the presenter, so it must run before the parent calls OnResumeFromParent
 * or OnPauseFromParent. The parent starts the presenter through OnResumeFromParent and stops it
 * through OnPauseFromParent. The presenter pushes values back through the IView methods, and each
 * of them marshals its widget updates onto the UI thread.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Support.V4.App;

using SelneVio.Android;
using SelneVio.Shared;
using SelneVio.Shared.Settings;

namespace SelneVio.Android.HorizontalFuelView
{
	public class FuelBarFragment : global::Android.Support.V4.App.Fragment, IView, IChildFragment
	{
		public static FuelBarFragment NewInstance()
		{
			return new FuelBarFragment();
		}

		IPresenter _presenter;

		HorizontalFuelView _horizontalFuelViewTop;
		HorizontalFuelView _horizontalFuelViewBottom;

		TextView _fuelValueTopTv;
		TextView _fuelValueBottomTv;

		ImageView _fuelCircleTankIndicatorBottom;

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate(Resource.Layout.fuel_bar_fragment, container, false);

			_horizontalFuelViewTop = view.FindViewById<HorizontalFuelView>(Resource.Id.horizontal_fuel_view_top);
			_horizontalFuelViewBottom = view.FindViewById<HorizontalFuelView>(Resource.Id.horizontal_fuel_view_bottom);
			_fuelValueTopTv = view.FindViewById<TextView>(Resource.Id.fuelValue_top_tv);
			_fuelValueBottomTv = view.FindViewById<TextView>(Resource.Id.fuelValue_bottom_tv);
			_fuelCircleTankIndicatorBottom = view.FindViewById<ImageView>(Resource.Id.circle_fuel_tank_indicator_bottom);

			// The presenter is created only after all widgets are looked up, so any view method it
			// calls already finds them assigned.
			_presenter = (new FuelBarFragmentPresenter(this));
			return view;
		}

		public void OnResumeFromParent()
		{
			_presenter.OnStart();
		}

		public void OnPauseFromParent()
		{
			// Routes through OnPause so that stopping the presenter happens in one place for both
			// the parent's pause and the fragment's own pause.
			OnPause();
		}

		public bool IsAddedToActivity()
		{
			return this.IsAdded;
		}

		public override void OnPause()
		{
			base.OnPause();
			_presenter.OnStop();
		}

		public void ShowSecondFuelBar(bool show)
		{
			Activity.RunOnUiThread(() =>
			{
				// Gone, not Invisible, so a single-tank layout does not reserve space for the
				// bottom bar.
				_horizontalFuelViewBottom.Visibility = show ? ViewStates.Visible : ViewStates.Gone;
				_fuelValueBottomTv.Visibility = show ? ViewStates.Visible : ViewStates.Gone;
				_fuelCircleTankIndicatorBottom.Visibility = show ? ViewStates.Visible : ViewStates.Gone;
			});
		}

		public void SetFuelTextValue(string port, string starBoard, bool hasStarboard)
		{
			Activity.RunOnUiThread(() =>
			{
				// Show Port on top
				_fuelValueTopTv.Text = port;

				// Show Starboard on bottom
				if (hasStarboard)
				{
					// Without a starboard tank the bottom text keeps whatever it showed before.
					_fuelValueBottomTv.Text = starBoard;
				}
			});
		}

		public void SetFuelGauge(int port, int previousPort, int starBoard, int previousStarBoard, bool hasStarboard)
		{
			Activity.RunOnUiThread(() =>
			{
				// Both the new and the previous value go to the bar, which lets it start from the
				// old level instead of from zero.
				_horizontalFuelViewTop.SetProgress(port, previousPort);

				if (hasStarboard)
				{
					_horizontalFuelViewBottom.SetProgress(starBoard, previousStarBoard);
				}
			});
		}
	}
}
