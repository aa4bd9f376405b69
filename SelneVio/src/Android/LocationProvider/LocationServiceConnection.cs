/*
 * Receives Android's bind callbacks for LocationService, keeps the binder and raises
 * ServiceConnected so AndroidLocationManager can subscribe to the service. The binder is null
 * until the first successful connection.
 */
using System;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.OS;
using Java.Lang;

namespace SelneVio.Android.LocationProvider
{
	/// <summary>
	/// Defines the interface through which a client can connect to a service instance.
	/// </summary>
	public class LocationServiceConnection : Java.Lang.Object, IServiceConnection
	{
		//Binder for this connection
		protected LocationServiceBinder binder;
		
		public LocationServiceBinder Binder
		{
			get
			{
				return this.binder;
			}

			set
			{
				this.binder = value;
			}
		}

		/// <summary>
		/// Starting with an empty handler lets OnServiceConnected invoke it without a null check.
		/// </summary>
		public event EventHandler<ServiceConnectedEventArgs> ServiceConnected = (object a, ServiceConnectedEventArgs b) => { };


		public LocationServiceConnection(LocationServiceBinder binder)
		{
			if (binder != null)
			{
				this.binder = binder;
			}
		}

		public void OnServiceConnected(ComponentName name, IBinder service)
		{
			// Only a LocationServiceBinder is accepted. Any other binder type leaves the stored
			// binder unchanged and raises no event.
			var serviceBinder = service as LocationServiceBinder;

			if (serviceBinder != null)
			{
				this.binder = serviceBinder;
				this.binder.IsBound = true;

				ServiceConnected.Invoke(this, new ServiceConnectedEventArgs()
				{
					Binder = service
				});
			}
		}

		/// <summary>
		/// The binder object is kept and only marked unbound, so
		/// AndroidLocationManager.LocationService still returns the service after a disconnect.
		/// </summary>
		public void OnServiceDisconnected(ComponentName name)
		{
			this.binder.IsBound = false;
		}
	}
}
