/*
 * Event data that carries the raw IBinder handed to LocationServiceConnection when the location
 * service connects.
 */
using System;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.OS;
using Java.Lang;
using CodeTiger;

namespace SelneVio.Android.LocationProvider
{
	public class ServiceConnectedEventArgs : EventArgs
	{
		//Binder for our connection
		public IBinder Binder { get; set; }
	}
}
