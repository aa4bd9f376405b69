/*
 * Shows a heading compass dial and needle, visible only while the heading-compass preference is
 * on. While resumed, it listens to that preference, to BLE signal updates and to a sensor-manager
 * notice that no internal sensor gives heading. Each handler applies its view changes on the UI
 * thread. The shared flags _isEnabled and _viewShouldBeInvisible together decide the dial's
 * visibility. Each new heading becomes a signed rotation, taking the shorter way round the circle
 * from the dial's current position, and that rotation is animated.
 */
using Android.OS;
using Android.Support.V4.App;
using Android.Util;
using Android.Views;
using SelneVio.Platform.Helpers;
using SelneVio.Shared;
using SelneVio.Shared.Settings;
using Fragment = Android.Support.V4.App.Fragment;

namespace SelneVio.Android.CompassView
{
    public class CompassViewFragment : Fragment
    {
        /// <summary>
        /// Takes no arguments, so nothing is stored in the fragment's bundle.
        /// </summary>
        public static CompassViewFragment NewInstance()
        {
            return new CompassViewFragment();
        }

        private CompassView _compassView;
        private CompassNeedleView _compassNeedleView;
        /// <summary>
        /// Set by the sensor-manager event; while true, heading updates leave the dial untouched.
        /// </summary>
        private bool _viewShouldBeInvisible = false;
        /// <summary>
        /// Copy of the heading-compass preference, read by the signal and sensor handlers to decide
        /// visibility.
        /// </summary>
        private bool _isEnabled = false;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_compass, container, false);
            _compassView = view.FindViewById<CompassView>(Resource.Id.compassview);
            _compassNeedleView = view.FindViewById<CompassNeedleView>(Resource.Id.compassneedleview);

            // Applies the preference to both views right away; the handler ignores its sender and
            // args, so nulls are passed.
            HeadingCompassSettingChanged(null, null);
            _isEnabled = UserSettings.PreferenceHeadingCompass;

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();

            // Each subscription here is removed in OnPause, so a paused fragment receives no
            // callbacks; subscribing again without that removal would run the handlers twice per
            // event.
            UserSettings.PreferenceHeadingCompassChanged += HeadingCompassSettingChanged;
            Singleton<BLECommunication>.Instance.SignalsWereUpdated += HandleUpdatedSignals;
            LocationProvider.AndroidSensorManager.NoInternalSensorsSupportHeading += NoInternalSensorsSupportHeading;
            // Null args make the handler treat every signal as updated, so the dial is redrawn
            // from the current heading on resume.
            HandleUpdatedSignals(null, null);
        }

        private void NoInternalSensorsSupportHeading(object sender, bool e)
        {
            _viewShouldBeInvisible = e;

            Activity?.RunOnUiThread(() =>
            {
                // A disabled compass always wins (Gone); otherwise the flag picks Invisible, which
                // keeps the layout space, or Visible. Only the dial changes here, never the
                // needle.
                _compassView.Visibility = !_isEnabled ? ViewStates.Gone
                    : _viewShouldBeInvisible ? ViewStates.Invisible : ViewStates.Visible;
            });
        }

        public override void OnPause()
        {
            base.OnPause();

            UserSettings.PreferenceHeadingCompassChanged -= HeadingCompassSettingChanged;
            Singleton<BLECommunication>.Instance.SignalsWereUpdated -= HandleUpdatedSignals;
            LocationProvider.AndroidSensorManager.NoInternalSensorsSupportHeading -= NoInternalSensorsSupportHeading;
        }

        private void HeadingCompassSettingChanged(object sender, System.EventArgs e)
        {
            Activity?.RunOnUiThread(() =>
            {
                // Dial and needle both follow the preference, and _isEnabled is refreshed for the
                // other handlers.
                _isEnabled = UserSettings.PreferenceHeadingCompass;
                _compassView.Visibility = _isEnabled ? ViewStates.Visible : ViewStates.Gone;
                _compassNeedleView.Visibility = _isEnabled ? ViewStates.Visible : ViewStates.Gone;
            });
        }

        private void HandleUpdatedSignals(object sender, SignalUpdatedEventArgs args)
        {
            Activity?.RunOnUiThread(() =>
            {
                // Null args or a null signal list mean "refresh regardless"; otherwise the dial
                // updates only when the vessel heading signal is among the changed signals.
                if (_isEnabled && (args?.UpdatedSignals == null ||
                                   args.UpdatedSignals.Contains(Singleton<SignalDatabase>.Instance.HeadingVessel)))
                {
                    var heading = Singleton<SelneVio.Android.Utilities.SignalAbstractionsNative>
                        .Instance.HeadingSignalValue;

                    if (heading != null)
                    {
                        // With no heading-capable sensor, the update is dropped and the visibility
                        // set by the sensor handler stays.
                        if (_viewShouldBeInvisible)
                        {
                            return;
                        }

                        _compassView.Visibility = ViewStates.Visible;
                        SetPosition((int) heading);
                    }
                    else
                    {
                        // No heading value hides the dial but keeps its space in the layout.
                        _compassView.Visibility = ViewStates.Invisible;
                    }
                }
            });
        }

        private void SetPosition(int position)
        {
            Activity?.RunOnUiThread(() =>
            {
                var increment = GetIncrement(position);
                _compassView.AnimateIncrement(increment);
            });
        }

        /// <summary>
        /// Returns the signed step from the dial's current position to newPosition, taking the
        /// shorter way round 360. Example: real 350, new 10 gives 360+10-350 = 20. Example: real
        /// 10, new 350 gives 350-(360+10) = -20. Example: real 90, new 100 gives 10. A difference
        /// of exactly 180 is taken directly, not wrapped.
        /// </summary>
        private int GetIncrement(int newPosition)
        {
            var realPosition = _compassView.GetRealPosition();

            if (realPosition < newPosition)
            {
                if (newPosition - realPosition <= 180)
                {
                    return newPosition - realPosition;
                }
                else
                {
                    return newPosition - (360 + realPosition);
                }
            }
            else if (realPosition > newPosition)
            {
                if (realPosition - newPosition <= 180)
                {
                    return newPosition - realPosition;
                }
                else
                {
                    return 360 + newPosition - realPosition;
                }
            }
            else
            {
                return 0;
            }
        }
    }
}
