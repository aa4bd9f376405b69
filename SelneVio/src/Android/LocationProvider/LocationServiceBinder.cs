/*
 * A binder that LocationService returns, so a client bound in the same process can reach the
 * service instance directly through Service. LocationServiceConnection sets IsBound when the
 * connection is made or lost.
 */
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.OS;
using Java.Lang;

using SelneVio.Android.LocationProvider;

namespace SelneVio.Android.LocationProvider
{
	public class LocationServiceBinder : Binder
	{
		protected LocationService service;

		public LocationService Service
		{
			get { return this.service; }
		}

		public bool IsBound { get; set; }

		public LocationServiceBinder(LocationService service)
		{
			this.service = service;
		}
	}
}
