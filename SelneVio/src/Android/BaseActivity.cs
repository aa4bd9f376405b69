/*
 * Common base for the app's activities: it keeps the screen on, locks phones to portrait and
 * answers location permission requests raised by the location manager. An activity listens for
 * those requests only between OnResume and OnPause, so only the one in the foreground asks the
 * system. The grant result is then broadcast through a static event together with the kind of
 * request that triggered it. A second static event reports when an activity goes to the background
 * (true) or comes back (false).
 */
using System;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Views;
using Serilog;
using SelneVio.Android.LocationProvider;

namespace SelneVio.Android
{
    [Activity(Label = "BaseActivity")]
    public abstract class BaseActivity : AppCompatActivity
    {
        /// <summary>
        /// Remembered between the request and the system's answer, so listeners can tell which
        /// location call needed the permission.
        /// </summary>
        private LocationPermissionEventArgs.Request _previousRequest;

        private readonly string[]
            _permissionsLocation = {
                Manifest.Permission.AccessCoarseLocation,
                Manifest.Permission.AccessFineLocation
            };

        private const int RequestLocationId = 0;

        public static event EventHandler<bool> ActivityInBackgroundEvent;
        public static event EventHandler<LocationPermissionEventArgs> LocationPermissionGrantedEvent;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            Window.AddFlags(WindowManagerFlags.KeepScreenOn);

            //disable orientation change on phones
            if (!Resources.GetBoolean(Resource.Boolean.isTablet))
            {
                RequestedOrientation = ScreenOrientation.Portrait;
            }

            Window.AddFlags(WindowManagerFlags.KeepScreenOn);
            base.OnCreate(savedInstanceState);
        }

        protected override void OnPause()
        {
            base.OnPause();
            AndroidLocationManager.Current.LocationPermissionRequest -= LocationPermissionRequest;
            ActivityInBackgroundEvent?.Invoke(this, true);
        }

        protected override void OnResume()
        {
            base.OnResume();
            AndroidLocationManager.Current.LocationPermissionRequest += LocationPermissionRequest;
            ActivityInBackgroundEvent?.Invoke(this, false);
        }

        private void LocationPermissionRequest(object sender, LocationPermissionEventArgs e)
        {
            _previousRequest = e.PreviousRequest;
            RequestPermissions(_permissionsLocation, RequestLocationId);
        }

        public override void OnRequestPermissionsResult(
            int requestCode,
            string[] permissions,
            [GeneratedEnum] Permission[] grantResults)
        {
            // Only grantResults[0], the coarse location entry, decides the outcome; an empty
            // array, as returned for a cancelled dialog, counts as denied.
            if (requestCode == RequestLocationId)
            {
                LocationPermissionGrantedEvent?.Invoke(
                    null,
                    grantResults.Length > 0 && grantResults[0] == Permission.Granted
                        ? new LocationPermissionEventArgs(_previousRequest, true)
                        : new LocationPermissionEventArgs(_previousRequest, false));
            }
            else
            {
                base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            }
        }
    }
}
