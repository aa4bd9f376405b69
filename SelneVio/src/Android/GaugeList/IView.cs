/*
 * Gauge list view contract: lets the presenter notify the list adapter of changes and open a popup
 * menu anchored at a clicked view.
 */
using Android.Views;

namespace SelneVio.Android.GaugeList
{
    /// <summary>
    /// IView interface
    /// </summary>
    public interface IView
    {
        void AdapterNotifyDataSetChanged();
        void AdapterNotifyItemRemoved(int position);

        void AdapterNotifyItemChanged(int position);
		void ShowPopupMenu(int clickedIndex, View view);
	}
}
