/*
 * Actions a fragment exposes for a multi-select action mode.
 */
using Android.App;

namespace SelneVio.Android
{
	public interface IActionModeFragment
	{
		void DeleteSelection();
		void SelectAll();
		void DeselectAll();
		void DisableActionMode();
	    void MergeSelection();
	}
}
