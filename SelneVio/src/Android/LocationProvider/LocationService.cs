/*
 * Android service that wraps the system LocationManager. A bound client chooses a provider through
 * SetLocationProvider or GetLastKnownLocation, then calls StartLocationUpdates to receive fixes.
 * Those fixes arrive in OnLocationChanged and are passed on to LocationChanged subscribers.
 * StartLocationUpdates uses whatever provider was last chosen, so a provider has to be set before
 * it is called. Updates stop on an explicit StopLocationUpdates call or in OnDestroy.
 */
using System;
using Android.App;
using Android.Content;
using Android.Locations;
using Android.OS;
using Serilog;
using SelneVio.Shared.Diagnostics;

namespace SelneVio.Android.LocationProvider
{
	/// <summary>
	/// Started and bound by AndroidLocationManager. Reads the phone's position from the system's
	/// LocationManager and raises LocationChanged for each fix; also shows the journey notification.
	/// </summary>
	[Service]
	public class LocationService : Service, ILocationListener
	{
		private static ILogger log = DebugLogger.GetLogger(nameof(LocationService));

		private const int NotificationId = 1;
		private const string NotificationChannelId = "journey";
		// At most one fix a second; any distance moved counts.
		private const long MinTimeBetweenUpdates = 1000;
		private const float MinDistanceBetweenUpdates = 0;

		private LocationManager _locationManager;
		private string _locationProvider;

		/// <summary>
		/// Starts with an empty handler, so it can be raised without a null check even when nothing
		/// has subscribed.
		/// </summary>
		public event EventHandler<LocationChangedEventArgs> LocationChanged = (object sender, LocationChangedEventArgs e) => { };

		/// <summary>
		/// Fetched on first use and cached in _locationManager.
		/// </summary>
		private LocationManager SystemLocationManager =>
			_locationManager ?? (_locationManager = (LocationManager)GetSystemService(global::Android.Content.Context.LocationService));

		public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
		{
			log.Debug("LocationService started");
			// Sticky means the system restarts the service after killing its process.
			return StartCommandResult.Sticky;
		}

		public override IBinder OnBind(Intent intent)
		{
			// Each bind passes this service to a new binder, so the client can call its methods
			// directly.
			return new LocationServiceBinder(this);
		}

		public override void OnDestroy()
		{
			StopLocationUpdates();
			base.OnDestroy();
		}

		/// <summary>
		/// Picks the most accurate enabled provider; GPS when none is enabled.
		/// </summary>
		public void SetLocationProvider()
		{
			var criteria = new Criteria { Accuracy = Accuracy.Fine };
			_locationProvider = SystemLocationManager.GetBestProvider(criteria, true) ?? LocationManager.GpsProvider;
			log.Debug("Location provider: {provider}", _locationProvider);
		}

		public Location GetLastKnownLocation()
		{
			// Chooses a provider on first use, so the lookup never gets a null provider name.
			if (_locationProvider == null)
			{
				SetLocationProvider();
			}
			return SystemLocationManager.GetLastKnownLocation(_locationProvider);
		}

		public void StartLocationUpdates()
		{
			// Uses the provider already chosen; updates come back to this object's
			// OnLocationChanged.
			SystemLocationManager.RequestLocationUpdates(_locationProvider, MinTimeBetweenUpdates, MinDistanceBetweenUpdates, this);
		}

		public void StopLocationUpdates()
		{
			// Removes this listener from all the providers it was registered with.
			SystemLocationManager.RemoveUpdates(this);
		}

		/// <summary>
		/// Posts the ongoing notification, replacing the one shown before.
		/// </summary>
		public void UpdateNotification(string title, string text)
		{
			var notificationManager = (NotificationManager)GetSystemService(NotificationService);
			// The channel is created on every call and named after the title.
			notificationManager.CreateNotificationChannel(new NotificationChannel(NotificationChannelId, title, NotificationImportance.Low));
			var notification = new Notification.Builder(this, NotificationChannelId)
				.SetContentTitle(title)
				.SetContentText(text)
				.SetSmallIcon(Resource.Drawable.map_active)
				.SetOngoing(true)
				.Build();
			notificationManager.Notify(NotificationId, notification);
		}

		public void OnLocationChanged(Location location)
		{
			LocationChanged(this, new LocationChangedEventArgs(location));
		}

		public void OnProviderDisabled(string provider)
		{
			log.Debug("Location provider disabled: {provider}", provider);
		}

		public void OnProviderEnabled(string provider)
		{
			log.Debug("Location provider enabled: {provider}", provider);
		}

		public void OnStatusChanged(string provider, Availability status, Bundle extras)
		{
		}
	}
}
