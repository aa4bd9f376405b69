/*
 * Callback raised when the trip list view is touched.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace SelneVio.Android.GaugeListTrip
{
	public interface ITripListViewTouchInterceptor
	{
		void ListViewTouched();
	}
}
