/*
 * A process-wide singleton, created by its static constructor, that links a bound Android
 * LocationService and the device rotation sensor to the BLE layer. The constructor wires the
 * service connection and subscribes to BLE, settings and permission events. Once the service
 * connects it listens for fixes and reads the last known location. BLE requests for the internal
 * position or heading start updates after a permission check, or stop them; a later permission
 * grant resumes the start. Each fix updates LastLocation and its accuracy, is logged when good
 * enough, and raises BLE characteristic notifications. Headings come from either GPS bearing or
 * the sensor manager.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using Android.Locations;
using Android.Content;
using Android.Content.PM;
using Serilog;

using SelneVio.Platform.Helpers;
using SelneVio.Shared;
using SelneVio.Shared.Diagnostics;
using SelneVio.Shared.Settings;
using SelneVio.Shared.SignalLogsDatabase;

namespace SelneVio.Android.LocationProvider
{
	public class AndroidLocationManager
	{
		private static ILogger log = DebugLogger.GetLogger(nameof(AndroidLocationManager));
		/// <summary>
		/// Static and shared by StartLocationService and StopLocationService; it is replaced each
		/// time the constructor runs.
		/// </summary>
		protected static LocationServiceConnection LocationServiceConnection;

		private readonly AndroidSensorManager _androidSensorManager;

		/// <summary>
		/// Set once by the static constructor; Clear sets it to null and nothing here recreates it.
		/// </summary>
		public static AndroidLocationManager Current { get; private set; }
		public LocationService LocationService
		{
			get
			{
				// The binder is null until LocationServiceConnection.OnServiceConnected has run,
				// so every use of this property before StartLocationService has bound the service
				// throws.
				if (LocationServiceConnection.Binder == null)
				{
					throw new Exception("Service not bound yet");
				}

				return LocationServiceConnection.Binder.Service;
			}
		}

		public void Clear()
		{
			AndroidLocationManager.Current = null;
		}

		public event EventHandler<LocationPermissionEventArgs> LocationPermissionRequest;

		/// <summary>
		/// Starting with an empty handler lets the connection handler invoke it without a null
		/// check.
		/// </summary>
		public event EventHandler<ServiceConnectedEventArgs> LocationServiceConnected = (object a, ServiceConnectedEventArgs b) => { };

		/// <summary>
		/// Runs once, before the first access to the type, so Current already exists the first time
		/// it is read.
		/// </summary>
		static AndroidLocationManager()
		{
			Current = new AndroidLocationManager();
		}

		/// <summary>
		/// A 10-second warm-up that InternalPositionSensorGoodEnough requires before it trusts any
		/// fix.
		/// </summary>
		readonly TimeSpan _positionRunningForThreshold = new TimeSpan(0, 0, 10);

		/// <summary>
		/// Upper bound in metres on the reported fix accuracy; larger values mean a worse fix and
		/// are rejected.
		/// </summary>
		const double DesiredAccuracy = 150;

		protected AndroidLocationManager()
		{
			LocationServiceConnection = new LocationServiceConnection(null);
			LocationServiceConnection.ServiceConnected += (object sender, ServiceConnectedEventArgs e) =>
			{
				log.Debug("Service Connected");
				// Subscribers are notified before the null check on the event data below.
				LocationServiceConnected(this, e);
				if (e == null)
				{
					throw new ArgumentNullException(nameof(e));
				}

				AndroidLocationManager.Current.LocationService.LocationChanged += HandleLocationChanged;

				// Get last known location
				if (CheckLocationPermissions(LocationPermissionEventArgs.Request.LastKnownLocationRequest))
				{
					// If permission is missing, a request is raised and LastLocation is kept; the
					// accuracy is still refreshed from whatever LastLocation holds.
					LastLocation = AndroidLocationManager.Current?.LocationService?.GetLastKnownLocation();
				}
				LastLocationAccuracy = LastLocation?.Accuracy;
			};

			// Listen if someone wants internal position or compass from a peripheral
			Singleton<BLECommunication>.Instance.InternalPositionSensorRequestedChanged += InternalPositionSensorRequestedChanged;
			// Both handlers end up calling the LocationService property, so they throw if a
			// request arrives before the service is bound.
			Singleton<BLECommunication>.Instance.InternalHeadingSensorRequestedChanged += InternalHeadingSensorRequestedChanged;

			UserSettings.PreferenceHeadingCompassChanged += Settings_PreferenceHeadingCompassChanged;

			BaseActivity.LocationPermissionGrantedEvent += LocationPermissionGrantedEvent;
			_androidSensorManager = new AndroidSensorManager();
		}

		/// <summary>
		/// Denials are ignored. A granted start request completes the start that
		/// CheckLocationPermissions interrupted, and any other granted request reloads the last
		/// known location.
		/// </summary>
		private void LocationPermissionGrantedEvent(object sender, LocationPermissionEventArgs e)
		{
			if (!e.PermissionGranted)
			{
				return;
			}

			if (e.PreviousRequest == LocationPermissionEventArgs.Request.StartLocationUpdatesRequest)
			{
				AndroidLocationManager.Current.LocationService.SetLocationProvider();
				StartLocationUpdates();
			}
			else
			{
				LastLocation = AndroidLocationManager.Current?.LocationService?.GetLastKnownLocation();
			}
		}

		/// <summary>
		/// Checks that the location permissions have been granted, if not, the permission request event is raised
		/// </summary>
		/// <returns><c>true</c>, if location permissions is granted, <c>false</c> otherwise.</returns>
		private bool CheckLocationPermissions(LocationPermissionEventArgs.Request request)
		{
			// Before Android 6.0 permissions are granted at install time, so no runtime check is
			// needed.
			if (global::Android.OS.Build.VERSION.SdkInt < global::Android.OS.BuildVersionCodes.M) // only ask what is necessary
			{
				return true;
			}

			// Only fine location counts; coarse location alone still leads to a request.
			var fineLocationGranted = Permission.Granted == App.GetContext().CheckSelfPermission(global::Android.Manifest.Permission.AccessFineLocation);

			if (fineLocationGranted)
			{
				return true;
			}

			// Returns false at once, so the caller skips its work; the work resumes only through
			// LocationPermissionGrantedEvent.
			LocationPermissionRequest?.Invoke(this, new LocationPermissionEventArgs(request));
			return false;
		}

		/// <summary>
		/// Turning the preference off stops headings and unregisters the sensor only if it is
		/// registered. Turning it on registers only when the sensor exists and is not already
		/// registered.
		/// </summary>
		private void Settings_PreferenceHeadingCompassChanged(object sender, EventArgs e)
		{
			if (!UserSettings.PreferenceHeadingCompass && _androidSensorManager.SensorManagerIsRegistered)
			{
				StopHeadingUpdates();

				_androidSensorManager.SetSensorListener(false);
			}
			else if (UserSettings.PreferenceHeadingCompass && !_androidSensorManager.SensorManagerIsRegistered && _androidSensorManager.SensorsAvailable)
			{
				_androidSensorManager.UseInternalCompass();
			}
		}

		/// <summary>
		/// Runs on a background task. Starting the service before binding keeps it alive until
		/// StopSelf; the binding result arrives later through
		/// LocationServiceConnection.ServiceConnected.
		/// </summary>
		public static void StartLocationService()
		{
			var task = new Task(() =>
			{
				// Start LocationService
				log.Debug("Calling StartService");
				App.GetContext().StartService(new Intent(App.GetContext(), typeof(LocationService)));

				var locationServiceIntent = new Intent(App.GetContext(), typeof(LocationService));

				log.Debug("Calling service binding");

				// Bind the service so we can communicate with it
				App.GetContext().BindService(locationServiceIntent, LocationServiceConnection, Bind.AutoCreate);
			});
			task.Start();
		}

		public static void StopLocationService()
		{
			log.Debug("StopLocationService");

			// Unbind from the service
			if (LocationServiceConnection != null)
			{
				log.Debug("Unbinding from LocationService");
				App.GetContext().UnbindService(LocationServiceConnection);
			}

			// Stop the service
			if (LocationServiceConnection?.Binder != null && AndroidLocationManager.Current.LocationService != null)
			{
				log.Debug("Stopping the LocationService");
				AndroidLocationManager.Current.LocationService.StopSelf();
			}
		}

		private double? _lastHeading;
		/// <summary>
		/// The getter has side effects. If no fix arrived for over 10 seconds, it clears
		/// LastLocation and either switches to the compass or reports heading as unsupported.
		/// Otherwise it drops the compass listener once GPS supplies a bearing. In both cases it
		/// returns the last stored heading, whichever source wrote it.
		/// </summary>
		public double? LastHeading
		{
			get
			{
				// Example: last fix at 12:00:00, read at 12:00:11, gives 11 > 10, so the fallback
				// branch runs. Before any fix, the elapsed time is counted from DateTime.MinValue,
				// so it always counts as stale.
				if ((DateTime.Now - _timeOfLastLocationUpdate).TotalSeconds > 10)
				{
					// No new data from GPS
					LastLocation?.Reset();

					// Register internal sensor compass
					if (_androidSensorManager.SensorsAvailable && UserSettings.PreferenceHeadingCompass)
					{
						_androidSensorManager.UseInternalCompass();
					}
					else
					{
						_androidSensorManager.HeadingNotSupported(true);
						_androidSensorManager.SetSensorListener(false);
					}
				}
				else
				{
					// If we've got gps bearing, remove the listener of the internal sensor. But keep heading null if there's no bearing
					if (_androidSensorManager.SensorManagerIsRegistered && LastLocation != null && LastLocation.HasBearing)
					{
						_androidSensorManager.SetSensorListener(false);
					}
					_androidSensorManager.HeadingNotSupported(false);
				}
				return _lastHeading;
			}
			set
			{
				_lastHeading = value;
			}
		}

		/// <summary>
		/// Only true acts; false leaves the listener as it is.
		/// </summary>
		public void RemoveHeadingListenerIfNotInCaptainView(bool remove)
		{
			if (remove)
			{
				_androidSensorManager.SetSensorListener(false);
			}
		}

		/// <summary>
		/// Null while updates are stopped; otherwise the time elapsed since the last false-to-true
		/// change of LocationUpdatesStarted.
		/// </summary>
		TimeSpan? LocationUpdatesHasBeenRunningForTime
		{
			get
			{

				if (!_locationUpdatesStartedAtTime.HasValue)
				{
					return null;
				}

				var now = DateTime.Now;
				return now - _locationUpdatesStartedAtTime;
			}
		}

		private DateTime _timeOfLastLocationUpdate = new DateTime();

		DateTime? _locationUpdatesStartedAtTime = null;

		bool _locationUpdatesStarted = false;
		public bool LocationUpdatesStarted
		{
			get { return _locationUpdatesStarted; }
			set
			{
				// The start time is taken only on a false-to-true change, so setting true again
				// keeps the original time, and false always clears it.
				if (!_locationUpdatesStarted && value) // start
				{
					_locationUpdatesStartedAtTime = DateTime.Now;
				}
				else if (!value) // stop
				{
					_locationUpdatesStartedAtTime = null;
				}

				_locationUpdatesStarted = value;
			}
		}

		/// <summary>
		/// Kept apart from LastLocation. It is refreshed on connect and on each fix, and cleared
		/// when the internal position is no longer requested.
		/// </summary>
		public double? LastLocationAccuracy = new double?();


		/// <summary>
		/// With a rotation sensor this is always true. Without one, it is true only when a heading
		/// is stored and the last fix has a bearing with an accuracy of 50 or better.
		/// </summary>
		public bool InternalHeadingSensorGoodEnough
		{
			get
			{
				if (_lastHeading == null && !_androidSensorManager.SensorsAvailable)
				{
					return false;
				}

				if (LastLocation == null || !LastLocation.HasBearing || LastLocation.Accuracy > 50)
				{
					// Low accuracy from gps - use local sensor if we've got it
					if (!_androidSensorManager.SensorsAvailable)
					{
						return false;
					}
				}
				return true;
			}
		}

		/// <summary>
		/// Example: accuracy 20 with updates running for 5 s gives false; the same fix after 12 s
		/// gives true; accuracy 200 gives false at any time.
		/// </summary>
		public bool InternalPositionSensorGoodEnough
		{
			get
			{
				if (LastLocation == null)
				{
					return false;
				}

				if (!LastLocationAccuracy.HasValue || LastLocationAccuracy > DesiredAccuracy)
				{
					return false;
				}

				if (!LocationUpdatesHasBeenRunningForTime.HasValue || LocationUpdatesHasBeenRunningForTime < _positionRunningForThreshold)
				{
					return false;
				}

				return true;
			}
		}

		/// <summary>
		/// Unlike position, no warm-up time is required; only a fix, its accuracy and a
		/// non-negative speed.
		/// </summary>
		public bool InternalSpeedSensorGoodEnough
		{
			get
			{
				if (LastLocation == null)
				{
					return false;
				}

				if (!LastLocationAccuracy.HasValue || LastLocationAccuracy > DesiredAccuracy)
				{
					return false;
				}

				if (LastLocation.Speed < 0)
				{
					return false;
				}

				return true;
			}
		}

		void InternalPositionSensorRequestedChanged(object sender, EventArgs e)
		{
			log.Debug("AndroidLocationManager::InternalPositionSensorRequestedChanged");

			var relevantValue = Singleton<BLECommunication>.Instance.InternalPositionSensorRequested;

			// On request without permission, updates start later from
			// LocationPermissionGrantedEvent. On release, position data is cleared so the quality
			// checks fail.
			if (relevantValue)
			{
				if (CheckLocationPermissions(LocationPermissionEventArgs.Request.StartLocationUpdatesRequest))
				{
					StartLocationUpdates();
				}
			}
			else
			{
				StopLocationUpdates();

				LastLocation = null;
				LastLocationAccuracy = null;
			}
		}

		void InternalHeadingSensorRequestedChanged(object sender, EventArgs e)
		{
			log.Debug("AndroidLocationManager::InternalHeadingSensorRequestedChanged");

			var relevantValue = Singleton<BLECommunication>.Instance.InternalHeadingSensorRequested;

			// Heading also needs location updates, because GPS bearing is one heading source.
			// Release only clears the flag and the stored heading; location updates and the sensor
			// listener keep running.
			if (relevantValue)
			{
				if (CheckLocationPermissions(LocationPermissionEventArgs.Request.StartLocationUpdatesRequest))
				{
					StartLocationUpdates();
				}
			}
			else
			{
				StopHeadingUpdates();

				_lastHeading = null;
			}
		}

		public void StartLocationUpdates()
		{
			// Throws when the service is not bound. The flag is set before the service call, so a
			// failing call still leaves LocationUpdatesStarted true.
			AndroidLocationManager.Current.LocationService.SetLocationProvider();
			LocationUpdatesStarted = true;
			log.Debug("AndroidLocationManager::StartLocationUpdates");
			AndroidLocationManager.Current.LocationService.StartLocationUpdates();
		}

		public void StopLocationUpdates()
		{
			log.Debug("AndroidLocationManager::StopLocationUpdates");
			LocationUpdatesStarted = false;
			AndroidLocationManager.Current.LocationService.StopLocationUpdates();
		}

		private void HandleLocationChanged(object sender, global::Android.Locations.LocationChangedEventArgs e)
		{
			// We reset the timer. If no location updates for 10 seconds, assume we have taken the cable out.
			_timeOfLastLocationUpdate = DateTime.Now;

			log.Debug(string.Format("OnLocationChanged: longitude: {0} latitude: {1}", e.Location.Longitude, e.Location.Latitude));
			// Every fix goes through the same path as externally supplied updates.
			HandleLocationUpdates(this, new LocationUpdatedEventArgs(e.Location));
			// The GPS bearing becomes the heading and replaces any compass value until the next
			// sensor sample; a fix without a bearing leaves the heading as it is.
			if (e.Location.HasBearing)
			{
				HandleHeadingUpdates(this, new HeadingUpdatedEventArgs(e.Location.Bearing));
			}
		}

		public void StopHeadingUpdates()
		{
			log.Debug("AndroidLocationManager::StopHeadingUpdates");
			HeadingUpdatesStarted = false;
		}

		public Location LastLocation;

		public bool HeadingUpdatesStarted;

		/// <summary>
		/// LastLocation is stored before the quality check, so rejected fixes still become the
		/// current location. A poor fix returns early and skips the BLE notifications below; a null
		/// location skips only the logging.
		/// </summary>
		public void HandleLocationUpdates(object sender, LocationUpdatedEventArgs e)
		{
			LastLocation = e.Location;

			var lat = LastLocation?.Latitude;
			var lon = LastLocation?.Longitude;

			if (lat.HasValue && lon.HasValue)
			{
				LastLocationAccuracy = LastLocation?.Accuracy;
				// If accuracy is not good enough, discard it
				if (!InternalPositionSensorGoodEnough)
				{
					return;
				}

				// Latitude and longitude are non-null whenever the location is, so this branch is
				// skipped only for a null location.
				var coordinate = new Coordinate(lat.Value, lon.Value);

				// Save position to log
				var _ = Singleton<DatabaseController>.Instance.SavePositionLog(coordinate, PositionLog.SignalSource.InternalSensor);
			}

			// Tells BLE listeners that the values behind these two characteristic identifiers have
			// changed, so they can read the new position data.
			Singleton<BLECommunication>.Instance.RaiseUuidCharacteristicValueWasUpdated("fb3d80b0-605e-408c-95d9-3cfdad60d82f");
			Singleton<BLECommunication>.Instance.RaiseUuidCharacteristicValueWasUpdated("fb3d8090-605e-408c-95d9-3cfdad60d82f");
		}

		/// <summary>
		/// Sensor and GPS headings both write here, so the last writer wins.
		/// </summary>
		public void HandleHeadingUpdates(object sender, HeadingUpdatedEventArgs e)
		{
			_lastHeading = e.Heading;
			Singleton<BLECommunication>.Instance.RaiseUuidCharacteristicValueWasUpdated("fb3d80c0-605e-408c-95d9-3cfdad60d82f");
		}

		public void HandleHeadingUpdatesFromSensorManager(HeadingUpdatedEventArgs e)
		{
			HandleHeadingUpdates(null, e);
		}
	}

	/// <summary>
	/// Carries one Android Location from a fix to HandleLocationUpdates.
	/// </summary>
	public class LocationUpdatedEventArgs : EventArgs
	{
		public LocationUpdatedEventArgs(Location location)
		{
			Location = location;
		}
		public Location Location { get; }
	}

	/// <summary>
	/// Carries a heading in degrees from either GPS bearing or the rotation sensor.
	/// </summary>
	public class HeadingUpdatedEventArgs : EventArgs
	{
		public HeadingUpdatedEventArgs(double heading)
		{
			Heading = heading;
		}
		public double Heading { get; }
	}
}
