/*
 * Contract for the journey list view: the presenter refreshes adapter rows, shows the selected
 * count, progress and two-button pop-ups, and opens details with a serialized journey.
 */
namespace SelneVio.Android.HomeView.HomeJourney
{
	public interface IView
	{
		void AdapterNotifyDataSetChanged();
		void AdapterNotifyItemRemoved(int position);
		void AdapterNotifyItemChanged(int position);
		void OpenDetailsActivity(string serializedJourney, int position);
		void OnLongClick();
		void SetSelectedCount(string count);
		void ShowLoadingProgressBar(bool show);
		void ShowPopUp(string title, string message, string actionButton, string cancelButton, JourneyHomeFragment.RequestType requestType);
    }

	/// <summary>
	/// A single journey row, which OnBindJourneysRowViewAtPosition fills.
	/// </summary>
	public interface IRecyclerRowView
	{
		void SetName(string name);
		void SetDate(string date);
	}
}
