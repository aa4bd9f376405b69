/*
 * Callback from a list view holder to its adapter when a row is clicked.
 */
using Android.Views;

namespace SelneVio.Android.GaugeList
{
	public interface IViewHolderToAdapterInteraction
	{
		void OnItemClick(int position, View view);
	}
}
